/*
 * Shows a modal message dialog whose texts, combo box and button captions are chosen by a
 * MessageType. The constructor applies SetWindowType for that type. For the two space-not-enough
 * types, it also fills a combo box with durations shorter than nSupportTime. ShowDialogEx blocks
 * until the window closes and returns true only when the left button closed it; nGetTimeSetting
 * then reads the chosen duration in seconds. While loaded, the window sets MAINWND_DOMODAL on
 * CRecMain, and it rescales on load, after a drag and on display changes when scaling is allowed.
 */
namespace VIEW.WINDOW
{
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media.Converters;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using InfoTracker;
    using Microsoft.Win32;
    using RECentral;
    using System.Linq;
    using System;
    using VIEWMODELS;
    using HCControlLibrary;

    public partial class LiveEditingMessageWindow : Window
    {
        /// <summary>
        /// Public switch for screen scaling; every ScaleAccordingScreen call here also requires the
        /// main window's zoom size to be at most 1.
        /// </summary>
        public bool bAllowScale = true;
        /// <summary>
        /// Result returned by ShowDialogEx; only the left button sets it to true.
        /// </summary>
        private bool bIsOk;

        /// <summary>
        /// Created with the window and used as DataContext; the constructor and SetWindowType fill
        /// it before the window is shown.
        /// </summary>
        protected LiveEditingMessageWindowViewModel vm = new LiveEditingMessageWindowViewModel();

