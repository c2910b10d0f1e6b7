using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Box.GlobalLibrary
{
    /// <summary>
    /// The add-in's log: every message goes out through System.Diagnostics.Trace, to whatever
    /// listeners the host has set up.
    /// </summary>
    public static class Logging
    {
        public static void LogDebug(string format, params object[] args)
        {
            Trace.WriteLine(string.Format(format, args), "Debug");
        }

        public static void LogException(Exception e, string message)
        {
            Trace.WriteLine(string.Format("{0}: {1}", message, e), "Error");
        }

        public static void LogException(Exception e, string message, string module)
        {
            LogException(e, string.Format("{0} - {1}", module, message));
        }

        /// <summary>
        /// returns "Type.Method" of the method that calls it
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetModuleAndMethodName()
        {
            var method = new StackFrame(1).GetMethod();
            return string.Format("{0}.{1}", method.DeclaringType.Name, method.Name);
        }
    }
}
