using System.Collections.Generic;
using System.Windows.Input;

namespace RECentral
{
    /// <summary>
    /// The hot keys of the settings page: writes a key combination as text and keeps the combination set for each action.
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

        private static CHotKeyManager m_objInstance = new CHotKeyManager();
        private readonly Dictionary<HotKeyAction, string> m_dictHotKey = new Dictionary<HotKeyAction, string>();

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
                listPart.Add("Ctrl");
            if ((eModifier & ModifierKeys.Alt) != 0)
                listPart.Add("Alt");
            if ((eModifier & ModifierKeys.Shift) != 0)
                listPart.Add("Shift");
            listPart.Add(eKey.ToString());
            return string.Join(" + ", listPart);
        }

        public void SetHotKeyAction(HotKeyAction eAction, string strHotKey)
        {
            lock (m_dictHotKey)
            {
                m_dictHotKey[eAction] = strHotKey;
            }
        }
    }
}
