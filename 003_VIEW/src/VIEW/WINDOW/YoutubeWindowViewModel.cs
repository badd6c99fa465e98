/*
 * Holds the state an upload form binds to: the screen name, title, description and tags, two
 * combo-box lists (category and privacy) with their selected items, the file information, a
 * duration-display flag and two count strings. Each property keeps its value in a private field
 * and calls OnPropertyChanged with its own name so that bindings re-read it. The scalar and
 * selection setters return early when the new value equals the stored one, so they notify only on
 * a real change. The two list setters and FileInfo notify on every assignment, even when the same
 * instance is assigned again.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;


namespace VIEW.WINDOW
{
    /// <summary>
    /// The constructor loads nothing. The lists start empty, and the selections, FileInfo and
    /// ButtonClickCommand start null, so the owner fills them after creating the instance.
    /// </summary>
    public class YoutubeWindowViewModel : VIEWMODELS.VIEWMODEL.ViewModel
    {
        public YoutubeWindowViewModel() { }
        /// <summary>
        /// This is a plain auto-property, so assigning a command raises no change notification.
        /// </summary>
        public RoutedCommand ButtonClickCommand { get; set; }

        /// <summary>
        /// String fields start as empty strings rather than null. The setters compare with string
        /// ==, which compares contents, so setting an equal string raises nothing.
        /// </summary>
        private string m_strUserScreenName = "";
        public string strUserScreenName
        {
            get
            {
                return m_strUserScreenName;
            }
            set
            {
                if (value == m_strUserScreenName)
                    return;

                m_strUserScreenName = value;
                OnPropertyChanged("strUserScreenName");
            }
        }
        private string m_strTitle = "";
        public string strTitle
        {
            get
            {
                return m_strTitle;
            }
            set
            {
                if (value == m_strTitle)
                    return;

                m_strTitle = value;
                OnPropertyChanged("strTitle");
            }
        }

        private string m_strDescription = "";
        public string strDescription
        {
            get
            {
                return m_strDescription;
            }
            set
            {
                if (value == m_strDescription)
                    return;

                m_strDescription = value;
                OnPropertyChanged("strDescription");
            }
        }

        private string m_strTags = "";
        public string strTags
        {
            get
            {
                return m_strTags;
            }
            set
            {
                if (value == m_strTags)
                    return;

                m_strTags = value;
                OnPropertyChanged("strTags");
            }
        }

        /// <summary>
        /// The list is created once here. Bindings holding this instance see Add and Remove changes
        /// through the collection itself, while replacing the whole list through the setter
        /// notifies obcComboBoxCategory.
        /// </summary>
        private ObservableCollection<UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem> m_obcComboBoxCategory =
            new ObservableCollection<UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem>();
        public ObservableCollection<UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem> obcComboBoxCategory
        {
            get
            {
                return m_obcComboBoxCategory;
            }
            set
            {

                m_obcComboBoxCategory = value;
                OnPropertyChanged("obcComboBoxCategory");
            }
        }
        /// <summary>
        /// A selection is compared with ==, so the equality of the ComboBoxItem type decides
        /// whether the notification is skipped; under plain reference equality, only a different
        /// object counts as a change.
        /// </summary>
        private UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem m_cbbxSelectedCategory;
        public UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem cbbxSelectedCategory
        {
            get
            {
                return m_cbbxSelectedCategory;
            }
            set
            {
                if (value == m_cbbxSelectedCategory)
                    return;

                m_cbbxSelectedCategory = value;
                OnPropertyChanged("cbbxSelectedCategory");
            }
        }

        private ObservableCollection<UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem> m_obcComboBoxPrivacy =
            new ObservableCollection<UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem>();

        public ObservableCollection<UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem> obcComboBoxPrivacy
        {
            get
            {
                return m_obcComboBoxPrivacy;
            }
            set
            {

                m_obcComboBoxPrivacy = value;
                OnPropertyChanged("obcComboBoxPrivacy");
            }
        }


        private UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem m_cbbxSelectedPrivacy;
        public UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem cbbxSelectedPrivacy
        {
            get
            {
                return m_cbbxSelectedPrivacy;
            }
            set
            {
                if (value == m_cbbxSelectedPrivacy)
                    return;

                m_cbbxSelectedPrivacy = value;
                OnPropertyChanged("cbbxSelectedPrivacy");

            }
        }


        private VIEWMODELS.VIEWMODEL.FileInfoViewModel m_FileInfo;
        public VIEWMODELS.VIEWMODEL.FileInfoViewModel FileInfo
        {
            get
            {

                return m_FileInfo;
            }
            // There is no equality check here, so assigning the same FileInfoViewModel again still
            // raises FileInfo and makes bindings re-read its members.
            set
            {
                m_FileInfo = value;
                OnPropertyChanged("FileInfo");
            }
        }

        /// <summary>
        /// Starts as true, so duration display is on until it is set otherwise.
        /// </summary>
        private bool m_bShowDuration = true;
        public bool bShowDuration
        {
            get
            {
                return m_bShowDuration;
            }
            set
            {
                if (value == m_bShowDuration)
                    return;

                m_bShowDuration = value;
                OnPropertyChanged("bShowDuration");
            }
        }

        private string m_strNumberofWord = "";
        public string strNumberofWord
        {
            get
            {
                return m_strNumberofWord;
            }
            set
            {
                if (value == m_strNumberofWord)
                    return;

                m_strNumberofWord = value;
                OnPropertyChanged("strNumberofWord");
            }
        }

        private string m_strNumberofTitle = "";
        public string strNumberofTitle
        {
            get
            {
                return m_strNumberofTitle;
            }
            set
            {
                if (value == m_strNumberofTitle)
                    return;

                m_strNumberofTitle = value;
                OnPropertyChanged("strNumberofTitle");
            }
        }
    }
}
