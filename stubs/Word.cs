// Stand-in for Word's interop assembly (Microsoft.Office.Interop.Word): Word is the host and is
// not on these machines. A plain host with the members the add-in calls; a document is the text
// of its file, read and written as it is.
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    public enum WdAlertLevel { wdAlertsNone = 0, wdAlertsAll = -1, wdAlertsMessageBox = -2 }

    public enum WdMergeTarget { wdMergeTargetSelected = 0, wdMergeTargetCurrent = 1, wdMergeTargetNew = 2 }

    public class Application
    {
        public Application()
        {
            // Version is fixed at 16.0 here; real Word reports the version that is installed.
            Version = "16.0";
            DefaultSaveFormat = string.Empty;
            DisplayAlerts = WdAlertLevel.wdAlertsAll;
            LanguageSettings = new LanguageSettings();
            Documents = new Documents();
        }

        public string Version { get; set; }
        public WdAlertLevel DisplayAlerts { get; set; }
        public string DefaultSaveFormat { get; set; }
        public LanguageSettings LanguageSettings { get; private set; }
        public Documents Documents { get; private set; }

        public Document ActiveDocument
        {
            get
            {
                if (Documents.Active == null)
                {
                    throw new COMException("This command is not available because no document is open.");
                }
                return Documents.Active;
            }
        }
    }

    public class Documents
    {
        private readonly List<Document> _documents = new List<Document>();

        internal Document Active { get; private set; }

        public Document Open(string fileName)
        {
            var path = Path.GetFullPath(fileName);
            return Activate(new Document(path, File.ReadAllText(path)));
        }

        public Document Add()
        {
            return Activate(new Document("Document" + (_documents.Count + 1), string.Empty));
        }

        private Document Activate(Document document)
        {
            _documents.Add(document);
            Active = document;
            return document;
        }
    }

    public class Range
    {
        public string Text { get; set; }
    }

    public class Document
    {
        internal Document(string fullName, string text)
        {
            FullName = fullName;
            Content = new Range { Text = text };
            Saved = true;
        }

        public string FullName { get; private set; }
        public string Name { get { return Path.GetFileName(FullName); } }
        public bool Saved { get; set; }
        public Range Content { get; private set; }

        public void Save()
        {
            File.WriteAllText(FullName, Content.Text);
            Saved = true;
        }

        public void SaveAs(string fileName)
        {
            FullName = Path.GetFullPath(fileName);
            Save();
        }

        /// <summary>
        /// The four ref arguments are ignored and the other file's text is appended, whereas Word's
        /// Merge brings in the other document's changes as revisions.
        /// </summary>
        public void Merge(string fileName, ref object mergeTarget, ref object detectFormatChanges,
            ref object useFormattingFrom, ref object addToRecentFiles)
        {
            Content.Text += File.ReadAllText(fileName);
            Saved = false;
        }
    }
}
