/*
 * Runs a modal WPF dialog for creating, editing or deleting a record, stream-quality or backup
 * profile held by a ProfileInfoViewModel. The caller sets eProfileAction, and
 * cbbxInputQualityProfile before InitNewProfile, ahead of showing the window. Loading raises the
 * main window's modal command flag and unloading clears it. The window rescales to the screen on
 * load, after a drag and on display changes, but only while the main window's zoom is 1 or less.
 * Saving and deleting go to the view model or the main device's view model. A drop-down close
 * re-sends the click to a control found by hit testing, and info buttons open context menus built
 * from resource strings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using VIEWMODELS.VIEWMODEL;
using VIEWMODELS.VMPARAMETER;
using RECentral;
using System.ComponentModel;
using Controllayer;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.WINDOW
{
    public partial class VideoSettingWindow : Window
    {
        /// <summary>
        /// None has the same value as Unknow, so OnSaveClick treats both as nothing to save.
        /// </summary>
        public enum ProfileAction
        {
            Unknow,
            Create,
            Edit,
            Delete,
            None = Unknow,
        }

        public ProfileInfoViewModel ViewModel { get { return m_vmProfileInfo; } }

        /// <summary>
        /// On load, Edit turns on the view model's edit mode. Only Create and Edit let Save go on.
        /// </summary>
        public ProfileAction eProfileAction = ProfileAction.Unknow;

        /// <summary>
        /// InitNewProfile passes its Content text to the view model, or an empty string when there
        /// is no Content.
        /// </summary>
        public ComboBoxItemData cbbxInputQualityProfile = new ComboBoxItemData()
        ;
        private ProfileInfoViewModel m_vmProfileInfo;

        /// <summary>
        /// When null is passed, DataContext and ViewModel are left unset.
        /// </summary>
        public VideoSettingWindow(ProfileInfoViewModel _vmProfileInfo)
        {
            InitializeComponent();

            if (_vmProfileInfo != null)
            {
                m_vmProfileInfo = _vmProfileInfo;
                this.DataContext = m_vmProfileInfo;
            }

            // SystemEvents is static and would keep this window reachable, so the handler is
            // removed again when the window closes.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
            this.Closed += (o, s) => Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // zoom mode auto > if not set to recview already, set to recview
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                // A zoom above 1 leaves the window as it is.
                CRecMain.Singleton.ScaleAccordingScreen(this, Layout);
            }
        }
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Clearing DataContext detaches the bindings from the view model as the window leaves
            // the tree.
            this.DataContext = null;
            // Undoes the modal flag raised in OnLoaded.
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, false);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Paired with OnUnloaded, which sets the same command back to false.
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, true);
            switch (eProfileAction)
            {
                case ProfileAction.Create:
                    break;
                case ProfileAction.Edit:
                    ViewModel.bIsEditMode = true;
                    break;
            }

            Btn_Save.IsEnabled = true;
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, Layout);
            }
        }

        /// <summary>
        /// Fills the view model with a copy of the current profile, using the selected input
        /// quality text. ViewModel must already be set.
        /// </summary>
        public void InitNewProfile()
        {
            string strComboData = "";
            if (cbbxInputQualityProfile != null && cbbxInputQualityProfile.Content != null)
            {
                strComboData = cbbxInputQualityProfile.Content.ToString();
            }
            ViewModel.CreateNewProfileByCopyCurrentProfile(strComboData);

            Btn_Save.IsEnabled = true;
        }

        private void OnButtonClickCommand(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void OnComboBoxSelectionChangedCommand(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void OnMouseLeftButtonDownEvent(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                // DragMove returns only after the mouse button is released, so the rescale below
                // uses the screen where the window was dropped.
                this.DragMove();
                if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
                {
                    CRecMain.Singleton.ScaleAccordingScreen(this, Layout);
                }
            }
        }

        private void OnSaveClick(object sender, RoutedEventArgs e)
        {
            // Only Create and Edit get past this switch. Unknow, Delete and any other value return
            // and the window stays open.
            switch (eProfileAction)
            {
                case ProfileAction.Unknow:
                    return;
                case ProfileAction.Create:
                    break;
                case ProfileAction.Edit:
                    break;
                case ProfileAction.Delete:
                    return;
                default:
                    return;
            }

            ViewModel.SaveAction(this.eProfileAction);

            // if change resoution and preview window show => go back menu page and restart preview
            if (ViewModel.bIsChangeResolution && !ViewModel.bIsSettingPage && ViewModel.Category == RECentral.REGISTRY.CRegistryProfile.CATEGORY.RECORD)
            {
                CRecMain.Singleton.SetApCommand(AP_CMD.START_PREVIEW);
                CRecMain.Singleton.RefreshDashBoardWindow();
            }

            // DialogResult tells the ShowDialog caller that a change was made. Setting it is only
            // valid on a window opened with ShowDialog.
            this.DialogResult = true;
            this.Close();
        }

        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void OnDeleteClick(object sender, RoutedEventArgs e)
        {
            // Without a main device nothing is deleted and the window stays open.
            DeviceInfoViewModel MainDeviceInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (MainDeviceInfo == null)
                return;

            bool bRet = false;
            // A category not listed here, or a delete that returns false, leaves bRet false, and
            // the dialog stays open.
            switch (ViewModel.Category)
            {
                case RECentral.REGISTRY.CRegistryProfile.CATEGORY.RECORD:
                    bRet = MainDeviceInfo.RecordProfileAction(VideoSettingWindow.ProfileAction.Delete);
                    break;
                case RECentral.REGISTRY.CRegistryProfile.CATEGORY.STREAMQUALITY:
                    bRet = MainDeviceInfo.StreamProfileAction(VideoSettingWindow.ProfileAction.Delete);
                    break;
                case RECentral.REGISTRY.CRegistryProfile.CATEGORY.BACKUP:
                    bRet = MainDeviceInfo.BackupProfileAction(VideoSettingWindow.ProfileAction.Delete);
                    break;
            }
            if (bRet == true)
            {
                this.DialogResult = true;
                this.Close();
            }
        }

        private void OnbtnCodecInfoClick(object sender, RoutedEventArgs e)
        {
            if (ViewModel == null)
                return;

            ViewModel.ShowCodecInfo(sender);
        }

        object oLock = new object();
        /// <summary>
        /// After a drop-down closes, hit-tests the window at the mouse position so a control there
        /// gets the click. Any exception is dropped.
        /// </summary>
        private void OnComboBoxDropDownClosed(object sender, EventArgs e)
        {
            try
            {
                lock(oLock)
                {
                    // The position is taken relative to this window, which is also the root of the
                    // hit test.
                    var pos = Mouse.GetPosition(this);
                    VisualTreeHelper.HitTest(this, FilterCallback, ResultCallback, new PointHitTestParameters(pos));
                }
            }
            catch (Exception e2)
            {

            }
        }
        /// <summary>
        /// Acts on the first focusable Control, other than this window, that the hit test visits:
        /// ComboBoxes are reopened and other controls receive a synthetic mouse-down.
        /// </summary>
        private HitTestFilterBehavior FilterCallback(DependencyObject o)
        {
            try
            {
                var control = o as Control;

                if (control != null && o is VIEW.WINDOW.VideoSettingWindow == false &&
                    control.Focusable)
                {
                    if (control is ComboBox)
                    {
                        var combo = control as HCControlLibrary.HCComboBox;
                        // A ComboBox that is not an HCComboBox, or is collapsed or hidden, ends
                        // the walk with nothing done.
                        if (combo == null || combo.Visibility == Visibility.Collapsed || combo.Visibility == Visibility.Hidden)
                        {
                            return HitTestFilterBehavior.Stop;
                        }

                        try
                        {
                            ((ComboBox)(control as HCControlLibrary.HCComboBox)).IsDropDownOpen = true;
                        }
                        catch (Exception e)
                        {
                            // If reopening the drop-down throws, the combo gets the same synthetic
                            // mouse-down as any other control.
                            var mouseDevice = System.Windows.Input.Mouse.PrimaryDevice;
                            // Timestamp 0 and the left button, sent as Mouse.MouseDownEvent with
                            // the control as Source, so only handlers of that routed event see it.
                            var mouseButtonEventArgs = new MouseButtonEventArgs(mouseDevice, 0, System.Windows.Input.MouseButton.Left);
                            mouseButtonEventArgs.RoutedEvent = Mouse.MouseDownEvent;
                            mouseButtonEventArgs.Source = control;
                            control.RaiseEvent(mouseButtonEventArgs);
                        }

                    }
                    else
                    {
                        var mouseDevice = System.Windows.Input.Mouse.PrimaryDevice;
                        var mouseButtonEventArgs = new MouseButtonEventArgs(mouseDevice, 0, System.Windows.Input.MouseButton.Left);
                        mouseButtonEventArgs.RoutedEvent = Mouse.MouseDownEvent;
                        mouseButtonEventArgs.Source = control;
                        control.RaiseEvent(mouseButtonEventArgs);
                    }

                    // Stopping here means at most one control gets the forwarded click.
                    return HitTestFilterBehavior.Stop;
                }
            }
            catch (Exception e)
            {

            }
            // Elements that are not focusable Controls are passed over, and the walk goes on into
            // their children.
            return HitTestFilterBehavior.Continue;
        }

        /// <summary>
        /// Lets the test run through every hit; all the work is done in FilterCallback.
        /// </summary>
        private HitTestResultBehavior ResultCallback(HitTestResult r)
        {
            try
            {
                return HitTestResultBehavior.Continue;               
            }
            catch (Exception e)
            {

            }
            return HitTestResultBehavior.Stop;
        }
        private void ClickFBWarning(object sender, RoutedEventArgs e)
        {
            // Marks the click handled so it does not route on to parent elements.
            e.Handled = true;

            // The warning title, message with link and single OK button all come from resource
            // strings, and the box is shown centred on screen.
            MessageWindow msgbox = new MessageWindow(MessageWindow.MessageType.WARNING);
            msgbox.SetTitle(TryFindResource("LAB_FACEBOOK_LEVEL_UP_TITLE") as string);
            msgbox.SetMessageContentWithUrl(TryFindResource("LAB_FACEBOOK_LEVEL_UP_MSG") as string, "https://www.facebook.com/fbgaminghome/creators/levelup");
            msgbox.SetBtn(MessageWindow.ButtonNum.ONE, TryFindResource("LAB_OK") as string, "", "");
            msgbox.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            msgbox.ShowDialogEx();
        }

        private void ClickAudioFormatWarning(object sender, RoutedEventArgs e)
        {
            // The cast throws InvalidCastException if sender is not an HCButton.
            var btn = (HCControlLibrary.HCButton)sender;
            var context = btn.ContextMenu;
            // A new menu is built whenever the button has none. It is never stored on the button,
            // so each click builds it again.
            if (context == null)
            {
                context = new ContextMenu();
                context.PlacementTarget = btn;
                context.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;

                context.HorizontalOffset = 5;
                context.Width = 310;

                context.StaysOpen = false;
                context.Style = TryFindResource("InfoStyleType2") as Style;
            }
            // The three resource lines, joined by newlines, become the menu's DataContext.
            context.DataContext = string.Format("{0}\n{1}\n{2}",
                TryFindResource("LAB_INFO_EDIT_AUDIO_FORMAT_AUTO") as string, 
                TryFindResource("LAB_INFO_EDIT_AUDIO_FORMAT_CANT_USE_FUNCTION") as string,
                TryFindResource("LAB_INFO_EDIT_AUDIO_FORMAT_USE_FUNCTION_METHOD") as string);
            // Opens the menu when it is hidden and closes it when it is already showing.
            context.IsOpen = !context.IsVisible;
        }

        private void btnVrrInfo_Click(object sender, RoutedEventArgs e)
        {
            var btn = (HCControlLibrary.HCButton)sender;
            var context = btn.ContextMenu;
            if (context == null)
            {
                context = new ContextMenu();
                context.PlacementTarget = btn;
                context.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;

                context.HorizontalOffset = 5;
                // Narrower than the audio-format menu, which is 310 wide.
                context.Width = 240;

                context.StaysOpen = false;
                context.Style = TryFindResource("InfoStyleType2") as Style;
            }
            context.DataContext = string.Format("{0}\n{1}",TryFindResource("LAB_VRR_FPS_INFO") as string,TryFindResource("LAB_VRR_HDR_INFO") as string);

            string strDevice = RECentral.CRecMain.Singleton.DeviceManager.GetMainDeviceDisplayName();
            // Tag holds the extra VRR line only when the main device's source is reported as VRR.
            // Otherwise it is an empty string.
            if (Controllayer.CControllayer.Singleton.GetIsVrrSource(strDevice))
            {
                context.Tag = string.Format("{0}", TryFindResource("LAB_VRR_FPS_DE") as string);
            }
            else
            {
                context.Tag = "";
            }
            context.IsOpen = !context.IsVisible;
        }
    }
}
