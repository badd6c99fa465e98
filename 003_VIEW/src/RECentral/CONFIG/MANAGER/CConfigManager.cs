using RECentral.CONFIG.LANGUAGE;

namespace RECentral.CONFIG.MANAGER
{
    /// <summary>
    /// Access to the program's configuration parts.
    /// </summary>
    public class CConfigManager
    {
        private static CConfigManager m_objInstance = new CConfigManager();

        public static CConfigManager Signleton
        {
            get { return m_objInstance; }
        }

        public CLangRes LanguageResource
        {
            get { return CLangRes.Signleton; }
        }
    }
}
