/*
 * Event argument types. UiModeChangedEventArgs carries the new UI_MODE and a transitions flag that
 * defaults to true. ActionEventArgs carries one CHotKeyManager.HotKeyAction, fixed when
 * constructed.
 */
using System;
using System.Windows.Media.Animation;

namespace RECentral
{
    /// <summary>
    /// UI Mode of UC
    /// </summary>
    internal class UiModeChangedEventArgs : EventArgs
    {
        public UiModeChangedEventArgs() { }
        internal UI_MODE Mode { get; set; }

        private bool m_bUseTransitions = true;
        internal bool bUseTransitions
        {
            get { return m_bUseTransitions; }
            set { m_bUseTransitions = value; }
        }
    }

    public class ActionEventArgs : EventArgs
    {
        public CHotKeyManager.HotKeyAction _eAction { get; private set; }
        public ActionEventArgs(CHotKeyManager.HotKeyAction eAct)
        {
            _eAction = eAct;
        }
    }
}
