/*
 * Rebuilds the protection-status list from the control layer's device list. Each reported capture
 * device gets a CHDCPStatusViewModel, which starts its own polling timer, and a
 * HdcpStatusUserControl wrapping it, so the two collections match in order and size.
 */
using Controllayer;
using InfoTracker;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using VIEW.USER_CONTROL;

namespace VIEWMODELS.VIEWMODEL
{
    public class HDCPStatusManager : ViewModel
    {
        public List<CHDCPStatusViewModel> HDCPStatuses = new List<CHDCPStatusViewModel>();
        public ObservableCollection<HdcpStatusUserControl> obcHdcpStatus
        {
            get
            {
                return m_obcHdcpStatus;
            }

            set
            {
                // Raises the notification on every assignment, even for the same instance.
                m_obcHdcpStatus = value;
                OnPropertyChanged("obcHdcpStatus");
            }
        }
        private ObservableCollection<HdcpStatusUserControl> m_obcHdcpStatus = new ObservableCollection<HdcpStatusUserControl>();

        public bool RefreshHDCPList()
        {
            bool bReturn = false;
            try
            {
                // Passed by ref holding an empty list. The cast below expects a List of
                // AVER_DEVICE_INFO back.
                object obj = new List<AVER_DEVICE_INFO>();
                bReturn = CControllayer.Singleton.GetCommand(CTRL_CMD.CMD_GET_ALL_DEVICES, ref obj);


                // Both collections are cleared before the result is checked, so a failed query
                // leaves them empty.
                HDCPStatuses.Clear();
                obcHdcpStatus.Clear();
                if (bReturn)
                {
                    foreach (AVER_DEVICE_INFO cInfo in (List<AVER_DEVICE_INFO>)obj)
                    {
                        if (cInfo.bIsAVerCapDevice)
                        {
                            CHDCPStatusViewModel vmHDCPStatus = new CHDCPStatusViewModel(cInfo.strDisplayName, cInfo.strDeviceName);
                            HDCPStatuses.Add(vmHDCPStatus);
                            obcHdcpStatus.Add(new HdcpStatusUserControl(vmHDCPStatus));
                        }
                    }                  
                }
            }
            catch (System.Exception ex)
            {
                // Any exception, including a failed cast, is logged and reported as false. Entries
                // added before it stay in the collections.
                bReturn = false;
                CAVerDebug.Log(ex);
            }
            return bReturn;
        }

        
    }
}
