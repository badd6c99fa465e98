using System.Windows.Controls;

namespace HCControlLibrary
{
    ///<summary>list view of the skinned pages (keeps the ListView look)</summary>
    public class HCListView : ListView
    {
    }
}
