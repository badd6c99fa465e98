using System;
using System.Collections.Generic;
using System.Threading;
using Controllayer;
using InfoTracker;
using RECentral;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// Export of live-editing clips (CRecMain.vmLiveEditExportProgressBar): the clips still to export (listExportProfile,
    /// each a start and stop time), how many there were, and the progress the export timer reads from the main device.
    /// </summary>
    public class LiveEditProgressBarViewModel : ViewModel
    {
        private int m_nExportValue;
        public int nExportValue
        {
            get { return m_nExportValue; }
            set { m_nExportValue = value; OnPropertyChanged("nExportValue"); }
        }

        private string m_strExportPercent;
        public string strExportPercent
        {
            get { return m_strExportPercent; }
            set { m_strExportPercent = value; OnPropertyChanged("strExportPercent"); }
        }

        private bool m_bIsShowExportProgressBar;
        public bool bIsShowExportProgressBar
        {
            get { return m_bIsShowExportProgressBar; }
            set { m_bIsShowExportProgressBar = value; OnPropertyChanged("bIsShowExportProgressBar"); }
        }

        public List<KeyValuePair<TimeSpan, TimeSpan>> listExportProfile = new List<KeyValuePair<TimeSpan, TimeSpan>>();

        public int nLiveEditProfileTotal;

        /// <summary>
        /// set when a stop of the export has been asked, until the next export starts
        /// </summary>
        public bool bIsStopping;

        /// <summary>
        /// whether the end of the export asks what to do with the marks (not after a cancel or a stop)
        /// </summary>
        public bool bNeesShowMessageBox = true;

        private Timer m_tCheckExport;
        private object m_objlocker = new object();

        public void StartLiveEditExportTimer()
        {
            lock (m_objlocker)
            {
                bIsStopping = false;
                if (m_tCheckExport == null)
                {
                    m_tCheckExport = new Timer(TimerCallback_Check_LiveEditExport, null, 0, Timeout.Infinite);
                }
            }
        }

        public void StopLiveEditExportTimer()
        {
            lock (m_objlocker)
            {
                if (m_tCheckExport != null)
                {
                    m_tCheckExport.Dispose();
                    m_tCheckExport = null;
                }
            }
        }

        /// <summary>
        /// drops the clips not exported yet and hides the progress
        /// </summary>
        public void CancelLiveEditExport()
        {
            StopLiveEditExportTimer();
            bNeesShowMessageBox = false;
            listExportProfile.Clear();
            nLiveEditProfileTotal = 0;
            nExportValue = 0;
            bIsShowExportProgressBar = false;
        }

        /// <summary>
        /// the stop button of the export: cancels it and puts the main device back to live editing
        /// </summary>
        public void StopExport()
        {
            bIsStopping = true;
            CancelLiveEditExport();
            CRecMain.Singleton.DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_LIVEEDITING, 0, true);
        }

        private void TimerCallback_Check_LiveEditExport(object State)
        {
            lock (m_objlocker)
            {
                if (m_tCheckExport == null)
                {
                    return;
                }

                string strDeviceName = CRecMain.Singleton.DeviceManager.GetMainDeviceDisplayName();
                if (!string.IsNullOrEmpty(strDeviceName))
                {
                    Dictionary<string, uint> deviceInfo = new Dictionary<string, uint>();
                    deviceInfo.Add(strDeviceName, 0);
                    dynamic param = deviceInfo;
                    if (!CControllayer.Singleton.GetCommand(CTRL_CMD.GET_RECORD_PROGRESS, ref param))
                    {
                        CAVerDebug.Log("[GetCommand][GET_RECORD_PROGRESS] is FAILD");
                    }

                    nExportValue = (int)param[strDeviceName];
                    int nExportIdx = nLiveEditProfileTotal - listExportProfile.Count;
                    strExportPercent = string.Format("{0}%  {1}/{2}", nExportValue, nExportIdx, nLiveEditProfileTotal);
                }

                m_tCheckExport.Change(100, Timeout.Infinite);
            }
        }
    }
}
