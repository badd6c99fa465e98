/*
 * Runs a borderless filter dialog that can be dragged with the mouse, closed, or confirmed;
 * confirming sets DialogResult to true, so a caller that used ShowDialog sees the dialog as
 * accepted.
 */
using RECentral;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VIEW.WINDOW
{
    /// <summary>
    /// FileFilterWindow.xaml 的互動邏輯
    /// </summary>
    public partial class FileFilterWindow : Window
    {
        public FileFilterWindow()
        {
            InitializeComponent();
        }

        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnWindowMouseLBDownEvent(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void OnClickConfirmEvent(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void OnClickResetEvent(object sender, RoutedEventArgs e)
        {
        }
    }
}
