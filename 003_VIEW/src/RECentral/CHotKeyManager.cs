using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace RECentral
{
    /// <summary>
    /// The hot keys of the settings page: writes a key combination as text and keeps the combination set for each action,
    /// registered with Windows on the main window; a press raises OnHotKeyPressed.
    /// </summary>
    public class CHotKeyManager
    {
        public enum HotKeyAction
        {
            RECVIDEO,
            RECVOICE,
            SCREENSHOT,
            REALTIMEEDIT,
            MICSPEAK,
            FULLSCREEN,
            INSTAN_HL
        }

        private const int WM_HOTKEY = 0x0312;

        private static CHotKeyManager m_objInstance = new CHotKeyManager();
        private readonly Dictionary<HotKeyAction, string> m_dictHotKey = new Dictionary<HotKeyAction, string>();
        private HwndSource m_hwndSource = null;

        [DllImport("user32.dll")]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        [DllImport("user32.dll")]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        public event EventHandler<ActionEventArgs> OnHotKeyPressed;

        public static CHotKeyManager Singleton
        {
            get { return m_objInstance; }
        }

        /// <summary>
        /// "Ctrl + Alt + Shift + Key" for the modifiers held and the key pressed.
        /// </summary>
        public string CombineHotKey(ModifierKeys eModifier, Key eKey)
        {
            List<string> listPart = new List<string>();
            if ((eModifier & ModifierKeys.Control) != 0)
            {
                listPart.Add("Ctrl");
            }
            if ((eModifier & ModifierKeys.Alt) != 0)
            {
                listPart.Add("Alt");
            }
            if ((eModifier & ModifierKeys.Shift) != 0)
            {
                listPart.Add("Shift");
            }
            listPart.Add(eKey.ToString());
            return string.Join(" + ", listPart);
        }

        public void SetHotKeyAction(HotKeyAction eAction, string strHotKey)
        {
            lock (m_dictHotKey)
            {
                m_dictHotKey[eAction] = strHotKey;
            }
            RegisterActionHotKey(eAction, strHotKey);
        }

        private void RegisterActionHotKey(HotKeyAction eAction, string strHotKey)
        {
            Window mainWindow = Application.Current == null ? null : Application.Current.MainWindow;
            if (mainWindow == null)
            {
                return;
            }
            if (m_hwndSource == null)
            {
                m_hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(mainWindow).EnsureHandle());
                m_hwndSource.AddHook(WndProc);
            }
            UnregisterHotKey(m_hwndSource.Handle, (int)eAction);

            ModifierKeys eModifier = ModifierKeys.None;
            Key eKey = Key.None;
            foreach (string strPart in (strHotKey ?? "").Split('+'))
            {
                ModifierKeys ePartModifier;
                if (Enum.TryParse(strPart.Trim() == "Ctrl" ? "Control" : strPart.Trim(), out ePartModifier))
                {
                    eModifier |= ePartModifier;
                }
                else
                {
                    Enum.TryParse(strPart.Trim(), out eKey);
                }
            }
            if (eKey != Key.None)
            {
                // ModifierKeys' Alt, Control and Shift are Windows' MOD_ALT, MOD_CONTROL and MOD_SHIFT
                RegisterHotKey(m_hwndSource.Handle, (int)eAction, (uint)eModifier, (uint)KeyInterop.VirtualKeyFromKey(eKey));
            }
        }

        private IntPtr WndProc(IntPtr hWnd, int nMsg, IntPtr wParam, IntPtr lParam, ref bool bHandled)
        {
            if (nMsg == WM_HOTKEY)
            {
                OnHotKeyPressed.Raise(this, new ActionEventArgs((HotKeyAction)wParam.ToInt32()));
                bHandled = true;
            }
            return IntPtr.Zero;
        }
    }
}
