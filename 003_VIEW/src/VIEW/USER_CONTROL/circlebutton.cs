/*
 * Drives a circular selector of three radios (Capture, MGMT, Settings) that rotates to bring the
 * chosen mode forward. A check goes through OnRadioChecked, which asks CheckStatus for
 * confirmation based on device state, then picks a rotation from the radio's Tag and plays a
 * storyboard. On completion it raises OnCircleChangedEvent with a relative Uri from the radio's
 * CommandParameter and the mode from CheckedMode. The radios' Tags hold ring positions 0 to 2 that
 * rotate together on each turn, and hit-area images find radios by those Tags.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections.Generic;
using System.Threading;

namespace VIEW.USER_CONTROL
{
    public partial class CircleButton : UserControl
    {
        /// <summary>
        /// nMode carries a FeatureMode value as an int, or -1 when a caller omits it.
        /// </summary>
        public delegate void    CircleChangedEventHandler(Object sender, Uri e, int nMode = -1);
        private CircleChangedEventHandler m_CircleChangedHandler = null;
        public event CircleChangedEventHandler OnCircleChangedEvent
        {
            // Adds a subscriber without a lock. It combines the new handler with a snapshot and
            // swaps the result in only if the field still holds that snapshot. If another thread
            // changed the field meanwhile, CompareExchange returns the newer value and the loop
            // retries with it.
            add 
            { 
                CircleChangedEventHandler _CircleChanged;
                CircleChangedEventHandler _OldValue;
                _CircleChanged = m_CircleChangedHandler;
                do 
                { 
                _OldValue = _CircleChanged; 
                CircleChangedEventHandler _NewValue = (CircleChangedEventHandler)Delegate.Combine(_OldValue, value); 
                _CircleChanged = Interlocked.CompareExchange<CircleChangedEventHandler>(ref m_CircleChangedHandler, _NewValue, _OldValue); 
                } while (_CircleChanged != _OldValue);
            }
            // Removal uses the same retry loop with Delegate.Remove, so removing a handler that
            // was never added leaves the list unchanged.
            remove 
            { 
                CircleChangedEventHandler _CircleChanged; 
                CircleChangedEventHandler _OldValue; 
                _CircleChanged = m_CircleChangedHandler; 
                do 
                { 
                   _OldValue = _CircleChanged; 
                   CircleChangedEventHandler _NewValue = (CircleChangedEventHandler)Delegate.Remove(_OldValue, value); 
                   _CircleChanged = Interlocked.CompareExchange<CircleChangedEventHandler>(ref m_CircleChangedHandler, _NewValue, _OldValue); 
                } while (_CircleChanged != _OldValue); 
            }
        }

        /// <summary>
        /// Uri text of the last accepted radio, kept so AnimationCompleted can post it when the
        /// rotation ends.
        /// </summary>
        private string m_strUri = null;
        /// <summary>
        /// Last accepted radio; a repeat check of it is ignored, and it is restored when a switch
        /// is refused.
        /// </summary>
        private System.Windows.Controls.RadioButton m_rbCurrent = null;
        private Storyboard m_sbAnimation = null;

        public CircleButton()
        {
            // Required to initialize variables
            InitializeComponent();
        }

        /// <summary>
        /// The flag is static, so every CircleButton shares it. It is false while a rotation runs
        /// and set back to true by the first completion call.
        /// </summary>
        private static bool g_bAnimationCompleted = true;
        #region EventHandler

        private void OnRadioChecked(object sender, RoutedEventArgs e)
        {
            RadioButton objCurrentRadio = sender as RadioButton;
            // 重複點選,則忽略本次選取
            if(objCurrentRadio != null && objCurrentRadio.Equals(m_rbCurrent))
            {
                return;
            }

            if (!this.CheckStatus(objCurrentRadio.Uid))
            {
                if (null != m_rbCurrent)
                {
                    // Re-checking the previously accepted radio puts the selection back where it
                    // was before the refused switch.
                    m_rbCurrent.IsChecked = true;
                }

                return;
            }

            if (objCurrentRadio != null)
            {
                if (objCurrentRadio.IsChecked == true)
                {
                    // The circle is disabled during the switch; AnimationCompleted re-enables it
                    // only for Media or Settings.
                    RECentral.CRecMain.Singleton.SetIsEnabledCircle(false);
                    m_rbCurrent = objCurrentRadio;
                    this.Tag = objCurrentRadio.Uid;

                    m_strUri = objCurrentRadio.CommandParameter.ToString();

                    Storyboard animation = null;
                    // The call also rotates all three Tags, so it runs once per accepted switch.
                    bool? bObverse = IsRotateObverse(objCurrentRadio.Tag);
                    if(bObverse == true)
                    {
                        animation = this.FindResource("ObverseAnimationCircle") as Storyboard;
                    }
                    else if(bObverse == false)
                    {
                        animation = this.FindResource("ReverseAnimationCircle") as Storyboard;
                    }

                    if (animation != null)
                    {
                        // A Completed handler is attached on every switch, so one completion can
                        // invoke it more than once. The static flag lets only the first invocation
                        // post the event.
                        animation.Completed += AnimationCompleted;
                        g_bAnimationCompleted = false;
                        animation.Begin();
                    }
                    else
                    {
                        // A radio whose Tag is 0 is already in front, so nothing animates and the
                        // change is posted at once.
                        PostCircleChangedEvent(m_strUri);
                    }
                }
            }
        }

        /// <summary>
        /// The radio whose Uid equals the capture page title is always allowed. Otherwise, while
        /// the media list is refreshing or warning, or during any listed recording or timed state,
        /// a two-button warning asks for confirmation. Other states switch without asking.
        /// </summary>
        private bool CheckStatus(string _strRadioButtonUid)
        {
            //在Capture 頁面則return true
            if(string.Compare(_strRadioButtonUid, Application.Current.TryFindResource("LAB_TITLE_CAPTURE_PAGE").ToString()) == 0)
            {
                return true;
            }
            Controllayer.DeviceState deviceState = RECentral.CRecMain.Singleton.DeviceManager.GetMainDeviceState();

            bool bShowMessage = false;   //是否將顯示訊息窗
            bool bSwitchPage = true;    //是否可切換
            string strMessageBody = string.Empty;
            switch (deviceState)
            {
                case Controllayer.DeviceState.MediaListRefreshing:
                case Controllayer.DeviceState.MediaListWarning:
                    bShowMessage = true;
                    strMessageBody = Application.Current.FindResource("LAB_CONFIRM_CHANGE_MODE_CONTENT").ToString();
                    break;
                case Controllayer.DeviceState.Recording:
                case Controllayer.DeviceState.OntimerTakePic:
                case Controllayer.DeviceState.PIPMode_Recording:
                case Controllayer.DeviceState.FullSizeMode_Recording:
                case Controllayer.DeviceState.OntimerRecording:
                case Controllayer.DeviceState.SCHEDRecording:
                case Controllayer.DeviceState.ShortcutRecording:
                    bShowMessage = true;
                    strMessageBody = Application.Current.FindResource("LAB_CLEAR_ALL_CLIPS").ToString();
                    break;
                default:
                    break;
            }

            if (bShowMessage)
            {
                VIEW.WINDOW.MessageWindow messager = new VIEW.WINDOW.MessageWindow(VIEW.WINDOW.MessageWindow.MessageType.WARNING);
                string strMsgTitle = Application.Current.FindResource("LAB_CONFIRM_CHANGE").ToString();
                messager.SetTitle(strMsgTitle);
                messager.SetMessageContent(strMessageBody, "");
                string strOkText = Application.Current.FindResource("LAB_OK").ToString();
                string strCancelText = Application.Current.FindResource("LAB_CANCEL").ToString();
                messager.SetBtn(VIEW.WINDOW.MessageWindow.ButtonNum.TWO, strCancelText, strOkText);
                messager.Owner = Application.Current.MainWindow;
                VIEW.WINDOW.MessageWindow.Button emRet = messager.ShowDialogEx();
                // The LEFT result, or NONE from closing the dialog without a button, cancels the
                // switch.
                if (VIEW.WINDOW.MessageWindow.Button.LEFT == emRet
                    || VIEW.WINDOW.MessageWindow.Button.NONE == emRet)
                {
                    bSwitchPage = false;
                }
            }
            return bSwitchPage;
        }

        private void AnimationCompleted(object sender, EventArgs e)
        {
            if(g_bAnimationCompleted == false)
            {
                g_bAnimationCompleted = true;

                PostCircleChangedEvent(m_strUri);

                // In Capture mode the circle stays disabled after the switch.
                if (CheckedMode == (int)RECentral.FeatureMode.Media ||
                    CheckedMode == (int)RECentral.FeatureMode.Settings)
                {
                    RECentral.CRecMain.Singleton.SetIsEnabledCircle(true);
                }
            }
        }
        /// <summary>
        /// Builds a relative Uri from the stored text and passes the current CheckedMode; nothing
        /// is raised when there are no subscribers.
        /// </summary>
        private void PostCircleChangedEvent(string strUri)
        {
            if (m_CircleChangedHandler != null)
            {
                m_CircleChangedHandler(this, new Uri(strUri, UriKind.Relative),CheckedMode);
            }
        }

        #endregion
        /// <summary>
        /// 轉盤翻轉方向
        /// </summary>
        /// <param name="objTag"></param>
        /// <returns>true:Obverse, false: Reverse, null: Not rotate</returns>
        private bool? IsRotateObverse(Object objTag)
        {
            // Example with Tags Capture 0, MGMT 1, Settings 2. Choosing Settings (Tag 2) rotates
            // forward, and the Tags become 1, 2, 0. Choosing MGMT (Tag 1) rotates backward, and
            // they become 2, 0, 1. Either way the chosen radio ends at 0.
            bool? bObverse = null;

            int nRadioTag = Convert.ToInt32(objTag);
            if (2 == nRadioTag)
            {
                bObverse = true;
                this.radioCapture.Tag = RotateTag(this.radioCapture.Tag, true);
                this.radioSettings.Tag = RotateTag(this.radioSettings.Tag, true);
                this.radioMGMT.Tag = RotateTag(this.radioMGMT.Tag, true);
            }
            else if(1 == nRadioTag)
            {
                bObverse = false;
                this.radioCapture.Tag = RotateTag(this.radioCapture.Tag, false);
                this.radioSettings.Tag = RotateTag(this.radioSettings.Tag, false);
                this.radioMGMT.Tag = RotateTag(this.radioMGMT.Tag, false);
            }
            return bObverse;
        }

        private int RotateTag(Object objTag, bool bObverse)
        {
            // Steps one place around the ring 0, 1, 2: forward wraps 2 to 0, and backward wraps 0
            // to 2.
            int nRadioTag = Convert.ToInt32(objTag);
            if (bObverse)
            {
                nRadioTag += 1;
                if (nRadioTag > 2)
                {
                    nRadioTag = 0;
                }
            }
            else
            {
                nRadioTag -= 1;
                if (nRadioTag < 0)
                {
                    nRadioTag = 2;
                }
            }
            return nRadioTag;
        }
        /// <summary>
        /// Index 0 checks Capture, 1 MGMT and 2 Settings; any other index does nothing.
        /// </summary>
        public void PostCheckRadio(int nIndex)
        {
            RECentral.CRecMain.Singleton.InvokeIfNecessary(
                false,
                () =>
                {
                    switch (nIndex)
                    {
                        case 0:
                            radioCapture.IsChecked = true;
                            break;
                        case 1:
                            radioMGMT.IsChecked = true;
                            break;
                        case 2:
                            radioSettings.IsChecked = true;
                            break;
                        default:
                            break;
                    }
                });
        }

        // 0:Capture, 1:MGMT, 2:Setting
        public int CheckedMode
        {
            // Returns the mode of the first checked radio, in the order Capture, MGMT, Settings.
            // If none is checked, reading the property checks Capture as a side effect.
            get
            {
                int nMode = -1;
                if (this.radioCapture.IsChecked == true)
                {
                    nMode = (int)RECentral.FeatureMode.Capture;
                }
                else if (this.radioMGMT.IsChecked == true)
                {
                    nMode = (int)RECentral.FeatureMode.Media;
                }
                else if (this.radioSettings.IsChecked == true)
                {
                    nMode = (int)RECentral.FeatureMode.Settings;
                }
                else //if else → 切回預設
                {
                    this.radioCapture.IsChecked = true;
                    nMode = (int)RECentral.FeatureMode.Capture;
                }
                return nMode;
            }
        }

        /// <summary>
        /// Enabling looks the storyboard up once and caches it, then starts it and shows the
        /// tooltip. Disabling stops the cached storyboard and collapses the tooltip.
        /// </summary>
        public void ShowHotNews(bool bEnable = true)
        {
            if (bEnable)
            {
                if(null == m_sbAnimation)
                {
                    m_sbAnimation = FindResource("HotNewsStoryboard") as Storyboard; ;
                }
                if (null != m_sbAnimation)
                {
                    m_sbAnimation.Completed += HotNewsAnimationCompleted;
                    m_sbAnimation.Begin();
                }
                if(null != imgTooltip)
                {
                    imgTooltip.Visibility = Visibility.Visible;
                }
            }
            else
            {
                if (null != m_sbAnimation)
                {
                    m_sbAnimation.Stop();
                }
                if (null != imgTooltip)
                {
                    imgTooltip.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// When the tooltip is visible, a click hides it and starts CheckUpdate(false), unless
        /// IsWindowsNot10AndOSisJP returns true. Otherwise the click opens the official website,
        /// and any exception from that is only logged.
        /// </summary>
        private void OnHotNewsMouseLBDownEvent(object sender, MouseButtonEventArgs e)
        {
            // if bubble visibel → open update now window
            if (imgTooltip.IsVisible)
            {
                ShowHotNews(false);
                if (!RECentral.CRecMain.Singleton.UpdateChecker2.IsWindowsNot10AndOSisJP())
                {
                    RECentral.CRecMain.Singleton.CheckUpdate(false);
                    return;
                }
            }
            else//else → open offical website
            {
                try
                {
                    System.Diagnostics.Process.Start(RECentral.CRecMain.Singleton.GetOfficialWebsite());
                }
                catch (Exception ex)
                {
                    InfoTracker.CAVerDebug.Log(ex.Message);
                }
            }
        }

        private void HotNewsAnimationCompleted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Tags rotate, so the same hit image maps to a different radio after each turn; the method
        /// returns null if no Tag matches.
        /// </summary>
        private RadioButton GetMappingRadio(int nTag)
        {
            RadioButton objRadioButton = null;
            if (nTag == Convert.ToInt32(this.radioCapture.Tag))
            {
                objRadioButton = this.radioCapture;
            }
            else if (nTag == Convert.ToInt32(this.radioMGMT.Tag))
            {
                objRadioButton = this.radioMGMT;
            }
            else if (nTag == Convert.ToInt32(this.radioSettings.Tag))
            {
                objRadioButton = this.radioSettings;
            }
            return objRadioButton;
        }
        private void OnHitAreaMouseLBDownEvent(object sender, MouseButtonEventArgs e)
        {
            Image imgHit = sender as Image;
            if(null != imgHit)
            {
                RadioButton objRadioButton = GetMappingRadio(Convert.ToInt32(imgHit.Tag));
                if (null != objRadioButton)
                {
                    objRadioButton.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Hovering a hit area gives focus to the radio now at that position.
        /// </summary>
        private void OnHitMouseEnterEvent(object sender, MouseEventArgs e)
        {
            Image imgHit = sender as Image;
            if (null != imgHit)
            {
                RadioButton objRadioButton = GetMappingRadio(Convert.ToInt32(imgHit.Tag));
                if (null != objRadioButton)
                {
                    objRadioButton.Focus();
                }
            }
        }

        /// <summary>
        /// Clears the focused element in the image's focus scope, then keyboard focus, undoing the
        /// focus set on enter.
        /// </summary>
        private void OnHitMouseLeaveEvent(object sender, MouseEventArgs e)
        {
            Image imgHit = sender as Image;
            if (null != imgHit)
            {
                DependencyObject oGroup = FocusManager.GetFocusScope(imgHit);
                FocusManager.SetFocusedElement(oGroup, null);
                Keyboard.ClearFocus();

            }
        }
    }
}
