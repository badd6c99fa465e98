using System.Windows.Controls;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.USER_CONTROL
{
    /// <summary>
    /// One audio source of the audio mixer (CAudioMixerCtrlViewModel.obcAudioItems).
    /// </summary>
    public partial class AudioMixerItemControl : UserControl
    {
        // kept beside the DataContext: the mixer looks its items up on the control layer's event thread
        private CAudioItemCtrlViewModel m_vmAudioItem;

        public AudioMixerItemControl()
        {
            InitializeComponent();
        }

        public CAudioItemCtrlViewModel ViewModel
        {
            get { return m_vmAudioItem; }
            set
            {
                m_vmAudioItem = value;
                this.DataContext = value;
            }
        }
    }
}
