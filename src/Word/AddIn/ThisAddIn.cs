using System.Threading;

namespace Box.Word.AddIn
{
    /// <summary>
    /// The add-in's start: Word creates it and hands it its Application.
    /// </summary>
    public partial class ThisAddIn
    {
        public ThisAddIn(Microsoft.Office.Interop.Word.Application application)
        {
            Application = application;
            ClosingDocumentSemaphore = new Semaphore(0, 1);
            Globals.ThisAddIn = this;
        }

        public Microsoft.Office.Interop.Word.Application Application { get; private set; }

        /// <summary>
        /// released once a closing document has been dealt with
        /// </summary>
        internal Semaphore ClosingDocumentSemaphore { get; private set; }
    }

    internal sealed partial class Globals
    {
        internal static ThisAddIn ThisAddIn { get; set; }
    }
}
