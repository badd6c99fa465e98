/*
 * View model for choosing a folder from a list of path items. It exposes the list, the chosen
 * item, a header and a selected path string, and each raises change notification only when its
 * value actually changes. Picking an item also re-notifies IsEnoughSpace, which checks the chosen
 * path against SpaceNeed.
 */
using System.Collections.ObjectModel;

namespace VIEWMODELS.VIEWMODEL
{
    public class ChangeFolderViewModel : ViewModel
    {
        string m_strSelectedPath;
        string m_strHeader = "";

        ComboBoxItemString m_cbbxPathItem = new ComboBoxItemString();
        ObservableCollection<ComboBoxItemString> m_Paths = new ObservableCollection<ComboBoxItemString>();

        public ChangeFolderViewModel()
        {
        }

        public string strHeader
        {
            get
            {
                return m_strHeader;
            }
            set
            {
                if (m_strHeader == value)
                    return;

                m_strHeader = value;
                OnPropertyChanged("strHeader");
            }
        }
        public ComboBoxItemString cbbxPathItem
        {
            get { return m_cbbxPathItem; }
            set
            {
                // ComboBoxItemString does not override equality, so this compares references: a
                // new item with the same Value still notifies.
                if (m_cbbxPathItem == value)
                    return;

                m_cbbxPathItem = value;
                OnPropertyChanged("cbbxStreamBackupProfile");
                // IsEnoughSpace has no setter, so this notification is how bound views re-read it
                // after the selection changes.
                OnPropertyChanged("IsEnoughSpace");
                OnPropertyChanged("cbbxPathItem");
            }
        }

        public bool IsEnoughSpace
        {
            get
            {
                // A missing item or empty Value yields false without calling the space check.
                if (cbbxPathItem == null || string.IsNullOrEmpty(cbbxPathItem.Value))
                    return false;

                return RECentral.CRecMain.Singleton.CheckSpaceIsEnough(cbbxPathItem.Value, SpaceNeed);
            }
        }

        public ObservableCollection<ComboBoxItemString> Paths
        {
            get { return m_Paths; }
            set
            {
                if (m_Paths == value)
                    return;

                m_Paths = value;

                OnPropertyChanged("Paths");
            }
        }

        /// <summary>
        /// Setting SpaceNeed raises no notification, so IsEnoughSpace is only refreshed when
        /// cbbxPathItem changes next.
        /// </summary>
        public ulong SpaceNeed { get; set; }

        public string strSelectedPath
        {
            get
            {
                return m_strSelectedPath;
            }
            set
            {
                if (m_strSelectedPath == value)
                    return;

                m_strSelectedPath = value;
                OnPropertyChanged("strSelectedPath");
            }
        }

    }

    /// <summary>
    /// Plain holder without change notification, so later edits to Value are not pushed to
    /// bindings.
    /// </summary>
    public class ComboBoxItemString
    {
        public ComboBoxItemString()
        {
        }

        public ComboBoxItemString(string strValue)
        {
            Value = strValue;
        }

        public string Value { get; set; }
    }
}
