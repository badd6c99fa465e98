/*
 * Lets the user pick, create, edit, delete and apply media profiles for a file, and shows a
 * summary of that file's details. The window's view model comes from its resources; on load it is
 * filled with the profiles held by the registry profile store, and then the name passed to the
 * constructor is selected. Editing works on temporary copies: a key press adds a starred copy of
 * the selected profile, or a blank one, and Save either writes the copy back into the original
 * with the same ID or turns a blank copy into a new stored profile. Apply writes the chosen
 * profile name, title and description into the file record and sends an update command.
 */
using InfoTracker;
using MgrControllayer;
using RECentral;
using RECentral.REGISTRY;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.WINDOW
{
    /// <summary>
    /// Interaction logic for MediaProfileWindow.xaml
    /// </summary>
    public partial class MediaProfileWindow : Window
    {
        /// <summary>
        /// Name to preselect once the profile list is loaded; null when the caller gave none.
        /// </summary>
        private string m_strDefaultProfileName;

        public MediaProfileWindow(string strProfileName = null, FileInfoViewModel info = null)
        {
            InitializeComponent();
            m_strDefaultProfileName = strProfileName;

            // Without file details the window selects the second tab, moves the tab strip to the
            // bottom and collapses every tab item, and fills in no details.
            if (info != null)
            {
                SetDetailInfo(info);
            }
            else
            {
                tabCtrl.SelectedIndex = 1;
                tabCtrl.TabStripPlacement = System.Windows.Controls.Dock.Bottom;
                foreach (TabItem item in tabCtrl.Items)
                {
                    item.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Looked up in the window resources on each access; the as cast yields null if the
        /// resource is missing or of another type, which is why most callers check it for null.
        /// </summary>
        private MediaProfileWindowViewModel vmMediaProfileWindow
        {
            get { return Resources["MediaProfileWindowViewModelDataSource"] as MediaProfileWindowViewModel; }
        }

        /// <summary>
        /// Selects the first loaded profile whose name equals the given one, using string Equals,
        /// so the match is case-sensitive; when none matches and the view model holds a database
        /// file, the title and description boxes are filled from that file instead.
        /// </summary>
        private void SetDefaulProfile(string strProfileName)
        {
            if (null != strProfileName || "" != strProfileName)
            {
                if (null != vmMediaProfileWindow)
                {
                    bool bFind = false;
                    List<MediaProfileInfoViewModel> list = vmMediaProfileWindow.MediaProfileCollection.ToList();
                    foreach (MediaProfileInfoViewModel vm in list)
                    {
                        if (vm.ProfileName.Equals(strProfileName))
                        {
                            vmMediaProfileWindow.SelectedVm = vm;
                            bFind = true;
                            break;
                        }
                    }

                    if (!bFind && null != vmMediaProfileWindow.FileInfo && (null != vmMediaProfileWindow.FileInfo.dbFile))
                    {
                        tbTitle.Text = vmMediaProfileWindow.FileInfo.dbFile.Header;
                        tbDes.Text = vmMediaProfileWindow.FileInfo.dbFile.Description;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the file in the view model and builds the detail text from it; does nothing if
        /// either the file or the view model is null.
        /// </summary>
        private void SetDetailInfo(FileInfoViewModel info)
        {
            if (null != info && (null != vmMediaProfileWindow))
            {
                vmMediaProfileWindow.FileInfo = info;
                TitleConverter x_converter = new TitleConverter();

                string strStatus = "";
                // The flag is tested with a bitwise AND, and any nonzero result counts as set, so
                // the shared label is chosen whenever the SHARED bit is present, whatever other
                // bits are set.
                if (Convert.ToBoolean((int)DorteRo.Database.EnumStatusFlags.SHARED & info.nStatus))
                {
                    //is Shared
                    strStatus = TryFindResource("LAB_STATUS_SHARED") as string;
                }
                else
                {
                    //is not Shared
                    strStatus = TryFindResource("LAB_STATUS_NOT_SHARED") as string;
                }

                string strEditStatus = "";
                if (Convert.ToBoolean((int)DorteRo.Database.EnumStatusFlags.EDITED & info.nStatus))
                {
                    //is Edited
                    strEditStatus = TryFindResource("LAB_STATUS_EDITED") as string;
                }
                else
                {
                    //is not Edited
                    strEditStatus = TryFindResource("LAB_STATUS_NOT_EDITED") as string;
                }

                // Seven lines joined by CRLF, each passed through TitleConverter with its own
                // converter type: format, size, length, edit status, category, creation date and
                // modification date. The size is divided by 1024 before conversion and the text KB
                // is appended after it; for example, 2048 is passed as 2.
                vmMediaProfileWindow.strDetailInfo =  x_converter.Convert(info.strExtension, typeof(string), (int)TitleConverter.ConverterType.FileFormat, null) as string
                                                       + "\r\n"
                                                       + x_converter.Convert((info.nFileSize / 1024), typeof(string), (int)TitleConverter.ConverterType.FileSize, null)
                                                       + "KB"
                                                       + "\r\n"
                                                       + x_converter.Convert(info.strDuration, typeof(string), (int)TitleConverter.ConverterType.Length, null)
                                                       + "\r\n"
                                                       + x_converter.Convert(strEditStatus, typeof(string), (int)TitleConverter.ConverterType.EditStatus, null)
                                                       + "\r\n"
                                                       + x_converter.Convert(strStatus, typeof(string), (int)TitleConverter.ConverterType.Category, null)
                                                       + "\r\n"
                                                       + x_converter.Convert(info.dtFileCreatedTime, typeof(string), (int)TitleConverter.ConverterType.CreateDate, null)
                                                       + "\r\n"
                                                       + x_converter.Convert(info.dtFileLastModifyTime, typeof(string), (int)TitleConverter.ConverterType.ModifyDate, null);
            }
        }

        /// <summary>
        /// Profiles are loaded before the default selection because SetDefaulProfile searches the
        /// collection and would find nothing if run first; each registry profile gets a new view
        /// model and therefore a new ID.
        /// </summary>
        private void OnWindowLoadedEvent(object sender, RoutedEventArgs e)
        {
            List<CMediaProfile> listProfile = CRegistryMediaProfile.Singleton.GetMediaProfileList();
            foreach (CMediaProfile cProfile in listProfile)
            {
                MediaProfileInfoViewModel vm = new MediaProfileInfoViewModel(cProfile);
                vmMediaProfileWindow.MediaProfileCollection.Add(vm);
            }
            SetDefaulProfile(m_strDefaultProfileName);
        }

        private void OnClickCloseButtonEvent(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnWindowMouseLBDownEvent(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// Adds a temporary profile and selects it. A copy gets a free starred name based on the
        /// source name, the source's fields and the source's ID, so SaveTemporaryProfile can match
        /// it back to the original; without a source the profile is blank and named from
        /// LAB_CUSTOMIZE.
        /// </summary>
        private void AddTemplateProfile(MediaProfileInfoViewModel vmCopy = null)
        {
            MediaProfileInfoViewModel vm = null;
            if (null != vmCopy)
            {
                vm = new MediaProfileInfoViewModel(new CMediaProfile(GetTemporaryName(vmCopy.ProfileName),
                                                                      vmCopy.Title,
                                                                      vmCopy.Description,
                                                                      vmCopy.Tag,
                                                                      vmCopy.Category));
            }
            else
            {
                vm = new MediaProfileInfoViewModel(new CMediaProfile(GetTemporaryName(TryFindResource("LAB_CUSTOMIZE") as string),
                                                                "", "", "", ""));
            }

            if (null != vm)
            {
                if (null != vmCopy)
                {
                    // The constructor has just given a fresh ID from the shared counter;
                    // overwriting it here ties the copy to its original.
                    vm.ID = vmCopy.ID;
                }
                vm.bTemporary = true;
                vmMediaProfileWindow.MediaProfileCollection.Add(vm);
                vmMediaProfileWindow.SelectedVm = vm;
            }
        }

        /// <summary>
        /// Commits the selected temporary profile. Returns true only when it replaced a stored
        /// profile with the same ID; saving a blank template as a new profile still returns false.
        /// </summary>
        private bool SaveTemporaryProfile()
        {
            bool bSuccess = false;
            if (null != vmMediaProfileWindow)
            {
                MediaProfileInfoViewModel vm = vmMediaProfileWindow.SelectedVm;
                if (null != vm && vm.bTemporary)
                {
                    // Iterating a snapshot lets the loop remove vm from the observable collection
                    // without breaking the enumeration.
                    List<MediaProfileInfoViewModel> list = vmMediaProfileWindow.MediaProfileCollection.ToList();
                    bool bIsSameProfile = false;
                    foreach (MediaProfileInfoViewModel item in list)
                    {
                        // Matches the original the copy came from (same ID, not temporary): the
                        // original takes the edited fields, the copy is removed, the original is
                        // reselected and saved under its own name.
                        if (item.ID.Equals(vm.ID) && !item.bTemporary)
                        {
                            bIsSameProfile = true;
                            item.Title = vm.Title;
                            item.Description = vm.Description;
                            item.Tag = vm.Tag;
                            item.Category = vm.Category;

                            bSuccess = true;

                            vmMediaProfileWindow.MediaProfileCollection.Remove(vm);
                            vmMediaProfileWindow.SelectedVm = item;

                            CRegistryMediaProfile.Singleton.SaveProfile(item.Profile, true);
                        }
                    }

                    // No original matched, as with a blank template that has its own ID: the
                    // trailing star is stripped, so Name(2)* becomes Name(2), and the profile is
                    // stored and marked permanent.
                    if (!bIsSameProfile && vm.bTemporary && vm.ProfileName.EndsWith("*"))
                    {
                        //save the temp profile
                        vm.ProfileName = vm.ProfileName.Remove(vm.ProfileName.Count() - 1, 1);
                        CRegistryMediaProfile.Singleton.SaveProfile(vm.Profile, true);
                        vm.bTemporary = false;
                    }
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Removes the profile from the shown list and deletes it from the registry store by its
        /// name.
        /// </summary>
        private bool DeleteProfile(MediaProfileInfoViewModel vm)
        {
            bool bSuccess = false;
            if (null != vm && (null != vmMediaProfileWindow) && (null != vmMediaProfileWindow.MediaProfileCollection))
            {
                vmMediaProfileWindow.MediaProfileCollection.Remove(vm);
                CRegistryMediaProfile.Singleton.DeleteProfile(vm.ProfileName);
            }
            return bSuccess;
        }

        /// <summary>
        /// Finds a starred name not used in the current list: first base*, then base(1)* up to
        /// base(99)*. With base Profile and both Profile* and Profile(1)* present, the result is
        /// Profile(2)*. If all 100 names are taken, it returns the millisecond part of the current
        /// time as text. The base defaults to the LAB_CUSTOMIZE resource string.
        /// </summary>
        private string GetTemporaryName(string strTemporary = null)
        {
            string strBaseName;
            if (null != strTemporary)
            {
                strBaseName = strTemporary;
            }
            else
            {
                strBaseName = TryFindResource("LAB_CUSTOMIZE") as string;
            }

            string strNewName = "";
            bool bIsExisted = false;
            for (int nIndex = 0; nIndex < 100; nIndex++)
            {
                if (nIndex.Equals(0))
                {
                    strNewName = strBaseName + string.Format("*");
                }
                else
                {
                    strNewName = strBaseName + string.Format("({0})*", nIndex);
                }

                bIsExisted = IsProfileNameExist(strNewName);
                if (!bIsExisted)
                {
                    break;
                }
            }

            if (!bIsExisted)
            {
                return strNewName;
            }
            else
            {
                //create new name by time
                return DateTime.Now.Millisecond.ToString();
            }
        }

        /// <summary>
        /// Exact, case-sensitive match against the names in the view model list only, not against
        /// the registry store.
        /// </summary>
        private bool IsProfileNameExist(string strName)
        {
            bool bNewProfileExisted = false;

            List<MediaProfileInfoViewModel> list = vmMediaProfileWindow.MediaProfileCollection.ToList();
            foreach (MediaProfileInfoViewModel item in list)
            {
                bNewProfileExisted = item.ProfileName.Equals(strName);
                if (bNewProfileExisted)
                {
                    break;
                }
            }
            return bNewProfileExisted;
        }

        /// <summary>
        /// A temporary profile that loses the selection is dropped from the list, so selecting
        /// another entry discards unsaved edits.
        /// </summary>
        private void OnProfileSelectionChangedEvent(object sender, SelectionChangedEventArgs e)
        {
            if (null != e)
            {
                foreach (MediaProfileInfoViewModel item in e.RemovedItems)
                {
                    if (item.bTemporary)
                    {
                        vmMediaProfileWindow.MediaProfileCollection.Remove(item);
                    }
                }
            }
        }

        private void OnClickSaveButtonEvent(object sender, RoutedEventArgs e)
        {
            SaveTemporaryProfile();
        }

        /// <summary>
        /// Asks for confirmation with a two-button warning dialog owned by this window, and deletes
        /// the selected profile only when ShowDialogEx returns Button.CENTER; the message stays
        /// empty if nothing is selected.
        /// </summary>
        private void OnClickDeleteProfileEvent(object sender, RoutedEventArgs e)
        {
            var messageWindow = new MessageWindow(MessageWindow.MessageType.WARNING);
            messageWindow.SetTitle(TryFindResource("MSG_DELETE_PROFILE_TITLE") as string);
            string strMsg = "";
            if (vmMediaProfileWindow != null && vmMediaProfileWindow.SelectedVm != null)
            {
                strMsg = string.Format(TryFindResource("MSG_DELETE_PROFILE_CONTENT") as string, vmMediaProfileWindow.SelectedVm.ProfileName);
            }
            messageWindow.SetMessageContent(strMsg);
            messageWindow.SetBtn(MessageWindow.ButtonNum.TWO,
                                TryFindResource("LAB_MESSAGE_NO_BTN") as string,
                                TryFindResource("LAB_MESSAGE_YES_BTN") as string);
            messageWindow.Owner = this;
            if (MessageWindow.Button.CENTER == messageWindow.ShowDialogEx())
            {
                DeleteProfile(vmMediaProfileWindow.SelectedVm);
            }
        }

        /// <summary>
        /// Creates a profile named from the text box, adds and selects it, saves it to the registry
        /// store at once, and then clears the box.
        /// </summary>
        private void OnClickAddNewProfileEvent(object sender, RoutedEventArgs e)
        {
            if (null != vmMediaProfileWindow && null != vmMediaProfileWindow.MediaProfileCollection)
            {
                MediaProfileInfoViewModel vm_NewProfile = new MediaProfileInfoViewModel(new CMediaProfile(tbAddNewProfileName.Text, "", "", "", ""));
                if (null != vm_NewProfile)
                {
                    vmMediaProfileWindow.MediaProfileCollection.Add(vm_NewProfile);
                    vmMediaProfileWindow.SelectedVm = vm_NewProfile;

                    CRegistryMediaProfile.Singleton.SaveProfile(vm_NewProfile.Profile, true);

                    tbAddNewProfileName.Text = "";
                }
            }
        }

        /// <summary>
        /// Adding is allowed only for nonempty text that the registry store does not already know;
        /// the check ignores unsaved temporary profiles that are only in the list.
        /// </summary>
        private void OnNewProfileTextChangedEvent(object sender, TextChangedEventArgs e)
        {
            TextBox tbName = sender as TextBox;
            if (null != tbName && (null != vmMediaProfileWindow))
            {
                if ("" == tbName.Text
                    || string.Empty == tbName.Text)
                {
                    vmMediaProfileWindow.bCanAddNewProfile = false;
                    return;
                }

                vmMediaProfileWindow.bCanAddNewProfile = !CRegistryMediaProfile.Singleton.IsProfileExist(tbName.Text);
            }
        }

        /// <summary>
        /// Any key press while a stored profile is selected starts an edit by adding a temporary
        /// copy of it, and with nothing selected a blank template is added; when a temporary
        /// profile is already selected nothing happens, so repeated keys do not stack copies.
        /// </summary>
        private void OnPreviewKeyDownEvent(object sender, KeyEventArgs e)
        {
            if (null != vmMediaProfileWindow && null != vmMediaProfileWindow.SelectedVm && !vmMediaProfileWindow.SelectedVm.bTemporary)
            {
                AddTemplateProfile(vmMediaProfileWindow.SelectedVm);
            }
            else if (null != vmMediaProfileWindow && null == vmMediaProfileWindow.SelectedVm)
            {
                AddTemplateProfile();
            }
        }

        /// <summary>
        /// Needs a selected profile and a file with a database record; the profile name and the
        /// text box contents are written into the record and sent as a database update. The window
        /// closes in every case.
        /// </summary>
        private void OnClickApplyButtonEvent(object sender, RoutedEventArgs e)
        {
            if (null != vmMediaProfileWindow && (null != vmMediaProfileWindow.SelectedVm)
                && (null != vmMediaProfileWindow.FileInfo) && (null != vmMediaProfileWindow.FileInfo.dbFile) )
            {
                vmMediaProfileWindow.FileInfo.dbFile.MediaProfileName = vmMediaProfileWindow.SelectedVm.ProfileName;
                vmMediaProfileWindow.FileInfo.strHeader = tbTitle.Text;
                vmMediaProfileWindow.FileInfo.strDescription = tbDes.Text;

                CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_DB_UPDATE_DBFILE, vmMediaProfileWindow.FileInfo.dbFile);
            }
            Close();
        }
    }

    /// <summary>
    /// Wraps one CMediaProfile for binding; the name, title, description, tag and category
    /// properties read and write the wrapped profile directly and raise change notifications.
    /// </summary>
    class MediaProfileInfoViewModel : ViewModel
    {
        public MediaProfileInfoViewModel(CMediaProfile profile)
        {
            Profile = profile;
            // The static counter is shared by all instances, so each construction takes the next
            // number, starting at 0; IDs are not stored and start again at 0 in each new process.
            ID = nID++;
        }

        public CMediaProfile Profile
        {
            get
            {
                return m_Profile;
            }
            set
            {
                m_Profile = value;
                OnPropertyChanged("Profile");
            }
        }

        public string ProfileName
        {
            get
            {
                return m_Profile.Name;
            }
            set
            {
                m_Profile.Name = value;
                OnPropertyChanged("ProfileName");
            }
        }

        public string Title
        {
            get
            {
                return m_Profile.Title;
            }
            set
            {
                m_Profile.Title = value;
                OnPropertyChanged("Title");
            }
        }

        public string Description
        {
            get
            {
                return m_Profile.Description;
            }
            set
            {
                m_Profile.Description = value;
                OnPropertyChanged("Description");
            }
        }

        public string Tag
        {
            get
            {
                return m_Profile.Tag;
            }
            set
            {
                m_Profile.Tag = value;
                OnPropertyChanged("Tag");
            }
        }

        public string Category
        {
            get
            {
                return m_Profile.Category;
            }
            set
            {
                m_Profile.Category = value;
                OnPropertyChanged("Category");
            }
        }

        /// <summary>
        /// Marks an unsaved working copy; such items are removed when deselected and are the only
        /// ones bCanSaveProfile allows saving.
        /// </summary>
        public bool bTemporary
        {
            get
            {
                return m_bTemporary;

            }
            set
            {
                m_bTemporary = value;
                OnPropertyChanged("bTemporary");
            }
        }

        public int ID { get; set; }
        private static int nID = 0;

        private CMediaProfile m_Profile;
        private bool m_bTemporary = false;
    }

    /// <summary>
    /// State bound by the window: the profile list, the selection, the file being described, the
    /// detail text and the flags that enable the add, delete and save actions.
    /// </summary>
    class MediaProfileWindowViewModel : ViewModel
    {
        public ObservableCollection<MediaProfileInfoViewModel> MediaProfileCollection
        {
            get
            {
                return m_listFiles;
            }
            set
            {
                // Reference comparison: assigning the same collection instance raises no
                // notification.
                if (m_listFiles.Equals(value))
                {
                    return;
                }
                m_listFiles = value;
                OnPropertyChanged("MediaProfileCollection");
            }
        }

        public MediaProfileInfoViewModel SelectedVm
        {
            get
            {
                return m_SelectedVm;
            }
            set
            {
                // Assigning the current selection again is ignored; otherwise the two derived
                // flags are notified along with it, because both are computed from the selection.
                if (null != m_SelectedVm && m_SelectedVm.Equals(value))
                {
                    return;
                }
                m_SelectedVm = value;
                OnPropertyChanged("SelectedVm");
                OnPropertyChanged("bCanDeleteProfile");
                OnPropertyChanged("bCanSaveProfile");
            }
        }

        public FileInfoViewModel FileInfo
        {
            get
            {
                return m_FileInfo;
            }
            set
            {
                m_FileInfo = value;
                OnPropertyChanged("FileInfo");
            }
        }

        public bool bCanAddNewProfile
        {
            get
            {
                return m_bCanAddNewProfile;
            }
            set
            {
                m_bCanAddNewProfile = value;
                OnPropertyChanged("bCanAddNewProfile");
            }
        }

        public bool bCanDeleteProfile
        {
            get
            {
                return !(null == m_SelectedVm);
            }
        }

        public bool bCanSaveProfile
        {
            get
            {
                if (null != m_SelectedVm && m_SelectedVm.bTemporary)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Multi-line file summary built by SetDetailInfo; empty until file details are given.
        /// </summary>
        public string strDetailInfo
        {
            get
            {
                return m_strDetailInfo;
            }
            set
            {
                m_strDetailInfo = value;
                OnPropertyChanged("strDetailInfo");
            }
        }

        private ObservableCollection<MediaProfileInfoViewModel> m_listFiles = new ObservableCollection<MediaProfileInfoViewModel>();
        private MediaProfileInfoViewModel m_SelectedVm;
        private FileInfoViewModel m_FileInfo;
        private string m_strDetailInfo = "";
        private bool m_bCanAddNewProfile;
    }
}
