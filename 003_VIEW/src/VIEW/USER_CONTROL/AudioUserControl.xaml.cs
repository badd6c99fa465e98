using System.Windows.Controls;

namespace VIEW.USER_CONTROL
{
    /// <summary>
    /// The audio tool bar of an MdiChild: preview switch, volume and level of the source's audio.
    /// </summary>
    public partial class AudioUserControl : UserControl
    {
        public AudioUserControl()
        {
            InitializeComponent();
        }
    }
}
