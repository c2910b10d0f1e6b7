using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Office.Interop.Word;
using System.Security.Cryptography;
using System.Threading;
using System.Globalization;
using Rsrc = Box.Word.AddIn.Localization.Resources;
using Box.Word.AddIn;

namespace Box.Backstage.Utils
{
    /// <summary>
    /// Static helpers shared across the add-in. Most members act on the active document of the host
    /// Word application, so they expect an add-in session and a document to be open.
    /// </summary>
    public class CommonFunctions
    {
        private static ImageList _imageListSmall;

        /// <summary>
        /// Return value of resource defined in resx can be strongly typed
        /// </summary>
        /// <param name="key">key</param>
        /// <returns>value</returns>
        public static object GetObject(string key)
        {
            object value = null;

            try
            {
                value = Word.AddIn.Properties.Resources.ResourceManager.GetObject(key);
            }
            catch (Exception e)
            {
                GlobalLibrary.Logging.LogException(e, string.Format("{0}, Key {1}",
                    GlobalLibrary.Logging.GetModuleAndMethodName(), key));
                return value;
            }
            return value;
        }

        /// <summary>
        /// thread UI language setting need to be set correctly for the correct language being returned.
        /// otherwise, resource value will be in the default language.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetString(string key)
        {
            // Runs before every lookup so the string comes back in the Word UI language. Without
            // it, a thread whose culture was never set would get the default resource language.
            CommonFunctions.SetThreadCulture();
            var value = string.Empty;
            try
            {
                // ResourceManager.GetString returns null for an unknown key rather than throwing,
                // so callers can get null as well as the empty string.
                value = Rsrc.ResourceManager.GetString(key);
            }
            catch (Exception e)
            {
                GlobalLibrary.Logging.LogException(e, string.Format("{0}, Key {1}",
                    GlobalLibrary.Logging.GetModuleAndMethodName(), key));
                return value;
            }

            return value;
        }

        /// <summary>
        /// returns the full path for the active document if there is an active document or an empty string if not
        /// </summary>
        /// <returns>full path or empty string</returns>
        private static string GetFullDocumentName()
        {
            // ActiveDocument throws a COM exception when no document is open. Callers depend on
            // that throw: IsADocumentOpen turns it into false, and FullDocumentName turns it into
            // an empty string.
            return Globals.ThisAddIn.Application.ActiveDocument.FullName;
        }

        /// <summary>
        /// safe method for getting an active document's full path name
        /// </summary>
        /// <returns>
        /// location/name of active document with no exceptions thrown (on error returns empty string)
        /// </returns>
        public static string FullDocumentName()
        {
            var path = string.Empty;
            try
            {
                path = CommonFunctions.GetFullDocumentName();
            }
            catch (Exception)
            {
                // The exception is swallowed without logging, because "no active document" is an
                // expected state here and not an error.
                return path;
            }
            GlobalLibrary.Logging.LogDebug("FullDocumentName returning: {0}", path);
            return path;
        }

        /// <summary>
        /// returns the document name
        /// </summary>
        /// <returns>on success the document name, otherwise empty string</returns>
        public static string DocumentName()
        {
            var name = string.Empty;
            try
            {
                name = Globals.ThisAddIn.Application.ActiveDocument.Name;
            }
            catch (Exception e)
            {
                GlobalLibrary.Logging.LogException(e, GlobalLibrary.Logging.GetModuleAndMethodName());
                return name;
            }
            return name;
        }

        /// <summary>
        ///  Merge a Word document to the current one.
        /// </summary>
        /// <param name="fullPath"></param>
        public static void Merge(string fullPath)
        {
            Microsoft.Office.Interop.Word.Document currentDocument = Globals.ThisAddIn.Application.ActiveDocument;
            // Merges into the current document. The remaining optional COM arguments are passed as
            // Missing.Value so Word applies its own defaults.
            object target = Microsoft.Office.Interop.Word.WdMergeTarget.wdMergeTargetCurrent;
            object detectFormatAndUpdateStyles = Missing.Value;
            object useFormattingFrom = Missing.Value;
            object addToRecentFiles = Missing.Value;

            currentDocument.Merge(fullPath, ref target,
                ref detectFormatAndUpdateStyles, ref useFormattingFrom, ref addToRecentFiles);
        }

        /// <summary>
        /// returns the document extension
        /// </summary>
        /// <returns></returns>
        public static string DocumentExtension()
        {
            return CommonFunctions.GetFileExtension(DocumentName());
        }

