/*
 * COM-visible contract for a collection of graphs that also holds settings shared by all of them:
 * timestep, titles, start date and a current graph. Graphs are added by title and removed either
 * by title or as the current one.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace TalteDor
{
    [ComVisible(true)]
    public interface IGraphs : IEnumerable
    {
        /// <summary>
        /// Redeclares the inherited IEnumerable member with the new modifier.
        /// </summary>
        new IEnumerator GetEnumerator();

        double Timestep { get; set; }
        string RFString { get; set; }
        string MainTitle { get; set; }
        string SubTitle { get; set; }
        CGraph CurrentGraph { get; set; }
        DateTime StartDate { get; set; }

        int Count { get; }
        int PointCount { get; }

        CGraph Item(int index);
        void Add(string title);
        bool RemoveCurrent();
        bool Remove(string title);
        void Clear();
        void Initialise(string mainTitle, string subTitle, DateTime startDate);
        int GetPlotCount(bool IncludeEmptyPlots);
    }
}
