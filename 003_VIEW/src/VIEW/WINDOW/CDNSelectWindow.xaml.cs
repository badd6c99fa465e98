/*
 * Shows a modal window for choosing stream destination profiles from a shared list view model.
 * When the list is built here, it holds an empty header entry at position 0, followed by one row
 * per registered stream profile of the main device. Row selection changes come back through
 * OnSelectChange. That method disables other rows with the same service type and account ID, so
 * each account of a service is picked once, and it records whether any row is selected. Adding or
 * editing a profile opens StreamLoginWindow modally, then pushes the result into the device view
 * model and this list. ShowDialogWithResult returns true only when the window was closed through
 * the OK handler.
 */
using Controllayer;
using Controllayer.REGISTRY.STRUCTURE;
using HCControlLibrary;
using InfoTracker;
using RECentral;
using RECentral.REGISTRY;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Newtonsoft.Json;
using System.Windows.Interop;
using static VIEW.WINDOW.VideoSettingWindow;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.WINDOW
{
    /// <summary>
    /// CDNSelectWindow.xaml 的互動邏輯
    /// </summary>
    public partial class CDNSelectWindow : Window
    {
        #region Member variable
        /// <summary>
        /// Set to true only by OnClickOK and read by ShowDialogWithResult after the modal loop
        /// returns, so closing by the close button or any other path reports false.
        /// </summary>
        private bool IsSuccessFinsihed = false;
        #endregion
        #region View define
        /// <summary>
        /// Serves as the window's DataContext. The constructor replaces its ListVM with the
        /// caller's list, so row changes made here act on the caller's list object.
        /// </summary>
        public AutoStreamViewModel AutoStreamVM = new AutoStreamViewModel();
        #endregion
        #region Proerty
        /// <summary>
        /// Forwards to the encoder view model. Create and Edit each switch the two layout flags to
        /// show one layout and hide the other. Any other value only stores the action and leaves
        /// both flags as they were.
        /// </summary>
        public ProfileAction eAction
        {
            get { return AutoStreamVM.EncoderVM.eAction; }
            set
            {
                AutoStreamVM.EncoderVM.eAction = value;
                if (AutoStreamVM.EncoderVM.eAction == ProfileAction.Create)
                {
                    AutoStreamVM.bLCreateNewProfileLayout = true;
                    AutoStreamVM.bLEditProfileLayout = false;
                }
                else if (AutoStreamVM.EncoderVM.eAction == ProfileAction.Edit)
                {
                    AutoStreamVM.bLCreateNewProfileLayout = false;
                    AutoStreamVM.bLEditProfileLayout = true;
                }

            }
        }
        #endregion
        #region constructor
        /// <summary>
        /// ListVM must be assigned before StreamItemList takes it as DataContext. Setting eAction
        /// to Create turns on the create layout, and the profile name comes from CheckName on
        /// "Default Profile".
        /// </summary>
        public CDNSelectWindow(string _strCurrentDeviceDisplayName, string _strProfileName,VIEWMODELS.VIEWMODEL.MultiStreamListViewModel vm)
        {
            InitializeComponent();
            DataContext = AutoStreamVM;
            AutoStreamVM.ListVM = vm;
            StreamItemList.DataContext = AutoStreamVM.ListVM;
            eAction = ProfileAction.Create;
            AutoStreamVM.EncoderVM.strCurrentDeviceDisplayName = _strCurrentDeviceDisplayName;
            AutoStreamVM.EncoderVM.strProfileName = AutoStreamVM.EncoderVM.CheckName("Default Profile");

            // Rows already in the caller's list are marked initialised and their selection
            // callbacks are routed to this window, so selection checks also cover rows not added
            // here.
            for (int i = 0; i < AutoStreamVM.ListVM.oStreamItemList.Count; i++)
            {
                AutoStreamVM.ListVM.oStreamItemList[i].bInitFinish = true;
                AutoStreamVM.ListVM.oStreamItemList[i].OnMultiSelectChange = OnSelectChange;
            }
            // SystemEvents.DisplaySettingsChanged is a static event that holds a reference to this
            // window. The Closed handler removes it so a closed window is not kept alive or
            // rescaled.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
            this.Closed += (o, s) => Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }
        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Rescaling to the screen is done only when the main window zoom is 1 or less. The
            // same check guards the display-change and drag handlers.
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, GridLayOut, true);
            }
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, GridLayOut, true);
            }
        }
        /// <summary>
        /// Rebuilds the list as the header entry plus one row per registry profile of the main
        /// device. Without a main device the list is left untouched. Rows added by AddNewStreamItem
        /// here get nIndex equal to the count before the append, which matches their position. For
        /// example, the first profile after the header gets 1.
        /// </summary>
        private void RefreshCdnList()
        {
            DeviceInfoViewModel oViewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (oViewModel == null)
            {
                return;
            }

            AutoStreamVM.ListVM.oStreamItemList.Clear();


            AutoStreamVM.ListVM.oStreamItemList.Add(new MultiStreamItem() { StreamType = STREAM_SERVICE.UNKNOWN, strAccountID = "", bIsFirstItem = true, strProfileName = "" });


            List<StreamProfileInfo> lstStreamProveInfo = CRegistryManager.Singleton.RegProfileInfo.GetStreamProfileInfoList(oViewModel.DeviceDisplayName);

            foreach (StreamProfileInfo oInfo in lstStreamProveInfo)
            {
                AddNewStreamItem(oInfo);
            }

        }
        private void OnClickOK(object sender, RoutedEventArgs e)
        {
            IsSuccessFinsihed = true;
            Close();
        }
        private void OnClickClose(object sender, RoutedEventArgs e)
        {
            IsSuccessFinsihed = false;
            Close();
        }
        /// <summary>
        /// DragMove returns only when the mouse button is released, so the rescale runs once the
        /// drag has finished.
        /// </summary>
        private void OnDragWindow(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                DragMove();
                if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
                {
                    CRecMain.Singleton.ScaleAccordingScreen(this, GridLayOut, true);
                }
            }
        }
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws InvalidOperationException when the left button is not pressed. The
            // exception is logged here and not rethrown.
            try
            {
                CAVerDebug.Log("+");
                if (sender != null)
                {
                    DragMove();
                }
                CAVerDebug.Log("-");
            }
            catch (Exception exception)
            {
                CAVerDebug.Log(exception.Message);
            }
        }
        private void OnClickAddCdn(object sender, RoutedEventArgs e)
        {
            StreamProfileAdd();
        }
        /// <summary>
        /// Returns true only when a main device with a stream profile view model exists and the
        /// login dialog ends with DONE. Otherwise nothing is added.
        /// </summary>
        bool StreamProfileAdd()// 跳出視窗讓User增加Profile
        {
            DeviceInfoViewModel oViewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (oViewModel == null)
            {
                return false;
            }
            bool bRet = false;

            CAVerDebug.Log("+");
            if (oViewModel.vmStreamProfile != null)
            {
                StreamLoginWindow oWin = new StreamLoginWindow(oViewModel.DeviceDisplayName, null, StreamLoginViewModel.WindowCategory.ADD_STATE, oViewModel.IsScreenCapture);
                oWin.Owner = Application.Current.MainWindow;
                oWin.ShowDialog();
                StreamLoginWindow.WindowDialogResult result = oWin.eWindowDialogResult;

                // On DONE the new profile is first registered and refreshed in the device view
                // model. Its info is then read back from the registry by the entered profile name
                // and inserted just below the header.
                if (StreamLoginWindow.WindowDialogResult.DONE == result)
                {
                    oViewModel.vmStreamProfile.AddNewProfile(oWin.ViewModel.strProfileName);
                    oViewModel.RefreshStreamQualityProfile(true);
                    oViewModel.vmStreamProfile.UpdateProfile();
                    oViewModel.UpdateStreamProfile(true);
                    bRet = true;
                    StreamProfileInfo oInfo = CRegistryManager.Singleton.RegProfileInfo.GetStreamProfileInfo(oViewModel.DeviceDisplayName, oWin.ViewModel.strProfileName);
                    AddNewStreamItem(oInfo, true);

                }
            }

            CAVerDebug.Log("- bRet= {0}", bRet);


            return bRet;
        }
        bool AddNewStreamItem(StreamProfileInfo oProfileInfo, bool bIsFront = false)
        {
            // The account ID is strID when it is not blank, otherwise the profile name. For
            // example, strID "" with profile "Main" gives "Main". If both are blank, no row is
            // added and the method returns false.
            string strAccountID = !string.IsNullOrWhiteSpace(oProfileInfo.strID) ? oProfileInfo.strID : !string.IsNullOrWhiteSpace(oProfileInfo.strProfileName) ? oProfileInfo.strProfileName : "";
            if (string.IsNullOrWhiteSpace(strAccountID))
            {
                return false;
            }
            // The appended case uses the current count as the index, which is where Add puts the
            // row. Front inserts use 1 and are renumbered afterwards.
            MultiStreamItem oItem = new MultiStreamItem()
            {
                nIndex = bIsFront ? 1 : AutoStreamVM.ListVM.oStreamItemList.Count,
                StreamType = oProfileInfo.eStreamService,
                strAccountID = strAccountID,
                bIsFirstItem = false,
                strProfileName = oProfileInfo.strProfileName,
                OnMultiSelectChange = OnSelectChange
            };
            if (bIsFront)
            {
                // Makes sure the header exists so that Insert at position 1 is valid and the
                // header stays at position 0.
                if (AutoStreamVM.ListVM.oStreamItemList.Count <= 0)
                {
                    AutoStreamVM.ListVM.oStreamItemList.Add(new MultiStreamItem() { StreamType = STREAM_SERVICE.UNKNOWN, strAccountID = "", bIsFirstItem = true, strProfileName = "" });
                }

                oItem.bInitFinish = true;
                // Enablement is checked before the insert, so the new row is compared only with
                // rows already in the list.
                oItem.bIsEnable = CheckNewProfileIsEnable(oItem);
                AutoStreamVM.ListVM.oStreamItemList.Insert(1, oItem);

                RefreshIndex();
            }
            else
            {
                AutoStreamVM.ListVM.oStreamItemList.Add(oItem);
            }

            return true;
        }
        /// <summary>
        /// Renumbers every row to its position and first adds a header if the list is empty.
        /// Inserting C at 1 into [header, A, B] gives [header, C, A, B] with indices 0 to 3.
        /// </summary>
        void RefreshIndex()
        {
            if (AutoStreamVM.ListVM.oStreamItemList.Count <= 0)
            {
                AutoStreamVM.ListVM.oStreamItemList.Add(new MultiStreamItem() { StreamType = STREAM_SERVICE.UNKNOWN, strAccountID = "", bIsFirstItem = true, strProfileName = "" });
            }
            for (int i = 0; i < AutoStreamVM.ListVM.oStreamItemList.Count; i++)
            {
                AutoStreamVM.ListVM.oStreamItemList[i].nIndex = i;
            }
        }
        /// <summary>
        /// Returns false when a selected row has the same service type and account ID as the new
        /// item. The two file services and UNKNOWN, which covers the header, never block. A list
        /// with only the header, or no list at all, returns true.
        /// </summary>
        bool CheckNewProfileIsEnable(MultiStreamItem oItem)
        {
            bool bIsEnable = true;
            if (AutoStreamVM.ListVM == null || AutoStreamVM.ListVM.oStreamItemList == null || AutoStreamVM.ListVM.oStreamItemList.Count <= 1)//標題項目無資料
            {
                return bIsEnable;
            }
            for (int i = 0; i < AutoStreamVM.ListVM.oStreamItemList.Count; i++)
            {

                //DUAL
                if (AutoStreamVM.ListVM.oStreamItemList[i].StreamType != STREAM_SERVICE.CDN_BILIBILI_FILE
                    && AutoStreamVM.ListVM.oStreamItemList[i].StreamType != STREAM_SERVICE.CDN_LIVEONLINE_FILE
                    && AutoStreamVM.ListVM.oStreamItemList[i].StreamType != STREAM_SERVICE.UNKNOWN
                    && AutoStreamVM.ListVM.oStreamItemList[i].bIsSelected
                    && AutoStreamVM.ListVM.oStreamItemList[i].strAccountID.Equals(oItem.strAccountID)
                    && oItem.StreamType == AutoStreamVM.ListVM.oStreamItemList[i].StreamType
                    )
                {
                    bIsEnable = false;
                    break;
                }
            }
            return bIsEnable;
        }

        private void OnClickEditProfile(object sender, RoutedEventArgs e)
        {
            try
            {
                HCButton oBtn = sender as HCButton;
                if (oBtn == null || oBtn.Tag == null)
                {
                    return;
                }

                // The edit button's Tag carries the profile name of its row. A missing or blank
                // Tag ends the handler without opening a dialog.
                string strProfileName = oBtn.Tag.ToString();
                if (string.IsNullOrWhiteSpace(strProfileName))
                {
                    return;
                }

                DeviceInfoViewModel oViewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (oViewModel == null)
                {
                    return;
                }
                //設備記錄
                CREG_USER_PROFILE oProfileInfo = CRegistryManager.Singleton.RegProfileInfo.GetProfileInfo(oViewModel.DeviceDisplayName, strProfileName, CRegistryProfile.CATEGORY.STREAM);
                oProfileInfo.strProfileName = strProfileName;   //注意strProfileName的值，要提前設置

                StreamLoginWindow oWin = new StreamLoginWindow(oViewModel.DeviceDisplayName, oProfileInfo, StreamLoginViewModel.WindowCategory.EDIT_STATE, oViewModel.IsScreenCapture);
                oWin.Owner = Application.Current.MainWindow;
                oWin.ShowDialog();
                StreamLoginWindow.WindowDialogResult result = oWin.eWindowDialogResult;
                // DONE saves the edited profile and DELETE removes it. Any other result, such as
                // cancelling, changes neither.
                if (StreamLoginWindow.WindowDialogResult.DONE == result)
                {
                    oViewModel.vmStreamProfile.UpdateProfile();
                }
                else if (StreamLoginWindow.WindowDialogResult.DELETE == result)
                {
                    oViewModel.vmStreamProfile.RemoveProfileEx(true);
                }
                // Runs for every dialog result, including cancel, so the device view model and the
                // profile UI are refreshed after each edit dialog.
                oViewModel.UpdateStreamProfile(false);
                CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_AIR_PROFILE_INFO, true);

            }
            catch (Exception exception)
            {
                CAVerDebug.Log(exception.Message);
            }
        }

        /// <summary>
        /// nIndex is the changed row's position. An index past the end returns without changes. The
        /// loop re-enables or disables each other row that shares the changed row's non-file
        /// service type and account ID: it disables them when bIsSelect is true and enables them
        /// when it is false.
        /// </summary>
        public void OnSelectChange(int nIndex, bool bIsSelect)
        {
            if (AutoStreamVM.ListVM == null || AutoStreamVM.ListVM.oStreamItemList == null || AutoStreamVM.ListVM.oStreamItemList.Count - 1 < nIndex)
            {
                return;
            }
            MultiStreamItem oSelectItem = AutoStreamVM.ListVM.oStreamItemList[nIndex];
            bool bIsAnyChecked = false;

            //更新是否可用
            for (int i = 0; i < AutoStreamVM.ListVM.oStreamItemList.Count; i++)
            {
                // Accumulated before the skip, so the changed row's own bIsSelected value counts
                // toward whether anything is selected.
                bIsAnyChecked = bIsAnyChecked || AutoStreamVM.ListVM.oStreamItemList[i].bIsSelected;
                if (i == nIndex)
                {
                    continue;
                }
                //DUAL
                if (AutoStreamVM.ListVM.oStreamItemList[i].StreamType != STREAM_SERVICE.CDN_BILIBILI_FILE
                    && AutoStreamVM.ListVM.oStreamItemList[i].StreamType != STREAM_SERVICE.CDN_LIVEONLINE_FILE
                    && AutoStreamVM.ListVM.oStreamItemList[i].StreamType != STREAM_SERVICE.UNKNOWN
                    && AutoStreamVM.ListVM.oStreamItemList[i].strAccountID.Equals(oSelectItem.strAccountID)
                    && oSelectItem.StreamType == AutoStreamVM.ListVM.oStreamItemList[i].StreamType
                    )
                {
                    AutoStreamVM.ListVM.oStreamItemList[i].bIsEnable = !bIsSelect;
                }

            }
            //list 至少選一個
            AutoStreamVM.ListVM.bIsAnySelected = bIsAnyChecked;
        }

        /// <summary>
        /// The flag is reset before the modal loop. This keeps a true value from an earlier showing
        /// from carrying over.
        /// </summary>
        public bool ShowDialogWithResult()
        {
            IsSuccessFinsihed = false;
            ShowDialog();
            return IsSuccessFinsihed;
        }
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {

        }
    }
}
