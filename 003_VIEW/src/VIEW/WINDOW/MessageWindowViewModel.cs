using System.Windows.Input;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.WINDOW
{
    /// <summary>
    /// What MessageWindow shows: title, message, up to three buttons (ClickCommand with the button's
    /// property name as parameter), the url line, the close button and the don't-remind check box.
    /// </summary>
    public class MessageWindowViewModel : ViewModel
    {
        private string m_strTitle;
        public string strTitle
        {
            get { return m_strTitle; }
            set { m_strTitle = value; OnPropertyChanged("strTitle"); }
        }

        private string m_strMessage;
        public string strMessage
        {
            get { return m_strMessage; }
            set { m_strMessage = value; OnPropertyChanged("strMessage"); }
        }

        private string m_strLeftBtn;
        public string strLeftBtn
        {
            get { return m_strLeftBtn; }
            set { m_strLeftBtn = value; OnPropertyChanged("strLeftBtn"); }
        }

        private string m_strCenterBtn;
        public string strCenterBtn
        {
            get { return m_strCenterBtn; }
            set { m_strCenterBtn = value; OnPropertyChanged("strCenterBtn"); }
        }

        private string m_strRightBtn;
        public string strRightBtn
        {
            get { return m_strRightBtn; }
            set { m_strRightBtn = value; OnPropertyChanged("strRightBtn"); }
        }

        private bool m_bTextOnly;
        public bool bTextOnly
        {
            get { return m_bTextOnly; }
            set { m_bTextOnly = value; OnPropertyChanged("bTextOnly"); }
        }

        private bool m_bShowCheckBox;
        public bool bShowCheckBox
        {
            get { return m_bShowCheckBox; }
            set { m_bShowCheckBox = value; OnPropertyChanged("bShowCheckBox"); }
        }

        private bool m_bShowClosBtn;
        public bool bShowClosBtn
        {
            get { return m_bShowClosBtn; }
            set { m_bShowClosBtn = value; OnPropertyChanged("bShowClosBtn"); }
        }

        private bool m_bShowUrlText;
        public bool bShowUrlText
        {
            get { return m_bShowUrlText; }
            set { m_bShowUrlText = value; OnPropertyChanged("bShowUrlText"); }
        }

        private string m_strRegistryKey;
        public string strRegistryKey
        {
            get { return m_strRegistryKey; }
            set { m_strRegistryKey = value; OnPropertyChanged("strRegistryKey"); }
        }

        private string m_strMessageRemindName;
        public string strMessageRemindName
        {
            get { return m_strMessageRemindName; }
            set { m_strMessageRemindName = value; OnPropertyChanged("strMessageRemindName"); }
        }

        public RoutedCommand ClickCommand { get; set; }
    }
}
