using System.Collections.Generic;
using System.Collections.ObjectModel;
using VIEW.WINDOW;
using VIEWMODELS.VIEWMODEL;

namespace RECentral.VIEW_MODEL
{
    /// <summary>
    /// UpdateNotificationWindow lists obcUpdateInfo: the updates handed in, or else those the update checker has found.
    /// </summary>
    public class UpdateNotificationViewModel : ViewModel
    {
        private ObservableCollection<AVerUpdateInfoEx> m_obcUpdateInfo;
        public ObservableCollection<AVerUpdateInfoEx> obcUpdateInfo
        {
            get { return m_obcUpdateInfo; }
            set { m_obcUpdateInfo = value; OnPropertyChanged("obcUpdateInfo"); }
        }

        public UpdateNotificationViewModel(UpdateMode mode)
            : this(CRecMain.Singleton.UpdateChecker2.listUpdateInfoEx, mode)
        {
        }

        public UpdateNotificationViewModel(List<AVerUpdateInfoEx> listUpdateInfoEx, UpdateMode mode)
        {
            obcUpdateInfo = new ObservableCollection<AVerUpdateInfoEx>(listUpdateInfoEx ?? new List<AVerUpdateInfoEx>());
        }
    }
}
