using System.Windows;

namespace VIEW.WINDOW
{
    /// <summary>
    /// The small window of the window pick-up with its preview and select buttons.
    /// </summary>
    public partial class PickUpSubWindow : Window
    {
        public PickUpSubWindow()
        {
            InitializeComponent();
        }
    }
}
