using System;
using System.Diagnostics;
using Box.Backstage.Utils;
using Box.Word.AddIn;

namespace WordHost
{
    /// <summary>
    /// Plays Word: loads the add-in with the Word stand-in's Application, then asks its helpers
    /// about the file named on the command line, or for a string in Word's UI language.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            Trace.Listeners.Add(new ConsoleTraceListener(true));
            new ThisAddIn(new Microsoft.Office.Interop.Word.Application());

            if (args.Length == 0)
            {
                Console.WriteLine(CommonFunctions.GetString("NoDocumentOpen"));
                return;
            }
            CommonFunctions.OpenFile(args[0]);
            Console.WriteLine("name: {0}", CommonFunctions.DocumentName());
            Console.WriteLine("extension: {0}", CommonFunctions.DocumentExtension());
            Console.WriteLine("supported: {0}", CommonFunctions.IsSupportedDocumentType(CommonFunctions.DocumentName()));
            Console.WriteLine("sha1: {0}", CommonFunctions.GetSha1(CommonFunctions.FullDocumentName()));
            Console.WriteLine("never saved: {0}", CommonFunctions.DocumentHasNeverBeenSaved());
        }
    }
}
