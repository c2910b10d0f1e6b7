using System.Collections.Generic;

namespace Box.Word.AddIn
{
    internal static class Constants
    {
        /// <summary>
        /// Word's own save formats: extension to file-type name
        /// </summary>
        public static readonly Dictionary<string, string> AllowedExtensions = new Dictionary<string, string>
        {
            { "docx", "Word Document" },
            { "docm", "Word Macro-Enabled Document" },
            { "doc", "Word 97-2003 Document" },
            { "dotx", "Word Template" },
            { "dotm", "Word Macro-Enabled Template" },
            { "dot", "Word 97-2003 Template" },
            { "rtf", "Rich Text Format" },
            { "txt", "Plain Text" },
            { "odt", "OpenDocument Text" },
        };

        /// <summary>
        /// extensions that Word 2010 opens
        /// </summary>
        public static readonly HashSet<string> Word2010Extenstions = new HashSet<string>
        {
            "doc", "docx", "docm", "dot", "dotx", "dotm", "rtf", "txt", "htm", "html", "mht", "mhtml", "xml", "odt", "wpd"
        };

        /// <summary>
        /// extensions that Word 2013 and later open: Word 2010's and pdf
        /// </summary>
        public static readonly HashSet<string> Word2013Extenstions = new HashSet<string>(Word2010Extenstions) { "pdf" };
    }
}
