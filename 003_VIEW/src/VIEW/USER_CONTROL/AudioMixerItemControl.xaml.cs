using System.Windows.Controls;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.USER_CONTROL
{
    /// <summary>
    /// One audio source of the audio mixer (CAudioMixerCtrlViewModel.obcAudioItems).
    /// </summary>
    public partial class AudioMixerItemControl : UserControl
    {
        public AudioMixerItemControl()
        {
            InitializeComponent();
        }

        public CAudioItemCtrlViewModel ViewModel
        {
            get { return this.DataContext as CAudioItemCtrlViewModel; }
            set { this.DataContext = value; }
        }
    }
}
