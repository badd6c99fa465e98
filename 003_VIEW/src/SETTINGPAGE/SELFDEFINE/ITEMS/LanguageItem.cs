using VIEWMODELS.VMPARAMETER;

namespace SETTINGPAGE.SELFDEFINE.ITEMS
{
    /// <summary>
    /// A language in the settings page's language list: the name shown (Content) and the culture code (Tag).
    /// </summary>
    public class LanguageItem : ComboBoxItemData
    {
        public LanguageItem(string _strLangName, string _strLangCode)
        {
            Content = _strLangName;
            Tag = _strLangCode;
        }

        public string strLangCode
        {
            get { return Tag as string; }
        }
    }
}
