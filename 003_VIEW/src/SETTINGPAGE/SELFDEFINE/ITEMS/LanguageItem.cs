namespace SETTINGPAGE.SELFDEFINE.ITEMS
{
    /// <summary>
    /// A language in the settings page's language list: the name shown and the culture code.
    /// </summary>
    public class LanguageItem
    {
        public LanguageItem(string _strLangName, string _strLangCode)
        {
            strLangName = _strLangName;
            strLangCode = _strLangCode;
        }

        public string strLangName { get; set; }
        public string strLangCode { get; set; }

        public override string ToString()
        {
            return strLangName;
        }
    }
}