        /// <summary>
        /// determine if the document has ever been saved to the file system.   
        /// note:
        /// this only checks for the path being empty.  
        /// there are other considerations - e.g. if the doc is saved on the Temp folder.
        /// </summary>
        /// <returns>true when path is empty, otherwise false</returns>
        public static bool DocumentHasNeverBeenSaved()
        {
            var path = CommonFunctions.FullDocumentName();
            // An unsaved document's FullName is just its name, for example "Document1", so
            // Path.GetDirectoryName returns an empty string. A path such as "C:\a\b.docx" gives
            // "C:\a", which counts as saved. With no document open the path is empty, which
            // Path.GetDirectoryName would reject, so that counts as never saved too.
            return String.IsNullOrEmpty(path) || String.IsNullOrEmpty(Path.GetDirectoryName(path));
        }

        /// <summary>
        /// Temporarily disable the alerts from appearing
        /// </summary>
        public static void TurnOffAlerts()
        {
            try
            {
                Globals.ThisAddIn.Application.DisplayAlerts = Microsoft.Office.Interop.Word.WdAlertLevel.wdAlertsNone;
            }
            catch
            {
            }
        }

        /// <summary>
        /// enable alerts that may have been disabled
        /// </summary>
        public static void TurnOnAlerts()
        {
            try
            {
                Globals.ThisAddIn.Application.DisplayAlerts = Microsoft.Office.Interop.Word.WdAlertLevel.wdAlertsMessageBox;
            }
            catch
            {
            }
        }

        /// <summary>
        /// save the document
        /// </summary>
        public static void Save()
        {
            Globals.ThisAddIn.Application.ActiveDocument.Save();
        }

        /// <summary>
        /// returns the extension of the active document
        /// </summary>
        /// <returns>
        /// the default extension for the host app when the document has never been saved,
        ///  -- otherwise, the extension of the active document
        /// </returns>
        public static string GetValidExtension()
        {
            // Checked first so that DocumentExtension is never asked for the extension of a
            // document with no file behind it. An unsaved name such as "Document1" has no dot and
            // would yield an empty string.
            string currentExtension = CommonFunctions.DocumentHasNeverBeenSaved()
                /* timing diagram:
                    SaveAs() is invoked on a doc not yet saved
                    SaveAs is asynchrounous.
                    subsequence calls to GetValidExtension should not throw an exception when DocumentExtension is invoked on a doc not yet saved
                 */
                ? CommonFunctions.GetDefaultExtension()
                : CommonFunctions.DocumentExtension();

            GlobalLibrary.Logging.LogDebug("extension={0}", currentExtension);
            return currentExtension;
        }

        /// <summary>
        /// returns a list of extensions for the current host that are allowed
        /// </summary>
        /// <returns>hashset of Strings</returns>
        public static HashSet<string> GetValidExtensions()
        {
            HashSet<string> extensionList = new HashSet<string>();
            foreach (string extension in Constants.AllowedExtensions.Keys)
            {
                extensionList.Add(extension);
            }

            // The current document's extension is added even when it is outside the allowed list,
            // so a document already open in that format stays valid. The HashSet would already
            // ignore a duplicate, so the Contains check only avoids a second call.
            if (!extensionList.Contains(CommonFunctions.GetValidExtension()))
            {
                extensionList.Add(CommonFunctions.GetValidExtension());
            }

            return extensionList;
        }

        /// <summary>
        /// Common function to save as file to a specified location
        /// </summary>
        /// <param name="savePath"></param>
        public static void SaveAs(string savePath)
        {
            Globals.ThisAddIn.Application.ActiveDocument.SaveAs(savePath);
        }

