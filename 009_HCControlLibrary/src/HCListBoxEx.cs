using System.Windows.Controls;

namespace HCControlLibrary
{
    ///<summary>list box of the skinned pages (keeps the ListBox look)</summary>
    public class HCListBoxEx : ListBox
    {
    }
}
