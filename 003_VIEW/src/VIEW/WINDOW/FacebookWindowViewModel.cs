/*
 * Holds what the Facebook share dialog shows and edits: the user's screen name and description,
 * the privacy choices with the current selection, file details, and flags that switch between
 * video and image content and show or hide the duration. Most setters return early when the value
 * is unchanged and otherwise raise OnPropertyChanged with the property's name. The privacy list
 * and FileInfo setters raise it on every assignment. The window creates and fills this object,
 * sets it as DataContext, and reads the selection and description back when sharing.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using UPLOAD.PROFILE.SELFDEFINE.ITEMS;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.WINDOW
{
    public class FacebookWindowViewModel : ViewModel
    {
        /// <summary>
        /// Compared by reference in its setter, since ComboBoxItem does not override equality, so
        /// only a different entry object raises a notification.
        /// </summary>
        private ComboBoxItem m_cbbxSelectedPrivacy;
        private string m_strUserScreenName = "";
        private string m_strDescription = "";
        /// <summary>
        /// The window adds the four privacy entries to this instance; adding items notifies through
        /// the collection itself, while replacing it uses the setter.
        /// </summary>
        private ObservableCollection<ComboBoxItem> m_obcComboBoxPrivacy = new ObservableCollection<ComboBoxItem>();
        private FileInfoViewModel m_FileInfo;
        /// <summary>
        /// True by default, so the duration stays shown unless image file info sets it false.
        /// </summary>
        private bool m_bShowDuration = true;
        private bool m_bIsVideoType = false;
        private bool m_bIsImageType = false;
        /// <summary>
        /// Empty while the description is under its byte limit; the window puts the limit notice
        /// here when it cuts the text.
        /// </summary>
        private string m_strNumberofWord = "";

        public FacebookWindowViewModel()
        {
        }

        /// <summary>
        /// Raises no change notification; InitBinding assigns it before setting the DataContext.
        /// </summary>
        public RoutedCommand ButtonClickCommand { get; set; }
        public string strUserScreenName
        {
            get { return m_strUserScreenName; }
            set
            {
                if (value == m_strUserScreenName)
                {
                    return;
                }
                m_strUserScreenName = value;
                OnPropertyChanged("strUserScreenName");
            }
        }

        /// <summary>
        /// Seeded from the saved profile and overwritten with the truncated text when the window
        /// cuts the description; SaveProfileToReg saves this value.
        /// </summary>
        public string strDescription
        {
            get { return m_strDescription; }
            set
            {
                if (value == m_strDescription)
                {
                    return;
                }
                m_strDescription = value;
                OnPropertyChanged("strDescription");
            }
        }
        public ObservableCollection<ComboBoxItem> obcComboBoxPrivacy
        {
            get { return m_obcComboBoxPrivacy; }
            set
            {
                m_obcComboBoxPrivacy = value;
                OnPropertyChanged("obcComboBoxPrivacy");
            }
        }

        public ComboBoxItem cbbxSelectedPrivacy
        {
            get { return m_cbbxSelectedPrivacy; }
            set
            {
                if (value == m_cbbxSelectedPrivacy)
                {
                    return;
                }
                m_cbbxSelectedPrivacy = value;
                OnPropertyChanged("cbbxSelectedPrivacy");
            }
        }

        /// <summary>
        /// Set by the window only when file info is passed in; otherwise it stays null.
        /// </summary>
        public FileInfoViewModel FileInfo
        {
            get { return m_FileInfo; }
            set
            {
                m_FileInfo = value;
                OnPropertyChanged("FileInfo");
            }
        } 

        public bool bShowDuration
        {
            get { return m_bShowDuration; }
            set
            {
                if (value == m_bShowDuration)
                {
                    return;
                }
                m_bShowDuration = value;
                OnPropertyChanged("bShowDuration");
            }
        }

        public bool bIsVideoType
        {
            get { return m_bIsVideoType; }
            set
            {
                if (value == m_bIsVideoType)
                {
                    return;
                }
                m_bIsVideoType = value;
                OnPropertyChanged("bIsVideoType");
            }
        }

        public bool bIsImageType
        {
            get { return m_bIsImageType; }
            set
            {
                if (value == m_bIsImageType)
                {
                    return;
                }
                m_bIsImageType = value;
                OnPropertyChanged("bIsImageType");
            }
        }
        public string strNumberofWord
        {
            get { return m_strNumberofWord; }
            set
            {
                if (value == m_strNumberofWord)
                {
                    return;
                }
                m_strNumberofWord = value;
                OnPropertyChanged("strNumberofWord");
            }
        }
    }
}
