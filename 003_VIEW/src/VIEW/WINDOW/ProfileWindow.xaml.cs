/*
 * Shows a device's profile names through a ProfileWindowViewModel built from the constructor's
 * arguments. On load, after each drag, and whenever display settings change, the window rescales
 * itself to the screen, but only while the main window's zoom is at most 1. Pressing close opens a
 * modal warning dialog, and the button returned decides whether this window closes.
 * RemoveCurrentQualityPorfile asks for confirmation in the same way and hands the removal to the
 * view model.
 */
using System;
using System.Windows;
using System.Windows.Input;
using HCControlLibrary;
using VIEWMODELS.VMPARAMETER;
using RECentral;
using RECentral.VIEW_MODEL;
using InfoTracker;
using Microsoft.Win32;
using Controllayer;
using Controllayer.REGISTRY.STRUCTURE;
namespace VIEW.WINDOW
{
    /// <summary>
    /// ProfileWindow.xaml 的互動邏輯
    /// </summary>
    public partial class ProfileWindow : Window
    {
        #region public enum (1)
        public enum ActionType
        {
            RecordProfile,
            StreamProfile,
            StreamQuality,
            StreamBackup,
        }
        #endregion

        public ActionType eActionType = ActionType.StreamQuality;
        public ProfileWindowViewModel vm;

        #region public functions (6)
        public ProfileWindow(string _strDeviceDisplayName, CREG_USER_PROFILE oUserProfile,
                                          STREAM_QUALITY _eQualityLevel, VideoSettingWindow.ProfileAction _Action)
        {
            InitializeComponent();
            vm = new ProfileWindowViewModel { strDeviceDisplayName = _strDeviceDisplayName, strProfileName = oUserProfile.strProfileName, strQualityProfileName = oUserProfile.strStreamQualityProfile };
            this.DataContext = vm;
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
            // SystemEvents.DisplaySettingsChanged is a static event, so it holds a reference to
            // this window until the handler is removed; unsubscribing on Closed releases that
            // reference.
            this.Closed += (o, s) => Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // With a zoom of 1.5 nothing happens here, and with 0.8 or 1 the window is rescaled.
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
                CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
        }

        void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CAVerDebug.Log("+");
            if (sender != null)
            {
                // DragMove returns only after the mouse button is released, so the rescale that
                // follows uses the window's final position.
                this.DragMove();
                if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
                    CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
            }

            CAVerDebug.Log("-");
        }

        void OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    break;
            }
        }

        void OnCloseClick(object sender, RoutedEventArgs e)
        {
            LeaveDialogWarnMsg();
        }

        void LeaveDialogWarnMsg()
        {
            bool bLeave = false;
            MessageWindow message = new MessageWindow(MessageWindow.MessageType.WARNING);
            string Title = Application.Current.FindResource("LAB_MESSAGE_LEAVE_TITLE").ToString();
            message.SetTitle(Title);
            string messageWarn = Application.Current.FindResource("LAB_MESSAGE_LEAVE_CONTENT").ToString();
            message.SetMessageContent(messageWarn, "");
            string BtnOK = Application.Current.FindResource("LAB_QUIT").ToString();
            string BtnCancel = Application.Current.FindResource("LAB_CANCEL").ToString();
            // Cancel and Quit are passed in that order to a two-button layout.
            message.SetBtn(MessageWindow.ButtonNum.TWO, BtnCancel, BtnOK, "");
            message.Owner = System.Windows.Application.Current.MainWindow;
            // ShowDialogEx blocks until the warning dialog is dismissed and returns which button
            // ended it.
            MessageWindow.Button click = message.ShowDialogEx();

            // A CENTER or NONE result keeps this window open; any other result, such as LEFT or
            // RIGHT, closes it.
            if (click == MessageWindow.Button.CENTER || MessageWindow.Button.NONE == click)
                bLeave = true;

            if (!bLeave)
                this.Close();
        }

        void OnSaveClick(object sender, RoutedEventArgs e)
        {
        }


        /// <summary>
        /// Confirms before removing the current stream quality profile. A LEFT or CENTER result
        /// returns whatever vm.RemoveQualityProfile reports, and any other result returns false
        /// without touching the view model.
        /// </summary>
        public bool RemoveCurrentQualityPorfile()
        {
            MessageWindow message = new MessageWindow(MessageWindow.MessageType.WARNING);
            string title = "串流品質移除";
            message.SetTitle(title);
            string messageWarn = "確定要將 串流品質 profile 移除嗎?";
            message.SetMessageContent(messageWarn, "");

            string BtnOK = Application.Current.TryFindResource("LAB_OK").ToString();
            string BtnCancel = Application.Current.TryFindResource("LAB_CANCEL").ToString();
            message.SetBtn(MessageWindow.ButtonNum.TWO, BtnCancel, BtnOK, "");
            message.Owner = System.Windows.Application.Current.MainWindow;
            MessageWindow.Button click = message.ShowDialogEx();
            if (click == MessageWindow.Button.LEFT || click == MessageWindow.Button.CENTER)
            {
                return vm.RemoveQualityProfile();
            }
            return false;
        }
        #endregion




        /// <summary>
        /// Applies the same zoom-gated screen scaling once, when the window first loads.
        /// </summary>
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
                CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
        }
    }
}
