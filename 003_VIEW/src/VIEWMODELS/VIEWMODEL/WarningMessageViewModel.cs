namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// The warning panels over the preview (PreviewWarningMessage, FunctionalButtonWarningMessage) bind its header and message.
    /// </summary>
    public class WarningMessageViewModel : ViewModel
    {
        private string m_strHeader;
        public string strHeader
        {
            get { return m_strHeader; }
            set { m_strHeader = value; OnPropertyChanged("strHeader"); }
        }

        private string m_strMessage;
        public string strMessage
        {
            get { return m_strMessage; }
            set { m_strMessage = value; OnPropertyChanged("strMessage"); }
        }

        private bool m_bVisible;
        public bool bVisible
        {
            get { return m_bVisible; }
            set { m_bVisible = value; OnPropertyChanged("bVisible"); }
        }
    }
}
