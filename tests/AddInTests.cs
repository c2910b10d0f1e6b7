using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Box.Backstage;
using Box.Backstage.Utils;
using Box.Word.AddIn;
using Microsoft.Office.Core;
using Xunit;
using WordApp = Microsoft.Office.Interop.Word.Application;

// The helpers share static state: Globals, the thread culture, the machine registry.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Box.Tests
{
    /// <summary>
    /// Each test starts as Word does: its Application handed to a new ThisAddIn.
    /// </summary>
    public class AddInTests : IDisposable
    {
        private readonly WordApp _word = new WordApp();
        /// <summary>
        /// A new GUID per test gives each test its own folder, so one test's files can never
        /// satisfy or break another's.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly StringWriter _log = new StringWriter();
        private readonly TraceListener _listener;

        public AddInTests()
        {
            // Construction overwrites the static Globals.ThisAddIn, so the helpers now see this
            // test's _word. Serial test runs keep a parallel test from swapping it midway.
            new ThisAddIn(_word);
            Directory.CreateDirectory(_dir);
            // Logging writes through Trace, so anything logged while the test runs lands in _log,
            // where the tests search for module and method names.
            _listener = new TextWriterTraceListener(_log);
            Trace.Listeners.Add(_listener);
        }

        public void Dispose()
        {
            // Trace.Listeners is process-wide; without removal every later test would also write
            // into this instance's writer and listeners would pile up.
            Trace.Listeners.Remove(_listener);
            // Recursive delete also clears anything a test left behind, such as files written by
            // SaveAs.
            Directory.Delete(_dir, true);
        }

        private string WriteFile(string name, string text)
        {
            var path = Path.Combine(_dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Throws on Invalidate so the ribbon test can check that InvalidateRibbon logs the failure
        /// instead of passing it on.
        /// </summary>
        private class FailingRibbon : IRibbonUI
        {
            public void Invalidate()
            {
                throw new InvalidOperationException("ribbon gone");
            }
        }

        [Fact]
        public void StartHandsWordToTheHelpers()
        {
            // Changing Version after the add-in has started and still reading 15.0 shows the
            // helper asks the live Application each time.
            _word.Version = "15.0";
            Assert.Same(_word, Globals.ThisAddIn.Application);
            Assert.Equal("15.0", CommonFunctions.AppVersion());
            Assert.Equal("Word", CommonFunctions.AppName());
        }

        [Fact]
        public void StringsFollowWordUiLanguage()
        {
            // LCIDs 1033 and 1036 are en-US and fr-FR; the same key yields a different string once
            // Word's UI language changes, and an unknown key gives null, not an exception.
            _word.LanguageSettings[MsoAppLanguageID.msoLanguageIDUI] = 1033;
            Assert.Equal("No document is open.", CommonFunctions.GetString("NoDocumentOpen"));
            _word.LanguageSettings[MsoAppLanguageID.msoLanguageIDUI] = 1036;
            Assert.Equal("Aucun document n'est ouvert.", CommonFunctions.GetString("NoDocumentOpen"));
            Assert.Null(CommonFunctions.GetString("NoSuchKey"));
        }

        [Fact]
        public void IconsAreKeyedImages()
        {
            Assert.IsAssignableFrom<Image>(CommonFunctions.GetObject("_16_folder_collab"));
            Assert.Null(CommonFunctions.GetObject("_16_nothing"));

            var images = CommonFunctions.GetImageList();
            // Every listed extension and folder key must give an image of the list's 16 by 20
            // size.
            Assert.Equal(new Size(16, 20), images.ImageSize);
            foreach (var key in new[] { "bmp", "doc", "docx", "dot", "dotx", "gif", "htm", "html", "jpeg", "jpg",
                "pdf", "ps", "ppt", "pptx", "rtf", "tif", "wpd", "txt", "xls", "xlsx", "xlt", "xltx", "xml", "xhtml",
                "md", "folderPrivate", "folderCollab" })
            {
                Assert.Equal(new Size(16, 20), images.Images[key].Size);
            }
        }

        [Fact]
        public void DocumentFactsWithAndWithoutADocument()
        {
            // With no document, ActiveDocument throws COMException, yet these helpers return empty
            // strings and false rather than throwing.
            Assert.Equal("", CommonFunctions.FullDocumentName());
            Assert.Equal("", CommonFunctions.DocumentName());
            Assert.Equal("", CommonFunctions.DocumentExtension());
            Assert.False(CommonFunctions.IsADocumentOpen());

            // Documents.Add names the first new document Document1, with no folder; the stub marks
            // it Saved, but the helper still reports it as never saved.
            _word.Documents.Add();
            Assert.Equal("Document1", CommonFunctions.DocumentName());
            Assert.True(CommonFunctions.DocumentHasNeverBeenSaved());

            // The upper-case extension checks that DocumentExtension lower-cases while
            // DocumentName keeps the file's own case.
            var path = WriteFile("Report.DOCX", "text");
            CommonFunctions.OpenFile(path);
            Assert.True(CommonFunctions.IsADocumentOpen());
            Assert.Equal(path, CommonFunctions.FullDocumentName());
            Assert.Equal("Report.DOCX", CommonFunctions.DocumentName());
            Assert.Equal("docx", CommonFunctions.DocumentExtension());
            Assert.False(CommonFunctions.DocumentHasNeverBeenSaved());
            Assert.True(CommonFunctions.IsDocumentSaved());
        }

        [Fact]
        public void OpenSaveAndSaveAsWriteTheFile()
        {
            CommonFunctions.OpenFile(WriteFile("a.txt", "first"));
            // Flip Saved off first so that the later IsDocumentSaved result can only come from
            // Save setting it back.
            CommonFunctions.SetDocumentAsUnsaved();
            Assert.False(CommonFunctions.IsDocumentSaved());
            _word.ActiveDocument.Content.Text = "second";
            CommonFunctions.Save();
            Assert.Equal("second", File.ReadAllText(Path.Combine(_dir, "a.txt")));
            Assert.True(CommonFunctions.IsDocumentSaved());

            var copy = Path.Combine(_dir, "b.docx");
            // SaveAs moves the document to the new path, so DocumentName follows it to b.docx.
            CommonFunctions.SaveAs(copy);
            Assert.Equal("second", File.ReadAllText(copy));
            Assert.Equal("b.docx", CommonFunctions.DocumentName());
            CommonFunctions.SetDocumentAsUnsaved();
            CommonFunctions.SetDocumentAsSaved();
            Assert.True(CommonFunctions.IsDocumentSaved());
        }

        [Fact]
        public void MergeBringsTheOtherFileIn()
        {
            CommonFunctions.OpenFile(WriteFile("a.docx", "mine;"));
            CommonFunctions.Merge(WriteFile("b.docx", "theirs"));
            Assert.Equal("mine;theirs", _word.ActiveDocument.Content.Text);
        }

        [Fact]
        public void AlertsTurnOffAndOn()
        {
            // TurnOnAlerts sets wdAlertsMessageBox (-2), not the starting wdAlertsAll (-1), so off
            // then on does not restore Word's first level.
            CommonFunctions.TurnOffAlerts();
            Assert.Equal(Microsoft.Office.Interop.Word.WdAlertLevel.wdAlertsNone, _word.DisplayAlerts);
            CommonFunctions.TurnOnAlerts();
            Assert.Equal(Microsoft.Office.Interop.Word.WdAlertLevel.wdAlertsMessageBox, _word.DisplayAlerts);
        }

        [Fact]
        public void FileExtensionTakesTheLastPart()
        {
            // Only the part after the last dot counts, lower-cased: a.b.DOCX gives docx, and a
            // name with no dot or a trailing dot gives an empty string.
            Assert.Equal("docx", CommonFunctions.GetFileExtension("a.b.DOCX"));
            Assert.Equal("", CommonFunctions.GetFileExtension("readme"));
            Assert.Equal("", CommonFunctions.GetFileExtension("name."));
        }

        [Fact]
        public void SupportedTypesFollowTheWordVersion()
        {
            // At the default Version 16.0 pdf is supported and the check ignores case; at 14.0 the
            // 2010 list applies, which has no pdf.
            Assert.True(CommonFunctions.IsSupportedDocumentType("a.PDF"));
            Assert.Equal("a.pdf", CommonFunctions.GetFileNameWithExtension("a.pdf"));
            _word.Version = "14.0";
            Assert.False(CommonFunctions.IsSupportedDocumentType("a.pdf"));
            // With DefaultSaveFormat empty, docx is appended. Once it is doc, an unsupported a.pdf
            // gets .doc added rather than its pdf replaced.
            Assert.Equal("report.docx", CommonFunctions.GetFileNameWithExtension("report"));
            _word.DefaultSaveFormat = "doc";
            Assert.Equal("a.pdf.doc", CommonFunctions.GetFileNameWithExtension("a.pdf"));
        }

        [Fact]
        public void ValidExtensionsFollowTheActiveDocument()
        {
            // A save format of only whitespace counts as unset, so the default extension falls
            // back to docx.
            _word.DefaultSaveFormat = " ";
            Assert.Equal("docx", CommonFunctions.GetDefaultExtension());
            _word.Documents.Add();
            _word.DefaultSaveFormat = "rtf";
            // A new document has no extension of its own, so the valid one comes from
            // DefaultSaveFormat.
            Assert.Equal("rtf", CommonFunctions.GetValidExtension());

            CommonFunctions.OpenFile(WriteFile("scan.pdf", ""));
            Assert.Equal("pdf", CommonFunctions.GetValidExtension());
            var extensions = CommonFunctions.GetValidExtensions();
            Assert.Contains("pdf", extensions);
            Assert.Superset(new System.Collections.Generic.HashSet<string>(Constants.AllowedExtensions.Keys), extensions);
        }

        [Fact]
        public void FileHelpers()
        {
            // Surrounding spaces are dropped and the slash and the NUL each become an underscore:
            // " a/b\0c " gives a_b_c.
            Assert.Equal("a_b_c", CommonFunctions.RemoveInvalidCharacters(" a/b\0c "));
            // WriteAllText writes UTF-8 without a byte-order mark, so the hash covers exactly the
            // bytes of abc, as upper-case hex with no separators.
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", CommonFunctions.GetSha1(WriteFile("abc", "abc")));

            var temp = CommonFunctions.GetTempFileName();
            Assert.True(File.Exists(temp));
            CommonFunctions.DeleteFile(temp);
            Assert.False(File.Exists(temp));

            var later = WriteFile("later", "");
            // The bad path fails and is logged under the helper's name, yet the later path is
            // still deleted, so one failure does not stop the rest.
            CommonFunctions.DeleteFiles("bad\0name", later);
            Assert.False(File.Exists(later));
            Assert.Contains("CommonFunctions.DeleteFiles", _log.ToString());

            var tree = Path.Combine(_dir, "tree");
            Directory.CreateDirectory(Path.Combine(tree, "sub"));
            File.WriteAllText(Path.Combine(tree, "sub", "f"), "");
            CommonFunctions.DeleteFolder(tree);
            Assert.False(Directory.Exists(tree));
            // Deleting the already removed folder again must not throw.
            CommonFunctions.DeleteFolder(tree);
        }

        [Fact]
        public void MachinePolicyCountsAnyPresentValue()
        {
            using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("Software\\Box\\Box for Office"))
            {
                // Both values are 0 yet count as set: only a value's presence is tested, and
                // removing them turns both policies back off.
                key.SetValue("EmailFooterDisabled", 0);
                key.SetValue("OutlookPromptDisabled", 0);
                Assert.True(CommonFunctions.DoNotAddFooter());
                Assert.True(CommonFunctions.OutlookPromptDisabled());
                key.DeleteValue("EmailFooterDisabled");
                key.DeleteValue("OutlookPromptDisabled");
            }
            Assert.False(CommonFunctions.DoNotAddFooter());
            Assert.False(CommonFunctions.OutlookPromptDisabled());
            Microsoft.Win32.Registry.LocalMachine.DeleteSubKey("Software\\Box\\Box for Office");
        }

        [Fact]
        public void RibbonInvalidates()
        {
            var ribbon = new RibbonUI();
            CommonFunctions.InvalidateRibbon(ribbon);
            Assert.Equal(1, ribbon.Invalidations);
            // A null ribbon is skipped quietly. A throwing one is logged through LogException's
            // module form, which writes "module - message".
            CommonFunctions.InvalidateRibbon(null);
            CommonFunctions.InvalidateRibbon(new FailingRibbon());
            Assert.Contains("CommonFunctions.InvalidateRibbon - exception during invalidating the backstage", _log.ToString());
        }

        [Fact]
        public void ClosingDocumentSemaphoreReleasesOnce()
        {
            // The semaphore starts at 0 with a maximum of 1. The second release would make
            // Semaphore.Release throw SemaphoreFullException, and the test passes only if the
            // helper keeps that from escaping. Exactly one wait then succeeds.
            Assert.False(Globals.ThisAddIn.ClosingDocumentSemaphore.WaitOne(0));
            CommonFunctions.ReleaseClosingDocumentSemaphore();
            CommonFunctions.ReleaseClosingDocumentSemaphore();
            Assert.True(Globals.ThisAddIn.ClosingDocumentSemaphore.WaitOne(0));
            Assert.False(Globals.ThisAddIn.ClosingDocumentSemaphore.WaitOne(0));
        }

        [Fact]
        public void LayoutAndEvents()
        {
            var control = new Control { Location = new Point(5, 7), Size = new Size(30, 40) };
            // Both points sit 10 pixels past the control's edge: 7 + 40 + 10 = 57 below, and 5 +
            // 30 + 10 = 45 to the right.
            Assert.Equal(new Point(5, 57), CommonFunctions.PointBelow(control));
            Assert.Equal(new Point(45, 7), CommonFunctions.PointRightTo(control));
            Assert.Equal(9, CommonFunctions.Max(new[] { 3, 9, -1 }));

            object sender = null;
            CommonFunctions.FireEvent(this, (s, e) => sender = s);
            Assert.Same(this, sender);
            // A null handler must be skipped rather than invoked.
            CommonFunctions.FireEvent(this, null);
        }

        [Fact]
        public void ClientInfoNamesTheAddInAndFollowsTheProxy()
        {
            // The variable is process-wide, so it is cleared in finally to keep it out of later
            // tests.
            Environment.SetEnvironmentVariable("http_proxy", "http://localhost:3128");
            try
            {
                var info = new OfficeClientInfo("id", "secret");
                var version = typeof(ThisAddIn).Assembly.GetName().Version;
                // UserAgent combines the add-in assembly's version with Word's Version, is logged
                // as it is built, and the proxy carries the DefaultCredentials that AutoProxy
                // sets.
                Assert.StartsWith(string.Format("Box for Office/{0} (Word 16.0);", version), info.UserAgent);
                Assert.Equal(new Uri("http://localhost:3128/"), info.Proxy.GetProxy(new Uri("http://files.test/")));
                Assert.Same(CredentialCache.DefaultCredentials, info.Proxy.Credentials);
                Assert.Contains("UserAgent: " + info.UserAgent, _log.ToString());
            }
            finally
            {
                Environment.SetEnvironmentVariable("http_proxy", null);
            }
        }

        [Fact]
        public void LogNamesTheCaller()
        {
            // StackFrame(1) is the caller's frame, and NoInlining keeps GetModuleAndMethodName a
            // frame of its own, so the test method's own name comes back.
            Assert.Equal("AddInTests.LogNamesTheCaller", GlobalLibrary.Logging.GetModuleAndMethodName());
            // With no document, the COMException is logged as "caller: exception", the caller
            // being CommonFunctions.DocumentName.
            CommonFunctions.DocumentName();
            Assert.Contains("CommonFunctions.DocumentName: System.Runtime.InteropServices.COMException", _log.ToString());
        }
    }
}
