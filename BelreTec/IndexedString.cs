/*
 * Gives each distinct string a zero-based index in the order it was first added. A dictionary maps
 * strings to indexes and a list maps indexes back to strings, so both must change together.
 */
using System.Collections.Generic;

namespace BelreTec
{
    public class IndexedString
    {
        private readonly Dictionary<string, int> _dict = new Dictionary<string, int>();
        private readonly List<string> _indexer = new List<string>();

        public string[] StringArray
        {
            // ToArray returns a copy, so changing the array leaves the collection unchanged.
            get { return _indexer.ToArray(); }
        }

        public int Count
        {
            get { return _indexer.Count; }
        }

        /// <summary>
        /// Unknown strings give -1, the same as GetIndex.
        /// </summary>
        public int this[string s]
        {
            get
            {
                int ind;
                return !_dict.TryGetValue(s, out ind) ? -1 : ind;
            }
        }

        public string this[int i]
        {
            get { return _indexer[i]; }
            set { _indexer[i] = value; }
        }

        /// <summary>
        /// Duplicates are ignored, so adding a, b, a puts a at 0 and b at 1, with a Count of 2.
        /// </summary>
        public void Add(string item)
        {
            if (_dict.ContainsKey(item))
            {
                return;
            }
            // The new index is the list's count before the append, which keeps dictionary values
            // and list positions aligned.
            _dict.Add(item, _indexer.Count);
            _indexer.Add(item);
        }

        public void Clear()
        {
            _dict.Clear();
            _indexer.Clear();
        }

        public int GetIndex(string item)
        {
            int retval;
            if (_dict.TryGetValue(item, out retval))
            {
                return retval;
            }
            return -1;
        }
    }
}