        /// <summary>
        /// Rescales after a display change under the same condition as on load; any exception
        /// raised while checking or rescaling is caught and ignored.
        /// </summary>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            try
            {
               if (bAllowScale == true && CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
                    CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Each value selects one text set in SetWindowType; only the two FAIL_SPACE_NOT_ENOUGH
        /// values show the combo box and get it filled in the constructor.
        /// </summary>
        public enum MessageType
        {
            LAUNCH_FAIL_SPACE_NOT_ENOUGH,
            LAUNCH_FAIL_LESS_THAN_MIN,
            NO_SPACE_FOR_RECORD,

            EXCHANGE_TIME,
            EXCHANGE_FAIL_SPACE_NOT_ENOUGH,
            EXCHANGE_FAIL_LESS_THAN_MIN,

            EXIT_INSTANT_HIGH_LIGHT,
            EXIT_LIVE_EDITING
        }

        /// <summary>
        /// nSupportTime is an upper bound in seconds for the offered durations. InitializeComponent
        /// comes first so that the window's resources exist before SetWindowType looks them up with
        /// TryFindResource.
        /// </summary>
        public LiveEditingMessageWindow(MessageType messageType, int nSupportTime = 3600)
        {
            InitializeComponent();
            this.DataContext = vm;
            this.SetWindowType(messageType);

            //add item to combobox
            if (MessageType.EXCHANGE_FAIL_SPACE_NOT_ENOUGH == messageType || MessageType.LAUNCH_FAIL_SPACE_NOT_ENOUGH == messageType)
            {
                // Each option is added only when nSupportTime is strictly greater than it. With
                // 600 the list is 30s, 1m, 3m and 5m, with the default 3600 it stops at 30m, and
                // at 30 or less it stays empty.
                if (nSupportTime > 30)
                {
                    vm.obcComboBoxLiveEditingTime.Add(new VIEWMODELS.VMPARAMETER.ComboBoxItemData() { Content = "30s", Tag = 30 });
                }
                if (nSupportTime > 60)
                {
                    vm.obcComboBoxLiveEditingTime.Add(new VIEWMODELS.VMPARAMETER.ComboBoxItemData() { Content = "1m", Tag = 60 });
                }
                if (nSupportTime > 180)
                {
                    vm.obcComboBoxLiveEditingTime.Add(new VIEWMODELS.VMPARAMETER.ComboBoxItemData() { Content = "3m", Tag = 180 });
                }
                if (nSupportTime > 300)
                {
                    vm.obcComboBoxLiveEditingTime.Add(new VIEWMODELS.VMPARAMETER.ComboBoxItemData() { Content = "5m", Tag = 300 });
                }
                if (nSupportTime > 600)
                {
                    vm.obcComboBoxLiveEditingTime.Add(new VIEWMODELS.VMPARAMETER.ComboBoxItemData() { Content = "10m", Tag = 600 });
                }
                if (nSupportTime > 900)
                {
                    vm.obcComboBoxLiveEditingTime.Add(new VIEWMODELS.VMPARAMETER.ComboBoxItemData() { Content = "15m", Tag = 900 });
                }
                if (nSupportTime > 1200)
                {
                    vm.obcComboBoxLiveEditingTime.Add(new VIEWMODELS.VMPARAMETER.ComboBoxItemData() { Content = "20m", Tag = 1200 });
                }
                if (nSupportTime > 1800)
                {
                    vm.obcComboBoxLiveEditingTime.Add(new VIEWMODELS.VMPARAMETER.ComboBoxItemData() { Content = "30m", Tag = 1800 });
                }
                if (nSupportTime > 3600)
                {
                    vm.obcComboBoxLiveEditingTime.Add(new VIEWMODELS.VMPARAMETER.ComboBoxItemData() { Content = "1h", Tag = 3600 });
                }
                // default setting should be 30s
                vm.cbbxLiveEditingTime = vm.obcComboBoxLiveEditingTime.FirstOrDefault();
            }
            // The static SystemEvents subscription is removed again in OnWindowUnloadedEvent.
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
        }

        /// <summary>
        /// Returns the selected option's Tag as seconds. If reading it throws, for example because
        /// the selection is null when the list is empty, it returns 30.
        /// </summary>
        public int nGetTimeSetting()
        {
            try
            {
                return Convert.ToInt32(vm.cbbxLiveEditingTime.Tag);
            }
            catch
            {
                return 30;
            }
        }
        
        /// <summary>
        /// Sets the title, subtitle, message, combo box flag and button captions from resource
        /// keys; TryFindResource gives null for a missing key. Types that offer only a close button
        /// get an empty left caption, and a value outside these cases leaves the view model
        /// unchanged.
        /// </summary>
        public void SetWindowType(MessageType messageType)
        {
            switch (messageType)
            {
                case MessageType.LAUNCH_FAIL_SPACE_NOT_ENOUGH:
                    {                       
                        vm.strTitle = TryFindResource("LAB_INSUFFICIENT_DISK_TITLE") as string;
                        vm.strSecondTitle = TryFindResource("LAB_ENABLE_INSTANTHIGHLIGHT") as string;
                        vm.strMessage = TryFindResource("LAB_CHANGE_RESELECT_TIME") as string;
                        vm.bShowComboBox = true;
                        vm.strLeftBtn = TryFindResource("LAB_OK") as string;
                        vm.strRightBtn = TryFindResource("LAB_CANCEL") as string;
                    }
                    break;
                case MessageType.LAUNCH_FAIL_LESS_THAN_MIN:
                    {
                        this.vm.strTitle = TryFindResource("LAB_INSUFFICIENT_DISK_TITLE") as string;
                        this.vm.strSecondTitle = TryFindResource("LAB_ENABLE_INSTANTHIGHLIGHT") as string;
                        this.vm.strMessage = TryFindResource("LAB_CHANGE_ANY_SETTING") as string;
                        this.vm.bShowComboBox = false;
                        this.vm.strLeftBtn = "";
                        this.vm.strRightBtn = TryFindResource("LAB_CLOSE") as string;
                    }
                    break;
                case MessageType.NO_SPACE_FOR_RECORD:
                    {
                        this.vm.strTitle = TryFindResource("LAB_STOP_RECORD_TITLE") as string;
                        this.vm.strSecondTitle = TryFindResource("LAB_INSTANTHIGHLIGHT_STOPRECORD") as string;
                        this.vm.strMessage = TryFindResource("LAB_MESSAGE_FILES_CLEAR") as string;
                        this.vm.bShowComboBox = false;
                        this.vm.strLeftBtn = "";
                        this.vm.strRightBtn = TryFindResource("LAB_CLOSE") as string;
                    }
                    break;
                case MessageType.EXCHANGE_TIME:
                    {
                        this.vm.strTitle = TryFindResource("LAB_CHANGE_STORAGE_TIME_TITLE") as string;
                        this.vm.strSecondTitle = TryFindResource("LAB_CHANGE_STORAGE_TIME_CONTENT") as string;
                        this.vm.strMessage = TryFindResource("LAB_CHANGE_RECALCULATE_DISK") as string;
                        this.vm.bShowComboBox = false;
                        this.vm.strLeftBtn = TryFindResource("LAB_OK") as string;
                        this.vm.strRightBtn = TryFindResource("LAB_CANCEL") as string;
                    }
                    break;
                case MessageType.EXCHANGE_FAIL_SPACE_NOT_ENOUGH:
                    {
                        this.vm.strTitle = TryFindResource("LAB_INSUFFICIENT_DISK_TITLE") as string;
                        this.vm.strSecondTitle = TryFindResource("LAB_CHANGE_TIME") as string;                        
                        this.vm.strMessage = TryFindResource("LAB_CHANGE_RESELECT_TIME") as string;
                        this.vm.bShowComboBox = true;
                        this.vm.strLeftBtn = TryFindResource("LAB_OK") as string;
                        this.vm.strRightBtn = TryFindResource("LAB_CANCEL") as string;
                    }
                    break;
                case MessageType.EXCHANGE_FAIL_LESS_THAN_MIN:
                    {
                        this.vm.strTitle = TryFindResource("LAB_INSUFFICIENT_DISK_TITLE") as string;
                        this.vm.strSecondTitle = TryFindResource("LAB_CHANGE_TIME") as string;
                        this.vm.strMessage = TryFindResource("LAB_CHANGE_ANY_SETTING") as string;
                        this.vm.bShowComboBox = false;
                        this.vm.strLeftBtn = "";
                        this.vm.strRightBtn = TryFindResource("LAB_CLOSE") as string;
                    }
                    break;
                case MessageType.EXIT_INSTANT_HIGH_LIGHT:
                    {
                        this.vm.strTitle = TryFindResource("LAB_ENDINSTANTHIGHLIGHT_TITLE") as string;
                        this.vm.strSecondTitle = TryFindResource("LAB_ENDINSTANTHIGHLIGHT_CONTENT") as string;
                        this.vm.strMessage = TryFindResource("LAB_MESSAGE_FILES_CLEAR") as string;
                        this.vm.bShowComboBox = false;
                        this.vm.strLeftBtn = TryFindResource("LAB_OK") as string;
                        this.vm.strRightBtn = TryFindResource("LAB_CLOSE") as string;
                    }
                    break;
                case MessageType.EXIT_LIVE_EDITING:
                    {
                        this.vm.strTitle = TryFindResource("LAB_ENDLIVEEDITING_TITLE") as string;
                        this.vm.strSecondTitle = TryFindResource("LAB_ENDLIVEEDITING_CONTENT") as string;
                        this.vm.strMessage = TryFindResource("LAB_FILES_CLEAR") as string;
                        this.vm.bShowComboBox = false;
                        this.vm.strLeftBtn = TryFindResource("LAB_OK") as string;
                        this.vm.strRightBtn = TryFindResource("LAB_CLOSE") as string;
                    }
                    break;
            }
        }

        /// <summary>
        /// Resets bIsOk, then blocks in ShowDialog until the window closes. The button handlers set
        /// bIsOk just before Close, so any other way of closing returns false.
        /// </summary>
        public bool ShowDialogEx()
        {
            // default return value
            bIsOk = false;

            ShowDialog();

            return bIsOk;
        }

        #region Event Handler

        /// <summary>
        /// Sets MAINWND_DOMODAL to true while the dialog is loaded; OnWindowUnloadedEvent sets it
        /// back to false.
        /// </summary>
        private void OnWindowLoadedEvent(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, true);

            if (bAllowScale == true && CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
                CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
        }

        private void OnWindowUnloadedEvent(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, false);
            SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }

        /// <summary>
        /// DragMove blocks until the mouse button is released, so the rescale that follows runs
        /// after the window has been moved.
        /// </summary>
        private void OnMouseLeftButtonDownEvent(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                DragMove();

                if (bAllowScale == true && CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
                    CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
            }
        }

        /// <summary>
        /// The close button and the right button both report false; only btnLeft_Click reports
        /// true.
        /// </summary>
        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            bIsOk = false;
            Close();
        }

        private void btnLeft_Click(object sender, RoutedEventArgs e)
        {
            bIsOk = true;
            Close();
        }

        private void btnRight_Click(object sender, RoutedEventArgs e)
        {
            bIsOk = false;
            Close();
        }
        #endregion Event Handler
    }
}
