/*
 * A dialog that asks for a name and copies the view model's profile under it in the device's
 * record category. The constructor wires routed commands, sets the DataContext and fills in the
 * first unused "New Profile" name. Each text change re-checks the name against the device's
 * profile list, which enables or disables the New button and shows or hides the warning. Closing
 * unsubscribes the display-settings handler, and unloading clears the command bindings and the
 * DataContext.
 */
using HCControlLibrary;
using InfoTracker;
using RECentral;
using RECentral.REGISTRY;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using static RECentral.REGISTRY.CRegistryProfile;
using System.Xml.Serialization;
using System.Xml.XPath;
using VIEWMODELS.VIEWMODEL;
using System.Windows.Interop;
using Controllayer;

namespace VIEW.WINDOW
{
    /// <summary>
    /// Interaction logic for VideoSettingProfile.xaml
    /// </summary>
    public partial class VideoSettingProfile : System.Windows.Window
    {
        /// <summary>
        /// Set only when the constructor receives a non-null model; with null, no bindings or
        /// default name are set up.
        /// </summary>
        ProfileInfoViewModel m_vmProfileInfo = null;
        public ProfileInfoViewModel ViewModel
        {
            get
            {
                return m_vmProfileInfo;
            }
        }
        public VideoSettingProfile(ProfileInfoViewModel _vmProfileInfo)
        {
            InitializeComponent();

            if (_vmProfileInfo != null)
            {
                m_vmProfileInfo = _vmProfileInfo;
                InitBinding(true);
                this.DataContext = ViewModel;
                DefaultProfileName();
            }

            // Rescales the layout on display changes only while the main window's zoom is at most
            // 1. The handler is removed when the window closes, because the static SystemEvents
            // event would otherwise keep a reference to this window.
            EventHandler displaySettingsChanged = (obj, args) =>
            {
                if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
                {
                    CRecMain.Singleton.ScaleAccordingScreen(this, Layout);
                }
            };
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += displaySettingsChanged;
            this.Closed += (o, s) => Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= displaySettingsChanged;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            tbxProName.Focus();
            tbxProName.SelectAll();
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, Layout);
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            InitBinding(false);
            this.DataContext = null;
        }

        /// <summary>
        /// true creates and binds the button and text-changed commands on the view model; false
        /// removes every command binding of this window.
        /// </summary>
        private void InitBinding(bool _bInit)
        {
            if (_bInit)
            {
                // for copy new profile
                ViewModel.ButtonClickCommand = new RoutedCommand();
                CommandBinding cmBtnClick = new CommandBinding(ViewModel.ButtonClickCommand, OnButtonClickCommand);
                this.CommandBindings.Add(cmBtnClick);

                ViewModel.TextBoxTextChangedCommand = new RoutedCommand();
                CommandBinding cmTextChanged = new CommandBinding(ViewModel.TextBoxTextChangedCommand, OnTextBoxTextChangedCommand);
                this.CommandBindings.Add(cmTextChanged);
            }
            else
            {
                this.CommandBindings.Clear();
            }
        }


        private void OnButtonClickCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Equals(null) && e.Parameter.Equals(null))
            {
                return;
            }

            // Parameter 1 copies the profile under the typed name and closes; 2 closes without
            // copying; anything else is ignored.
            long lCommand = Convert.ToInt64(e.Parameter);

            switch (lCommand)
            {
                //new
                case 1:
                    ViewModel.CopyNewProfile(tbxProName.Text);
                    this.Close();
                    break;
                //closed
                case 2: 
                    this.Close();
                    break;
                default:
                    break;
            }
        }

        private void OnTextBoxTextChangedCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Equals(null) && e.Parameter.Equals(null))
            {
                return;
            }

            // Only changes from the box identified as "txbProName" trigger validation.
            string strTextboxName = (string)e.Parameter;

            if (string.Compare(strTextboxName, "txbProName") == 0)
            {
                IsVaildName();
            }
        }

        /// <summary>
        /// A name is valid when it has a non-space character and matches no existing record profile
        /// of the device exactly, with case counted. Empty or all-space text disables New and hides
        /// the warning; a duplicate disables New and shows the warning. For example, with "Main"
        /// existing, "main" passes and "Main" fails.
        /// </summary>
        bool IsVaildName()
        {
            bool bRet = false;
            bool IsVaildName = false;
            bool IsEmpty = true;
            for (int i = 0; i < tbxProName.Text.Count(); i++)
            {
                if (' ' != tbxProName.Text[i])
                {
                    IsVaildName = true;
                    IsEmpty = false;
                    break;
                }
            }

            if (IsVaildName)
            {
                //repeat profileName check
                List<string> profileNameList = CRegistryManager.Singleton.RegProfileInfo.GetProfileNameList(ViewModel.DeviceDisplayName, CATEGORY.RECORD);
                for (int i = 0; i < profileNameList.Count; i++)
                {
                    if (string.Compare(profileNameList[i], tbxProName.Text) == 0)
                    {
                        IsVaildName = false;
                        break;
                    }
                }
            }

            if (IsVaildName)
            {
                Btn_New.IsEnabled = true;
                tbkWarn.Visibility = Visibility.Collapsed;
                bRet = true;
            }
            else
            {
                bRet = false;
                Btn_New.IsEnabled = false;
                if (IsEmpty)
                {
                    tbkWarn.Visibility = Visibility.Collapsed;
                }
                else
                {
                    tbkWarn.Visibility = Visibility.Visible;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Tries "New Profile", then "New Profile 1", "New Profile 2" and so on, stopping at the
        /// first name not in the device's list. With the first two taken, the box gets "New Profile
        /// 2".
        /// </summary>
        private void DefaultProfileName()
        {
            List<string> profileNameList = CRegistryManager.Singleton.RegProfileInfo.GetProfileNameList(ViewModel.DeviceDisplayName, CATEGORY.RECORD);
            string strProfileName = string.Empty;
            bool bReName = false;
            int iCount = 0;

            while (true)
            {
                bReName = false;
                if (iCount == 0)
                {
                    strProfileName = string.Format("New Profile", ""); // in order to fix "New Profile 0"
                }
                else
                {
                    strProfileName = string.Format("New Profile {0}", iCount);
                }

                for (int i = 0; i < profileNameList.Count; i++)
                {
                    if (string.Compare(profileNameList[i], strProfileName) == 0)
                    {
                        bReName = true;
                        break;
                    }
                }

                if (bReName == false)
                {
                    break;
                }

                iCount++;
            }

            tbxProName.Text = strProfileName;
        }


    }
}
