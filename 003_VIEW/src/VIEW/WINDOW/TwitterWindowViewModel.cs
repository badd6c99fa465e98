/*
 * Holds the state bound to the Twitter share window: the screen name, the message text, the file
 * being shared, whether a duration is shown, and a character counter string. Each setter stores
 * the value and raises OnPropertyChanged with the property's name so bound controls refresh.
 * TwitterWindow assigns the command and fills the values after construction.
 */
using System.Windows.Input;
using VIEWMODELS.VIEWMODEL;
using VIEW.PAGE.GROUP;
namespace VIEW.WINDOW
{
    public class TwitterWindowViewModel : ViewModel
    {
        private FileInfoViewModel m_FileInfo;
        private string m_strUserScreenName = "";
        private string m_strDescription = "";
        /// <summary>
        /// Starts true, so the duration stays shown unless the window sets it false for an image
        /// file.
        /// </summary>
        private bool m_bShowDuration = true;
        /// <summary>
        /// Initial counter text; it matches what TwitterWindow computes for an empty message, 0 +
        /// 23 out of 140.
        /// </summary>
        private string m_strNumberofWord = "(23/140)";

        public TwitterWindowViewModel() { }

        /// <summary>
        /// 取出按鈕動作用的命令
        /// </summary>
        public RoutedCommand ButtonClickCommand { get; set; }

        /// <summary>
        /// 紀錄Twitter的使用者名稱
        /// </summary>
        public string strUserScreenName
        {
            get { return m_strUserScreenName; }
            set
            {
                m_strUserScreenName = value;
                // The name passed must match the property name exactly, or bindings on it won't
                // refresh.
                OnPropertyChanged("strUserScreenName");
            }
        }

        /// <summary>
        /// 紀錄分享照片的訊息
        /// </summary>
        public string strDescription
        {
            get { return m_strDescription; }
            set
            {
                m_strDescription = value;
                OnPropertyChanged("strDescription");
            }
        }

        /// <summary>
        /// 紀錄檔案的訊息
        /// </summary>
        public FileInfoViewModel FileInfo {
            get { return m_FileInfo; }
            set
            {
                m_FileInfo = value;
                OnPropertyChanged("FileInfo");
            }
        }

        /// <summary>
        /// 顯示播放時間
        /// </summary>
        public bool bShowDuration {
            get { return m_bShowDuration; }
            set
            {
                m_bShowDuration = value;
                OnPropertyChanged("bShowDuration");
            }
        }
        public string strNumberofWord
        {
            get { return m_strNumberofWord; }
            set
            {
                m_strNumberofWord = value;
                OnPropertyChanged("strNumberofWord");
            }
        }


    }
}
