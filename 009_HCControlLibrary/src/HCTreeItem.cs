using System.Windows;
using System.Windows.Controls;

namespace HCControlLibrary
{
    public class HCTreeItem : TreeViewItem
    {
        public enum TREE_ITEM_TYPE
        {
            FOLDER,
            ROOT
        };

        ///<summary>icon of the item: a root or a folder</summary>
        public static readonly DependencyProperty IconTypeProperty =
            DependencyProperty.Register("IconType", typeof(TREE_ITEM_TYPE), typeof(HCTreeItem), new UIPropertyMetadata(TREE_ITEM_TYPE.FOLDER));
        public TREE_ITEM_TYPE IconType
        {
            get => (TREE_ITEM_TYPE)GetValue(IconTypeProperty);
            set => SetValue(IconTypeProperty, value);
        }

        static HCTreeItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HCTreeItem), new FrameworkPropertyMetadata(typeof(HCTreeItem)));
        }
    }
}
