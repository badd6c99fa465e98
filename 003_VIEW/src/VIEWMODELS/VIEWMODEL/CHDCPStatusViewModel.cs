/*
 * Polls the control layer once a second for one display's protection level and exposes it to
 * bindings as a bool. The constructor stores both names and starts the timer. Each tick queries
 * CControllayer.Singleton by display name, and only a changed level raises a notification.
 */
using Controllayer;
using InfoTracker;
using System.Threading;

namespace VIEWMODELS.VIEWMODEL
{
    public class CHDCPStatusViewModel : ViewModel
    {
        public string DisplayName
        {
            get
            {
                return m_strDisplayeName;
            }
        }
        string m_strDisplayeName = string.Empty;
        string m_strDeviceName = string.Empty;
        /// <summary>
        /// Kept in a field so the timer stays referenced and keeps firing.
        /// </summary>
        Timer m_timerCheckHDCPStatus;
        public CHDCPStatusViewModel(string strDisplayName, string strDeviceName)
        {
            m_strDisplayeName = strDisplayName;
            DeviceName = strDeviceName;

            StartHDCPStatusTimer();
        }

        uint m_unLevel;
        public uint Level
        {
            get
            {
                return m_unLevel;
            }
            set
            {
                // Notifies IsSourceHDCPProtection rather than Level because that is the derived
                // value bindings read. The setter runs on a thread-pool thread from the timer
                // callback.
                if (m_unLevel == value)
                    return;
                m_unLevel = value;
                OnPropertyChanged("IsSourceHDCPProtection");
            }
        }

        public bool IsSourceHDCPProtection
        {
            get
            {
                if (Level > 0)
                    return true;
                return false;
            }
        }

        public string DeviceName
        {
            get
            {
                return m_strDeviceName;
            }

            set
            {
                if (m_strDeviceName == value)
                    return;

                m_strDeviceName = value;
                OnPropertyChanged("DeviceName");
                OnPropertyChanged("CollapsedText");
            }
        }

        void StartHDCPStatusTimer()
        {
            if (null == m_timerCheckHDCPStatus)
                m_timerCheckHDCPStatus = new Timer(TimerCallback_Check_HDCPStatus, null, 0, 1000);
        }

        public void TimerCallback_Check_HDCPStatus(object State)
        {
            uint unLevel = 0;

            // Level changes only when the query succeeds, so a failed poll keeps the last known
            // value.
            if (CControllayer.Singleton.GetMacroVisionLevel(m_strDisplayeName, ref unLevel))
            {
                    Level = unLevel;
            }
        }

        bool GetHDCPDetection
        {
            get
            {
                bool bReturn = false;

                // The call's own result is discarded, so the value is whatever it leaves in
                // bReturn, which starts as false.
                CControllayer.Singleton.GetHDCP(m_strDisplayeName, ref bReturn);
                return bReturn;
            }
        }

        private bool SetHDCPDetection(bool state)
        {
            return CControllayer.Singleton.SetHDCP(m_strDisplayeName, state);
        }
    }
}
