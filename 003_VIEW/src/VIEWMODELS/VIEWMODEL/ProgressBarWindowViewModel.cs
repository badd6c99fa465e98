namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// ProgressBarWindow binds its message and its percentage.
    /// </summary>
    public class ProgressBarWindowViewModel : ViewModel
    {
        private string m_strProgressBarMsg;
        public string strProgressBarMsg
        {
            get { return m_strProgressBarMsg; }
            set { m_strProgressBarMsg = value; OnPropertyChanged("strProgressBarMsg"); }
        }

        private int m_nProgressBarValue;
        public int nProgressBarValue
        {
            get { return m_nProgressBarValue; }
            set { m_nProgressBarValue = value; OnPropertyChanged("nProgressBarValue"); }
        }
    }
}
