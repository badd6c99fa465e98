using System.Collections.Generic;
using System.Windows;

namespace QuickZip.Windows.Controls
{
    /// <summary>
    /// The items a drag (rubber-band) selection on a file list has taken in.
    /// The library page counts and sizes these when they cover the list's
    /// selection; this build has no rubber-band selection, so the list stays
    /// empty and the page uses the ListBox's own SelectedItems.
    /// </summary>
    public static class ListBoxSelector
    {
        private static readonly List<FrameworkElement> s_listSelected = new List<FrameworkElement>();

        public static List<FrameworkElement> SelectedItem
        {
            get { return s_listSelected; }
        }
    }
}
