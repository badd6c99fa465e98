/*
 * Shows a message window that closes itself once a global permission flag turns true. The
 * constructor binds the inherited view model, wires ClickCommand to OnButtonCommand, and starts a
 * timer that polls the flag every second from the start. When the poll sees a pass, it records
 * CENTER and closes through the singleton's InvokeIfNecessary. Closing disposes the timer. The
 * center button closes only after the permission has passed, while the left and right buttons
 * close at once.
 */
using RECentral;
using System.ComponentModel;
using System.Windows.Input;
using System.Threading;

namespace VIEW.WINDOW
{
    public class PermissionMessageWindow : MessageWindow
    {
        #region public functions (3)
        public PermissionMessageWindow(MessageType emMessage) : base(emMessage)
        {
            DataContext = m_MsgWinVM;
            imgMessage.DataContext = this;

            m_MsgWinVM.ClickCommand = new RoutedCommand();
            CommandBinding CmdBinding = new CommandBinding(m_MsgWinVM.ClickCommand, OnButtonCommand);
            this.CommandBindings.Add(CmdBinding);
            this.Closing += new System.ComponentModel.CancelEventHandler(MessageWindowEx_Closing);
            //IsPermissionPass
            m_PermissionTimer = new System.Threading.Timer(PermissionTimer, null, 0, 1000);
        }
        #endregion

        #region private functions (3)
        /// <summary>
        /// System.Threading.Timer runs this callback on a thread-pool thread, which is why Close is
        /// routed through InvokeIfNecessary instead of being called directly.
        /// </summary>
        void PermissionTimer(object sender)
        {
            if (CRecMain.Singleton.IsPermissionPass)
            {
                m_btnClick = Button.CENTER;
                CRecMain.Singleton.InvokeIfNecessary(false, () => { Close(); });
            }
        }

        void MessageWindowEx_Closing(object sender, CancelEventArgs e)
        {            
            // The field is set to null after disposal, so a later Closing finds no timer and does
            // nothing.
            if (m_PermissionTimer != null)
            {
                m_PermissionTimer.Dispose();
                m_PermissionTimer = null;
            }
        }

        public void OnButtonCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter's string is the caption property name, such as "strLeftBtn", and it
            // selects which button was pressed.
            if (e == null || e.Parameter == null) return;

            switch (e.Parameter.ToString())
            {
                case "strRightBtn":
                    m_btnClick = Button.RIGHT;
                    Close();
                    break;
                case "strCenterBtn":
                    m_btnClick = Button.CENTER;

                    // If the permission has not passed yet, CENTER is recorded but the window
                    // stays open; the timer closes it later once the flag turns true.
                    if (CRecMain.Singleton.IsPermissionPass)
                    {
                        Close();
                    }
                    
                    break;
                case "strLeftBtn":
                    m_btnClick = Button.LEFT;
                    Close();
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region private parameters
        private Timer m_PermissionTimer;
       
        #endregion

    }
}
