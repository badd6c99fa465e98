using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Controllayer;
using VIEW.MDI;
using VIEW.USER_CONTROL;
using VIEWMODELS.VIEWMODEL;

namespace RECentral
{
    /// <summary>
    /// The members of CRecMain that the capture page, its video window and the sources' windows call and no piece declared.
    /// </summary>
    internal sealed partial class CRecMain
    {
        /// <summary>
        /// The device's source in the scene shown mirrored or turned (eStatus): the capture layer takes it with the
        /// source's PIP information.
        /// </summary>
        public void SetMirrorStatus(string strDisplayName, AVER_VIDEO_MIRROR_STATUS eStatus)
        {
            MdiChild child = ManagerPIP.GetMdiChild(strDisplayName);
            if (child == null || child.ViewModel == null)
            {
                return;
            }
            child.ViewModel.MirrorClipInfo.eStatus = eStatus;
            child.ViewModel.SetDeviceMdichildInfo(true);
        }

        /// <summary>
        /// The AVer devices muted (MUTE: the capture group does not record, or the desktop's audio is taken) or heard
        /// again (the other modes of the function panel).
        /// </summary>
        public void SetPIPAVerDeviceMute(FUNC_PANEL_MODE eMode)
        {
            foreach (DeviceInfoViewModel vmDevInfo in DeviceManager.GetListDevInfoViewModel())
            {
                if (vmDevInfo != null && vmDevInfo.IsAVerDevice)
                {
                    SetPIPAVerDeviceMute(vmDevInfo.DeviceDisplayName, FUNC_PANEL_MODE.MUTE == eMode);
                }
            }
        }

        /// <summary>
        /// The video window was drawn at rect (on screen): the sources' windows over it follow its place and size.
        /// </summary>
        public void RefreshSourceWindow(InfoTracker.RECT rect)
        {
            if (rect.Right <= rect.Left || rect.Bottom <= rect.Top)
            {
                return;
            }
            InvokeIfNecessary(false, () => RefreshMDISizeLocation(false));
        }

        /// <summary>
        /// The hot key of the active scene: the next key (with its modifiers) pressed in a small window; Esc leaves it.
        /// </summary>
        public void EditSceneTempleteHotkey()
        {
            ScenesTemplateREC4 STItem = ManagerPIP.GetActiveSceneTemplate();
            if (STItem == null)
            {
                return;
            }
            MODEL.CSceneTemplateModel model = STItem.m_vmSceneTemplate;
            TextBox txtHotkey = new TextBox() { Text = model.Hotkey ?? string.Empty, IsReadOnly = true, Margin = new Thickness(10) };
            Window wndHotkey = new Window()
            {
                Title = STItem.STName,
                Content = txtHotkey,
                Width = 320,
                SizeToContent = SizeToContent.Height,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow
            };
            txtHotkey.PreviewKeyDown += (sender, e) =>
            {
                e.Handled = true;
                Key eKey = e.Key == Key.System ? e.SystemKey : e.Key;
                if (Key.Escape == eKey)
                {
                    wndHotkey.Close();
                    return;
                }
                if (eKey == Key.LeftCtrl || eKey == Key.RightCtrl || eKey == Key.LeftAlt || eKey == Key.RightAlt || eKey == Key.LeftShift || eKey == Key.RightShift)
                {
                    return;
                }
                model.HotkeyModifier = Keyboard.Modifiers.ToString();
                model.HotkeyValue = eKey.ToString();
                model.Hotkey = CHotKeyManager.Singleton.CombineHotKey(Keyboard.Modifiers, eKey);
                wndHotkey.Close();
            };
            wndHotkey.Loaded += (sender, e) => txtHotkey.Focus();
            wndHotkey.ShowDialog();
        }
    }
}
