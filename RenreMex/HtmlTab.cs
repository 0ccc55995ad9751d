/*
 * Shows an HTML report file from the session temp folder in a docked WebBrowser. Before
 * navigating, the file is rewritten in place with a style block inserted before its body tag. When
 * each document finishes loading, the saved text zoom is applied. LocaliseContextMenu has no body.
 */
using System;
using System.Diagnostics;
using System.IO;
using RenreMex.Dialogs;
using System.Windows.Forms;
using UtilityClasses;

namespace RenreMex
{
	class HtmlTab : ResultsTab
	{
		private readonly WebBrowser _browser;

		private string HtmlFile { get; set; }
 
		public HtmlTab(string htmlFile)
		{
			HtmlFile = htmlFile;
            
			_browser = new WebBrowser { Name = "Web Browser", Dock = DockStyle.Fill };

			Controls.Add(_browser);

            var htmlFilePath = Path.Combine(Disc.SessionTempFolder, HtmlFile);

            // The style is written into the file before Url is set, so the browser loads the
            // modified file.
            AddStyleBlock(htmlFilePath);

			_browser.DocumentCompleted += OnDocumentCompleted;

			_browser.Url = new Uri(@"file:///" + htmlFilePath);
		}

        // Parse file then add default stylesheet. This will be superceeded in CSS if there is a style tag or stylesheet link already present
        private void AddStyleBlock(string htmlFile)
        {
            try
            {
                if (!File.Exists(htmlFile)) return;

                string fileContent;
                using (var sr = new StreamReader(htmlFile))
                {
                    fileContent =  sr.ReadToEnd();
                } 

                // Searches a lower-cased copy so "<BODY" is also found. If there is no body tag,
                // IndexOf returns -1, Insert throws, and the catch below leaves the file
                // unchanged.
                fileContent = fileContent.Insert(fileContent.ToLowerInvariant().IndexOf("<body", StringComparison.Ordinal), Properties.Resources.HTMLReportStyle);

                using (var sw = new StreamWriter(htmlFile))
                {
                    sw.Write(fileContent);
                }
            }
            catch (Exception excep)
            {
                // Failures are only logged, and the tab still loads the file without the added
                // style.
                DBEventLog<EventId>.Write(EventLogEntryType.Information, EventId.UnableToApplyStyle, excep);
            }
        }


		private void OnDocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
            if (_browser == null) return;
            // Runs after each completed load, so the zoom setting is reapplied on every
            // navigation.
            RenlaLorForm.UpdateBrowserZoom(_browser, Properties.Settings.Default.HtmlTextZoom);
		}	  

		public void LocaliseContextMenu(int locale)
		{
		}	  
	}
}
