using System.Windows.Controls;

namespace HCControlLibrary
{
    ///<summary>tree of the skinned pages; its items are HCTreeItem</summary>
    public class HCTree : TreeView
    {
    }
}
