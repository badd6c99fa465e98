/*
 * A modal settings window for one capture device, driven by a shared settings view model. The
 * caller passes the view model to UpdateViewModel. The first call binds it and links the matching
 * HDCP status entry. Every call then reloads device lists and parameters with
 * SetSkipRebuildGraphFlag set to true. Loading registers FPS and temperature notifications and
 * flags the main window as modal, and unloading reverses both. Cancel rolls back the decoder and
 * HDR brightness before closing with false, Close closes with true, and numeric text boxes commit
 * only values that parse as Int32.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VIEWMODELS.VIEWMODEL;
using System.Threading;
using Newtonsoft.Json.Linq;
using Controllayer;
using HCControlLibrary;
using RECentral;
using MODEL;
using MODEL.MDI;
using VIEW.WINDOW;

namespace VIEW.MDI
{
    /// <summary>
    /// SingleSettingDialog.xaml 的交互逻辑
    /// </summary>
    public partial class SingleSettingDialog : Window
    {
        /// <summary>
        /// Serialises the body of OnDeviceSelectionChanged.
        /// </summary>
        private object oLock = new object();
        /// <summary>
        /// Null until the first UpdateViewModel and again after removeViewModel. Some handlers
        /// check it for null, while others dereference it directly.
        /// </summary>
        CMdiSettingDialogViewModel m_ViewModel = null;
        public CMdiSettingDialogViewModel ViewModel
        {
            get { return m_ViewModel; }
        }

        public SingleSettingDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clearing both fields lets the next UpdateViewModel bind the view model it is given
        /// instead of keeping the old one.
        /// </summary>
        public void removeViewModel()
        {
            m_ViewModel = null;
            this.DataContext = null;
        }
        public void UpdateViewModel(string strDisplayName,CMdiSettingDialogViewModel _ViewModel)
        {
            // Binding happens only when no view model is held, so on later calls the argument is
            // ignored and only the refresh steps below run.
            if (m_ViewModel == null)
            {
                m_ViewModel = _ViewModel;
                // Seeds the display name from the currently selected source so that the HDCP
                // lookup below can match it.
                if (CRecMain.Singleton.vmSceneSourceViewModel != null && CRecMain.Singleton.vmSceneSourceViewModel.oSourceListSingleUnitSelected != null)
                {
                    m_ViewModel.m_strSingleDisplayName = CRecMain.Singleton.vmSceneSourceViewModel.oSourceListSingleUnitSelected.strDisplayName;                    
                }
                this.DataContext = m_ViewModel;
                // The first status whose DisplayName equals the device name becomes the HDCP
                // control's data context. Its device-name labels are hidden because the entry is
                // already specific to this device. If no name matches, the control keeps whatever
                // context it had.
                for (int i = 0; i < CRecMain.Singleton.vmCMacroVisionHDCPManager.obcHdcpStatus.Count; i++)
                {
                    if (CRecMain.Singleton.vmCMacroVisionHDCPManager.HDCPStatuses[i].DisplayName == m_ViewModel.m_strSingleDisplayName)
                    {
                        ucHdcpStauts.DataContext = CRecMain.Singleton.vmCMacroVisionHDCPManager.HDCPStatuses[i];
                        ucHdcpStauts.tbDeviceName.Visibility = System.Windows.Visibility.Collapsed;
                        ucHdcpStauts.tbDeviceNameColon.Visibility = System.Windows.Visibility.Collapsed;
                        ucHdcpStauts.Background = null;
                        ucHdcpStauts.FatherWindow = this;
                        break;
                    }
                }                
            }
            // Everything up to the matching SetSkipRebuildGraphFlag(false) runs with the flag
            // raised, including the device list and parameter reloads.
            m_ViewModel.SetSkipRebuildGraphFlag(true);
            m_ViewModel.SelTabIndex = 0;
            // TryFindResource returns null for a missing key, so a missing resource leaves these
            // titles null.
            m_ViewModel.PositionTitle = TryFindResource("LAB_ADJUST_POSITION") as string;
            m_ViewModel.Title = TryFindResource("LAB_EDIT_CAPTURE_CARD") as string;
            m_ViewModel.InitSingleDeviceList();
            RefreshDeviceParameter(false);
            m_ViewModel.SetSkipRebuildGraphFlag(false);
            // Removing before adding keeps exactly one subscription, even when UpdateViewModel
            // runs several times on the same window.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= new EventHandler(SystemEvents_DisplaySettingsChanged);
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
            // Snapshot of the HDR brightness that Cancel restores.
            m_ViewModel.nPreHdrLight = m_ViewModel.nHdrLight;
        }

        void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            if (null != m_ViewModel)
            {
                // Recomputes the view model's height limit from the scaled layout, the same way as
                // on load, drag and resize.
                m_ViewModel.UpdateHeightLimit(CRecMain.Singleton.ScaleAccordingScreenResize(this, Layout, new Point(0, 400)));
            }
        }

        public void CloseWindow()
        {
            // Closing programmatically takes the cancel path, so changes are rolled back and
            // DialogResult becomes false.
            OnCancelBtnClick(null, null);
        }

        private void OnCancelBtnClick(object sender, RoutedEventArgs e)
        {
            // Rollback errors are swallowed so that the window still closes.
            try {
                m_ViewModel.RecoverySingleDecoder(true);
                // The snapshot is restored only if it lies strictly between 0 and 10000. For
                // example, a snapshot of 0 or 10000 leaves the current nHdrLight as it is.
                if (m_ViewModel.nPreHdrLight > 0 && m_ViewModel.nPreHdrLight < 10000)
                {
                    m_ViewModel.nHdrLight = m_ViewModel.nPreHdrLight;
                }
            }
            catch {
            }
            this.DialogResult = false;
            this.Close();
        }

        private void OnCloseBtnClick(object sender, RoutedEventArgs e)
        {
            // Closes with true and keeps the edited settings, with no rollback.
            this.DialogResult = true;
            this.Close();
        }

        private void OnPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Marks every right-button release inside the window as handled before child elements
            // receive it.
            e.Handled = true;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            m_ViewModel.RefreshGUI();
            // Flags the main window as modal while this dialog is loaded; OnUnloaded clears the
            // flag.
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, true);
            // These registrations must be removed with the same view model's handlers in
            // OnUnloaded.
            CRecMain.Singleton.MgrGraphEvent.RegEvent(CTRL_EVENT_ID.GEID_FPS_NTFY_1, m_ViewModel.OnRefreshFPS);
            CRecMain.Singleton.MgrGraphEvent.RegEvent(CTRL_EVENT_ID.GEID_TEMPERATURE_NTFY_1, m_ViewModel.OnRefreshTemperature);
            if (null != m_ViewModel)
            {
                m_ViewModel.UpdateHeightLimit(CRecMain.Singleton.ScaleAccordingScreenResize(this, Layout, new Point(0, 400)));
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, false);
            CRecMain.Singleton.MgrGraphEvent.UnRegEvent(CTRL_EVENT_ID.GEID_FPS_NTFY_1, m_ViewModel.OnRefreshFPS);
            CRecMain.Singleton.MgrGraphEvent.UnRegEvent(CTRL_EVENT_ID.GEID_TEMPERATURE_NTFY_1, m_ViewModel.OnRefreshTemperature);
            // SystemEvents is static, so this removal stops it from keeping a reference to this
            // window.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= new EventHandler(SystemEvents_DisplaySettingsChanged);

            this.ContextMenu = null;
        }

        private void OnMouseLeftButtonDownEvent(object sender, MouseButtonEventArgs e)
        {
            if (null != sender)
            {
                // DragMove returns only when the mouse button is released, so the height limit is
                // recomputed for the window's final position.
                DragMove();
                if (null != m_ViewModel)
                {
                    m_ViewModel.UpdateHeightLimit(CRecMain.Singleton.ScaleAccordingScreenResize(this, Layout, new Point(0, 400)));
                }
            } 
        }

        private void OnRecoveryDecoderBtnClick(object sender, RoutedEventArgs e)
        {
            m_ViewModel.RecoverySingleDecoder(false);
        }

        private void OnColorAdjustmentBtnClick(object sender, RoutedEventArgs e)
        {            
            ColorAdjustmentViewModel vm = m_ViewModel.ColorSetting;
            if (null == vm)
            {                
                return;
            }
            // The new dialog is stored on the view model before being shown; ShowDialog then
            // blocks until it closes.
            ColorAdjustmentDialog Dialog = m_ViewModel.ColorSettingDialog = new ColorAdjustmentDialog();
            Dialog.ViewModel = vm;
            Dialog.Owner = this;
            Dialog.Focus();
            Dialog.ShowDialog();
        }

        private void OnDetectBtnClick(object sender, RoutedEventArgs e)
        {        
            MSNormalButton btn = (MSNormalButton)sender;
            if (null == btn || null == m_ViewModel)
            {
                return;
            }

            // Only the detect-device button does anything here; it rescans the device list.
            if (btn.Equals(btnDetectDevice))
            {                
                m_ViewModel.InitSingleDeviceList();

                return;
            }
        }

        private void OnDeviceSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (null == m_ViewModel || null == m_ViewModel.cbbxSingleDevice)
            {
                return;
            }

            string strDisplayName = "";
            bool bLockTaken = false;
            try
            {
                Monitor.Enter(this.oLock, ref bLockTaken);
                // The combo box Tag carries the display name. A null Tag throws here, and the
                // catch below swallows it.
                strDisplayName = m_ViewModel.cbbxSingleDevice.Tag.ToString();
                if (!string.IsNullOrEmpty(strDisplayName))
                {
                    if (null != CRecMain.Singleton.vmSceneSourceViewModel && null != CRecMain.Singleton.vmSceneSourceViewModel.oSourceSingleList)
                    {
                        foreach (SingleListUnit itemUnit in CRecMain.Singleton.vmSceneSourceViewModel.oSourceSingleList)
                        {
                            if (itemUnit.strDisplayName.Equals(strDisplayName))
                            {
                                // The shared selection is replaced only when it names a different
                                // device. A null selection stays null, but the dialog's display
                                // name is still updated.
                                if (null != CRecMain.Singleton.vmSceneSourceViewModel.oSourceListSingleUnitSelected &&
                                    CRecMain.Singleton.vmSceneSourceViewModel.oSourceListSingleUnitSelected.strDisplayName != itemUnit.strDisplayName)
                                {
                                    CRecMain.Singleton.vmSceneSourceViewModel.oSourceListSingleUnitSelected = itemUnit;
                                }

                                m_ViewModel.m_strSingleDisplayName = itemUnit.strDisplayName;
                                break;
                            }
                        }
                    }
                    // Runs whenever the name is non-empty, even if no list entry matched. Passing
                    // true forces the resolution list to be rebuilt.
                    RefreshDeviceParameter(true);
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                // The lock is released only if Enter actually acquired it.
                if (bLockTaken)
                {
                    Monitor.Exit(this.oLock);
                }
            } 
        }

        private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the text only if it parses as Int32. Otherwise, for example "12a" or
            // "99999999999", the text is reset from the bound source.
            if (Key.Return == e.Key)
            {
                MSTextBox tb = (MSTextBox)sender;
                System.Windows.Data.BindingExpression be = ((FrameworkElement)tb).GetBindingExpression(TextBox.TextProperty);
                try
                {
                    Convert.ToInt32(tb.Text);
                    be.UpdateSource();
                }
                catch
                {
                    be.UpdateTarget();
                }
            }

            // Digits, minus, backspace and the arrow keys pass only when no modifier is held, so
            // Shift+1 is blocked. Every other key, including Tab and Return, is marked handled.
            if ((e.Key >= Key.D0) && (e.Key <= Key.D9) ||
                (e.Key >= Key.NumPad0) && (e.Key <= Key.NumPad9) ||
                (e.Key == Key.OemMinus) || (e.Key == Key.Subtract) ||
                (e.Key == Key.Back) || (e.Key == Key.Left) || (e.Key == Key.Right))
            {
                if (ModifierKeys.None != e.KeyboardDevice.Modifiers)
                {
                    e.Handled = true;
                    return;
                }
            }
            else
            {
                e.Handled = true;
            }
        }

        private void OnTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            // A null sender casts to null and returns here.
            MSTextBox tb = (MSTextBox)sender;
            if (null == tb)
            {
                return;
            }
            System.Windows.Data.BindingExpression be = ((FrameworkElement)tb).GetBindingExpression(TextBox.TextProperty);
            try
            {
                // Same commit-or-revert rule as pressing Enter.
                Convert.ToInt32(tb.Text);
                be.UpdateSource();
            }
            catch
            {
                be.UpdateTarget();
            }
        }

        private void RefreshDeviceParameter(bool bIsDeviceChange = false)
        {
            if (null == m_ViewModel)
            {
                return;
            }

            // The flag stays false while device info, video inputs and decoders are reinitialised,
            // and is set back to true before the resolution decision.
            m_ViewModel.bIsNeedUpdateResolution = false;
            if (null == m_ViewModel.m_Model)
            {
                // Creates the model on first use so that the Init calls have one to fill.
                m_ViewModel.m_Model = new CMdiSettingDialogModel();
            }
            m_ViewModel.InitSingleDevInfoViewModel(true);
            m_ViewModel.InitSingleVideoInputList();

            m_ViewModel.InitSingleDecoderList("");
            m_ViewModel.bIsNeedUpdateResolution = true;
            // The resolution list is rebuilt for a device change, or when any of the three view
            // model flags is set. UpdateViewModel passes false and so relies on the flags alone.
            if (bIsDeviceChange || m_ViewModel.bIsResolutionNotInitYet || m_ViewModel.bIsNeedUpdateAccordingVideoInput||
                m_ViewModel.bIsNeedUpdateAccordingDecoder)
            {
                m_ViewModel.InitSingleResolutionList("");
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the height limit in step with the window size, as on load, drag and display
            // changes.
            if (null != m_ViewModel)
            {
                m_ViewModel.UpdateHeightLimit(CRecMain.Singleton.ScaleAccordingScreenResize(this, Layout, new Point(0, 400)));
            }
        }
    }
}
