using System;
using Controllayer;
using RECentral;
using RECentral.REGISTRY;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// AudioAdjustmentDlg_GC510: which of the GC510's audio inputs are plugged and the volumes they had
    /// when the dialog opened (the dialog puts those back when it is closed without confirming).
    /// </summary>
    public class AudioAdjustmentViewModel_GC510 : ViewModel
    {
        private string m_DisplayName;
        public string DisplayName
        {
            get { return m_DisplayName; }
            set { m_DisplayName = value; OnPropertyChanged("DisplayName"); }
        }

        private bool m_bIsHDMIPlugged;
        public bool bIsHDMIPlugged
        {
            get { return m_bIsHDMIPlugged; }
            set { m_bIsHDMIPlugged = value; OnPropertyChanged("bIsHDMIPlugged"); }
        }

        private bool m_bIsLineInPlugged;
        public bool bIsLineInPlugged
        {
            get { return m_bIsLineInPlugged; }
            set { m_bIsLineInPlugged = value; OnPropertyChanged("bIsLineInPlugged"); }
        }

        private bool m_bIsHeadsetPlugged;
        public bool bIsHeadsetPlugged
        {
            get { return m_bIsHeadsetPlugged; }
            set { m_bIsHeadsetPlugged = value; OnPropertyChanged("bIsHeadsetPlugged"); }
        }

        private bool m_bIsMicPlugged;
        public bool bIsMicPlugged
        {
            get { return m_bIsMicPlugged; }
            set { m_bIsMicPlugged = value; OnPropertyChanged("bIsMicPlugged"); }
        }

        private bool m_bIsMicMute;
        public bool bIsMicMute
        {
            get { return m_bIsMicMute; }
            set { m_bIsMicMute = value; OnPropertyChanged("bIsMicMute"); }
        }

        private uint m_nMicVol;
        public uint nMicVol
        {
            get { return m_nMicVol; }
            set { m_nMicVol = value; OnPropertyChanged("nMicVol"); }
        }

        public uint nPreHDMIVol;
        public uint nPreLineInVol;
        public uint nPreHeadsetVol;
        public uint nPreMicVol;
        public bool bPreIsMicMute;

        /// <summary>
        /// false until the microphone slider has taken its first value, so that this first value is not sent to the device
        /// </summary>
        public bool CanExecuteMicValueChanged;

        private CBaseAudioDevControl m_ctrlAudio;

        public AudioAdjustmentViewModel_GC510(string strDisplayName)
        {
            DisplayName = strDisplayName;
            m_ctrlAudio = new CBaseAudioDevControl(strDisplayName);
            RefreshAudioInDevice(m_ctrlAudio.EnumerateDeviceAudio());

            nPreHDMIVol = m_ctrlAudio.GetDeviceAudioVol(AVER_AUDIO_DEVICE.AUDIO_HDMI);
            nPreLineInVol = m_ctrlAudio.GetDeviceAudioVol(AVER_AUDIO_DEVICE.AUDIO_LINEIN);
            nPreHeadsetVol = m_ctrlAudio.GetDeviceAudioVol(AVER_AUDIO_DEVICE.AUDIO_A_OUT);

            // a muted microphone reads 0 from the device: its level is the one the dialog keeps in the registry
            uint unMicVol = m_ctrlAudio.GetDeviceAudioVol(AVER_AUDIO_DEVICE.AUDIO_MIC);
            bIsMicMute = bIsMicPlugged && unMicVol == 0;
            object objMicVol = RegistryAdapter.Read<object>(RegistryAdapter.CurrentUser,
                CRegistryManager.Singleton.RegDeviceInfo.GetRegDevicePath(strDisplayName), "MicVol");
            nMicVol = (bIsMicMute && objMicVol != null) ? Convert.ToUInt32(objMicVol) : unMicVol;

            nPreMicVol = nMicVol;
            bPreIsMicMute = bIsMicMute;
        }

        /// <summary>
        /// hModule: the device's audio-in bits (1 HDMI, 2 line in, 4 headset with its microphone)
        /// </summary>
        public void RefreshAudioInDevice(uint hModule)
        {
            bIsHDMIPlugged = (hModule & 1) != 0;
            bIsLineInPlugged = (hModule & 2) != 0;
            bIsHeadsetPlugged = (hModule & 4) != 0;
            bIsMicPlugged = (hModule & 4) != 0;
        }
    }
}
