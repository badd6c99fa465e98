/*
 * Pairs a display label with an integer index, giving one selectable entry in a choice list.
 */
namespace UPLOAD.PROFILE.SELFDEFINE.ITEMS
{
    public class ComboBoxItem
    {
        public ComboBoxItem(string _strName, int _nIndex)
        {
            strName = _strName;
            nIndex = _nIndex;
        }

        public string strName { get; set; }
        public int nIndex { get; set; }
    }
}
