/*
 * Holds the bindable state of a message dialog: a title, a second title, the message text, left
 * and right button captions, and a combo box flag with its item list and selected item. Each
 * setter stores its backing field and then raises a change notification under the property's own
 * name. The caption setters also notify the matching visibility flag, because that flag is
 * computed from the caption and has no field of its own. ClickCommand is a plain property that the
 * owning window assigns.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using VIEWMODELS.VIEWMODEL;
using VIEWMODELS.VMPARAMETER;

namespace VIEW.WINDOW
{
    public class LiveEditingMessageWindowViewModel : ViewModel
    {
        #region public property parameters
        public RoutedCommand ClickCommand { get; set; }
        public string strTitle
        {
            get { return m_strTitle; }
            set
            {
                m_strTitle = value;
                OnPropertyChanged("strTitle");
            }
        }

        public string strSecondTitle
        {
            get { return m_strSecondTitle; }
            set
            {
                m_strSecondTitle = value;
                OnPropertyChanged("strSecondTitle");
            }
        }
        public string strMessage
        {
            get { return m_strMessage; }
            set
            {
                m_strMessage = value;
                OnPropertyChanged("strMessage");
            }
        }

        /// <summary>
        /// Computed on every read, so a caption of null, "" or "  " yields false and any other text
        /// yields true.
        /// </summary>
        public bool bShowLeftBtn
        {
            get
            {
                return !string.IsNullOrWhiteSpace(strLeftBtn);
            }
        }

        public string strLeftBtn
        {
            get { return m_strLeftBtn; }
            set
            {
                m_strLeftBtn = value;
                OnPropertyChanged("strLeftBtn");
                // Without this extra notification, a view bound to bShowLeftBtn would keep its old
                // visibility after the caption changes, since no setter exists for the flag
                // itself.
                OnPropertyChanged("bShowLeftBtn");
            }
        }

        public bool bShowRightBtn
        {
            get
            {
                return !string.IsNullOrWhiteSpace(strRightBtn);
            }
        }

        public string strRightBtn
        {
            get { return m_strRightBtn; }
            set
            {
                m_strRightBtn = value;
                OnPropertyChanged("strRightBtn");
                // Same pairing as the left button: raising bShowRightBtn here is what lets the
                // view re-read the derived flag.
                OnPropertyChanged("bShowRightBtn");
            }
        }

        public bool bShowComboBox
        {
            get { return m_bShowComboBox; }
            set
            {
                m_bShowComboBox = value;
                OnPropertyChanged("bShowComboBox");
            }
        }
        public ObservableCollection<ComboBoxItemData> obcComboBoxLiveEditingTime
        {
            get { return m_obcComboBoxLiveEditingTime; }
            set
            {
                m_obcComboBoxLiveEditingTime = value;
                OnPropertyChanged("obcComboBoxLiveEditingTime");
            }
        }

        public ComboBoxItemData cbbxLiveEditingTime
        {
            get { return m_cbbxLiveEditingTime; }
            set
            {
                // Returns early when the new value equals the current one, so assigning the same
                // selection again raises no notification.
                if (m_cbbxLiveEditingTime == value) return;
                m_cbbxLiveEditingTime = value;
                OnPropertyChanged("cbbxLiveEditingTime");
            }
        }
        #endregion

        #region constructure
        public LiveEditingMessageWindowViewModel() { }
        #endregion

        #region private parameters

        private string m_strTitle = "";
        private string m_strSecondTitle = "";
        private string m_strMessage = "";
        private string m_strLeftBtn = "";
        private string m_strCenterBtn = "";
        private string m_strRightBtn = "";
        private bool m_bShowComboBox = false;
        /// <summary>
        /// Starts as an empty collection rather than null, so a bound combo box has a list to show
        /// before any items are added.
        /// </summary>
        private ObservableCollection<ComboBoxItemData> m_obcComboBoxLiveEditingTime = new ObservableCollection<ComboBoxItemData>();
        private ComboBoxItemData m_cbbxLiveEditingTime;


        #endregion
    }
}
