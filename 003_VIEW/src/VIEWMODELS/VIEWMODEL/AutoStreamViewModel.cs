namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// CDNSelectWindow: the encoder profile being made or edited (EncoderVM), the stream profiles to pick (ListVM)
    /// and which of the two layouts (create / edit) is shown.
    /// </summary>
    public class AutoStreamViewModel : ViewModel
    {
        private EncoderListViewModel m_EncoderVM = new EncoderListViewModel();
        public EncoderListViewModel EncoderVM
        {
            get { return m_EncoderVM; }
            set { m_EncoderVM = value; OnPropertyChanged("EncoderVM"); }
        }

        private MultiStreamListViewModel m_ListVM;
        public MultiStreamListViewModel ListVM
        {
            get { return m_ListVM; }
            set { m_ListVM = value; OnPropertyChanged("ListVM"); }
        }

        private bool m_bLCreateNewProfileLayout;
        public bool bLCreateNewProfileLayout
        {
            get { return m_bLCreateNewProfileLayout; }
            set { m_bLCreateNewProfileLayout = value; OnPropertyChanged("bLCreateNewProfileLayout"); }
        }

        private bool m_bLEditProfileLayout;
        public bool bLEditProfileLayout
        {
            get { return m_bLEditProfileLayout; }
            set { m_bLEditProfileLayout = value; OnPropertyChanged("bLEditProfileLayout"); }
        }
    }
}