        /// <summary>
        /// Appends default extension if required
        /// </summary>
        /// <param name="name">name</param>
        /// <returns>ammended name</returns>
        public static string GetFileNameWithExtension(string name)
        {
            if (CommonFunctions.IsSupportedDocumentType(name))
            {
                return name;
            }
            // A name with an unsupported or missing extension gets the default appended, so
            // "report" becomes "report.docx" and "notes.txt" becomes "notes.txt.docx" when txt is
            // not in the list.
            return string.Format("{0}.{1}", name, GetDefaultExtension());

        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool IsSupportedDocumentType(string name)
        {
            var extension = GetFileExtension(name).ToLowerInvariant();
            // Version "14.0" selects the Word 2010 list. Any other version string, including newer
            // releases, uses the Word 2013 list.
            var isWord2010 = AppVersion().Equals("14.0");
            var extensions = isWord2010 ? Constants.Word2010Extenstions : Constants.Word2013Extenstions;

            return extensions.Contains(extension);
        }

        /// <summary>
        /// Returns the file extension of the provided file, or the empty string.
        /// </summary>
        /// <param name="name">A full pathname.</param>
        /// <returns>The file extension, or the empty string.</returns>
        public static string GetFileExtension(string name)
        {
            // Only the text after the last dot counts. "a.b.DOCX" gives "docx", "readme" gives an
            // empty string, and "name." gives an empty string as well. A dot inside a folder name
            // with no extension in the file name, as in "C:\v1.2\file", gives "2\file". A null
            // name throws.
            var parts = name.Split('.');
            if (1 >= parts.Length)
            {
                return string.Empty;
            }
            else
            {
                return parts[parts.Length - 1].ToLower();
            }
        }

        /// <summary>
        /// opens a file (document) specified by full path
        /// </summary>
        /// <param name="fullName">full path to file</param>
        public static void OpenFile(string fullName)
        {
            Globals.ThisAddIn.Application.Documents.Open(fullName);
        }

        /// <summary>
        /// returns 'true' iff the document has been marked as saved.  
        /// NOTE!
        ///     the document may have been marked as saved in process of opening (e.g. showing the first page), 
        ///     without the user actively saving the doc."
        /// </summary>
        /// <returns>"true" iff the document has been marked as saved</returns>
        public static bool IsDocumentSaved()
        {
            // Word may set Saved to true while the document is opening, so true here does not
            // prove that the user saved it.
            return Globals.ThisAddIn.Application.ActiveDocument.Saved;
        }

        /// <summary>
        /// Mark the document as having unsaved changes.
        /// </summary>
        public static void SetDocumentAsUnsaved()
        {
            Globals.ThisAddIn.Application.ActiveDocument.Saved = false;
        }

        /// <summary>
        /// Mark the document as saved when we open a file.
        /// </summary>
        public static void SetDocumentAsSaved()
        {
            Globals.ThisAddIn.Application.ActiveDocument.Saved = true;
        }

        /// <summary>
        /// check whether the event has anything registered to it (and if so fire the event)
        /// </summary>
        /// <param name="obj">
        /// object being sent
        /// </param>
        /// <param name="eventHandler">
        /// Event object containing a delegate pointing to all subscribers of the event (eventHandler) being fired.              
        /// </param>
        public static void FireEvent(object obj, EventHandler eventHandler)
        {
            if (eventHandler != null)
            {
                // Invokes the delegates. 
                eventHandler(obj, null);
            }

        }

        /// <summary>
        /// returns the application version
        /// </summary>
        /// <returns></returns>
        public static string AppVersion()
        {
            return Globals.ThisAddIn.Application.Version;
        }

        /// <summary>
        /// returns the application name
        /// </summary>
        /// <returns></returns>
        public static string AppName()
        {
            return "Word";
        }

        /// <summary>
        /// determines if a document is open
        /// </summary>
        /// <returns></returns>
        public static bool IsADocumentOpen()
        {
            try
            {
                CommonFunctions.GetFullDocumentName();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public static string GetDefaultExtension()
        {
            // DefaultSaveFormat can be blank or whitespace. In that case the method falls back to
            // "docx", so callers always get a non-empty extension.
            var extension = Globals.ThisAddIn.Application.DefaultSaveFormat;
            GlobalLibrary.Logging.LogDebug("extension={0}", extension);

            if (string.IsNullOrWhiteSpace(extension))
            {
                extension = "docx";
            }

            GlobalLibrary.Logging.LogDebug("returning extension = {0}", extension);

            return extension;
        }

        /// <summary>
        /// Returns a (possibly clean) version of 'text'.  
        /// </summary> 
        /// <param name="text">string that may have invalid characters</param>
        /// <returns>same string or one that has been cleaned</returns>
        public static string RemoveInvalidCharacters(string text)
        {
            var invalidChars = Path.GetInvalidFileNameChars();
            foreach (var invalidChar in invalidChars)
            {
                // Each invalid file-name character becomes an underscore, so a name like "a/b:c"
                // becomes "a_b_c". Trimming happens afterwards, so surrounding spaces go but the
                // underscores stay. A null text throws.
                text = text.Replace(invalidChar, '_');
            }

            return text.Trim();
        }

        /// <summary>
        /// Reads sha1 hash of current file.
        /// </summary>
        /// <param name="path"> path to file we want to find a sha1 of</param>
        /// <returns>hash string</returns>
        public static string GetSha1(string path)
        {
            // FileShare.ReadWrite lets the hash be read while Word or another process still holds
            // the file open for writing.
            using (FileStream fs = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (SHA1Managed sha1 = new SHA1Managed())
            {
                byte[] hashValue = sha1.ComputeHash(fs);
                // Gives 40 uppercase hex digits, because the 20 hash bytes print as "AB-CD-..."
                // and the dashes are then removed.
                return BitConverter.ToString(hashValue).Replace("-", String.Empty);
            }
        }

        /// <summary>
        /// Method checks to see if creator is disabling introducing footer to email
        /// </summary>
        /// <returns>returns whether the user has selected that Box links not be added as footers in email</returns>
        public static bool DoNotAddFooter()
        {
            // Opened read-only under HKLM, so this reads machine-wide policy. Only the presence of
            // the value matters, not what it contains. A missing key or a missing value means
            // false.
            using (var reg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Box\\Box for Office", false))
            {
                if (null != reg && null != reg.GetValue("EmailFooterDisabled"))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Method checks to see if the Outlook prompt has been disabled
        /// </summary>
        /// <returns>returns whether the user has selected that Outlook shouldn't prompt as they attach</returns>
        public static bool OutlookPromptDisabled()
        {
            using (var reg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Box\\Box for Office", false))
            {
                // Presence-only check, the same as DoNotAddFooter: any value under this name, even 0,
                // disables the prompt.
                if (null != reg && null != reg.GetValue("OutlookPromptDisabled"))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A toolstrip will only rehost once on activation, so it's possible that the initial
        /// backstage when Word opens will have onAction not work. The previous ribbon would retain
        /// the refrences to the class that would be updated when rebuilt in Word 2010.
        /// This function in the Regenerate event invalidates and gets controls again.
        /// </summary>
        /// <param name="ribbon"></param>
        public static void InvalidateRibbon(Microsoft.Office.Core.IRibbonUI ribbon)
        {
            if (null != ribbon)
            {
                try
                {
                    ribbon.Invalidate();
                }
                catch (Exception e)
                {
                    GlobalLibrary.Logging.LogException(e, "exception during invalidating the backstage", GlobalLibrary.Logging.GetModuleAndMethodName());
                }

            }
        }

        /// <summary>
        /// Sets thread culture based on app uilang setting
        /// </summary>
        public static void SetThreadCulture()
        {
            // Throws if Word reports a language ID that CultureInfo does not recognise. Every
            // GetString call goes through here.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(
                        Globals.ThisAddIn.Application.LanguageSettings[Microsoft.Office.Core.MsoAppLanguageID.msoLanguageIDUI]);
        }

        /// <summary>
        /// Releases the ClosingDocumentSemaphore documentID; but if the semaphore is already
        /// full (i.e. the document will have already been moved or deleted) then nothing is
        /// released - however in all cases nothing is thrown ... unless we ran out of mem.
        /// </summary>
        public static void ReleaseClosingDocumentSemaphore()
        {
            try
            {
                // Release can throw SemaphoreFullException when nothing is waiting to be released.
                // That case is ignored on purpose, so a repeated release is harmless.
                Globals.ThisAddIn.ClosingDocumentSemaphore.Release();
            }
            catch (SemaphoreFullException)
            { }
        }


        public static int Max(IEnumerable<int> values)
        {
            // Enumerable.Max throws InvalidOperationException when the sequence is empty.
            return values.Max();
        }

        public static Point PointBelow(Control control)
        {
            Point loc = control.Location;
            // The 10-pixel gap keeps a control placed with this point from touching the one above
            // it. The point is in the parent's coordinates, because it is built from Location.
            return new Point(loc.X, control.Location.Y + control.Height + 10);
        }

        public static Point PointRightTo(Control control)
        {
            Point loc = control.Location;
            return new Point(loc.X + control.Width + 10, control.Location.Y);
        }

        internal static void DeleteFiles(params String[] path)
        {
            foreach (String file in path)
            {
                try
                {
                    // Each file is deleted independently, so one failure is logged and the loop
                    // goes on with the rest. File.Delete does not throw when a file is simply
                    // absent.
                    File.Delete(file);
                }
                catch (Exception e)
                {
                    GlobalLibrary.Logging.LogException(e, GlobalLibrary.Logging.GetModuleAndMethodName());
                }
            }
        }

        internal static void DeleteFile(String path)
        {
            try
            {
                File.Delete(path);
            }
            catch (Exception e)
            {
                GlobalLibrary.Logging.LogException(e, GlobalLibrary.Logging.GetModuleAndMethodName());
            }
        }

        internal static void DeleteFolder(String path)
        {
            try
            {
                // A recursive delete removes everything inside the folder. Failures such as a
                // locked file are only logged, so some contents may remain.
                Directory.Delete(path, true);
            }
            catch (Exception e)
            {
                GlobalLibrary.Logging.LogException(e, GlobalLibrary.Logging.GetModuleAndMethodName());
            }
        }

        internal static String GetTempFileName()
        {
            // Path.GetTempFileName creates an empty zero-byte file on disk. Callers are
            // responsible for deleting it.
            return Path.GetTempFileName();
        }

        /// <summary>
        /// For consumption by RemoteFilesTree. Get an ImageList containing images used throughout
        /// the application.
        /// </summary>
        /// <returns>An ImageList containing some number of images</returns>
        public static ImageList GetImageList()
        {
            // Built lazily once and then cached for the life of the process. There is no locking,
            // so the first call is expected on the UI thread.
            if (null == _imageListSmall)
            {
                // Every icon is scaled to 16x20. The keys are lowercase extensions, matching what
                // GetFileExtension returns, so an extension can be used directly as the key.
                _imageListSmall = new ImageList() { ImageSize = new Size(16, 20) };
                // GetObject returns null for a missing resource, and the "as Image" cast gives
                // null for a non-image, so those cases lead to the Add call receiving null instead
                // of an image.
                _imageListSmall.Images.Add("bmp", GetObject("_16_bmp") as Image);
                _imageListSmall.Images.Add("doc", GetObject("_16_doc") as Image);
                _imageListSmall.Images.Add("docx", GetObject("_16_docx") as Image);
                _imageListSmall.Images.Add("dot", GetObject("_16_dot") as Image);
                _imageListSmall.Images.Add("dotx", GetObject("_16_dotx") as Image);
                _imageListSmall.Images.Add("gif", GetObject("_16_gif") as Image);
                _imageListSmall.Images.Add("htm", GetObject("_16_htm") as Image);
                _imageListSmall.Images.Add("html", GetObject("_16_html") as Image);
                _imageListSmall.Images.Add("jpeg", GetObject("_16_jpeg") as Image);
                _imageListSmall.Images.Add("jpg", GetObject("_16_jpg") as Image);
                _imageListSmall.Images.Add("pdf", GetObject("_16_pdf") as Image);
                _imageListSmall.Images.Add("ps", GetObject("_16_ps") as Image);
                _imageListSmall.Images.Add("ppt", GetObject("_16_ppt") as Image);
                _imageListSmall.Images.Add("pptx", GetObject("_16_pptx") as Image);
                _imageListSmall.Images.Add("rtf", GetObject("_16_rtf") as Image);
                _imageListSmall.Images.Add("tif", GetObject("_16_tif") as Image);
                _imageListSmall.Images.Add("wpd", GetObject("_16_wpd") as Image);
                _imageListSmall.Images.Add("txt", GetObject("_16_txt") as Image);
                _imageListSmall.Images.Add("xls", GetObject("_16_xls") as Image);
                _imageListSmall.Images.Add("xlsx", GetObject("_16_xlsx") as Image);
                _imageListSmall.Images.Add("xlt", GetObject("_16_xlt") as Image);
                _imageListSmall.Images.Add("xltx", GetObject("_16_xltx") as Image);
                _imageListSmall.Images.Add("xml", GetObject("_16_xml") as Image);
                _imageListSmall.Images.Add("xhtml", GetObject("_16_xhtml") as Image);
                //Tack to give markdown (.md) files a docx icon
                _imageListSmall.Images.Add("md", GetObject("_16_docx") as Image);

                // The folder keys are not extensions, so they cannot collide with any file-type
                // key.
                _imageListSmall.Images.Add("folderPrivate", GetObject("_16_folder_private") as Image);
                _imageListSmall.Images.Add("folderCollab", GetObject("_16_folder_collab") as Image);
            }
            return _imageListSmall;
        }
    }
}
