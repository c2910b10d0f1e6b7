// Stand-in for the Office core interop types (Microsoft.Office.Core) that the add-in names:
// Office is the host and is not on these machines.
using System.Globalization;

namespace Microsoft.Office.Core
{
    public enum MsoAppLanguageID { msoLanguageIDUI = 2 }

    public interface IRibbonUI
    {
        void Invalidate();
    }

    /// <summary>The ribbon the host hands to an add-in; it counts the invalidations asked of it.</summary>
    public class RibbonUI : IRibbonUI
    {
        public int Invalidations { get; private set; }

        public void Invalidate()
        {
            Invalidations++;
        }
    }

    /// <summary>Language IDs (LCIDs); as an installed Office, it starts from the system's UI language.</summary>
    public class LanguageSettings
    {
        private int _uiLanguage = CultureInfo.CurrentUICulture.LCID;

        public int this[MsoAppLanguageID id]
        {
            get { return _uiLanguage; }
            set { _uiLanguage = value; }
        }
    }
}
