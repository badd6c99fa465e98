using System.Collections.ObjectModel;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// The check list of stream profiles in CDNSelectWindow; bIsAnySelected enables its OK button.
    /// </summary>
    public class MultiStreamListViewModel : ViewModel
    {
        private ObservableCollection<MultiStreamItem> m_oStreamItemList = new ObservableCollection<MultiStreamItem>();
        public ObservableCollection<MultiStreamItem> oStreamItemList
        {
            get { return m_oStreamItemList; }
            set { m_oStreamItemList = value; OnPropertyChanged("oStreamItemList"); }
        }

        private bool m_bIsAnySelected;
        public bool bIsAnySelected
        {
            get { return m_bIsAnySelected; }
            set { m_bIsAnySelected = value; OnPropertyChanged("bIsAnySelected"); }
        }
    }
}
