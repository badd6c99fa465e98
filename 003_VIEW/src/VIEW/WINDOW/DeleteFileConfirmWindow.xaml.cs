/*
 * Modal delete confirmation that shows a file description and a thumbnail through its view model.
 * The caller sets both, then ShowDialogEx blocks until the window closes and returns which button
 * closed it. A per-instance routed command, exposed through the view model, carries the button
 * parameter to OnButtonCommand. The window rescales itself on load, after a drag and on display
 * changes, whenever the main window zoom is at most 1.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using RECentral;

using InfoTracker;

namespace VIEW.WINDOW
{
    /// <summary>
    /// Interaction logic for DeleteFileConfirmWindow.xaml
    /// </summary>
    public partial class DeleteFileConfirmWindow : Window
    {
        /// <summary>
        /// LEFT shares value 0 with DELETE. NONE is what ShowDialogEx returns when the window
        /// closes without the command, for example through Btn_Close_Click.
        /// </summary>
        public enum Button : int
        {
            NONE = -1,
            DELETE = 0,
            CANCEL = 1,
            LEFT = DELETE,
        }

        private DeleteFileConfirmWindowViewModel m_DelFileConfirmMsgWinVM = new DeleteFileConfirmWindowViewModel();
        private Button m_btnClick = Button.NONE;
        
        public DeleteFileConfirmWindow()
        {
            InitializeComponent();

            // register event handler, make internal command handle function!
            m_DelFileConfirmMsgWinVM.ClickCommand = new RoutedCommand();
            // The command is assigned before DataContext is set, so bindings find it already in
            // place.
            CommandBinding customCommandBinding = new CommandBinding(m_DelFileConfirmMsgWinVM.ClickCommand, OnButtonCommand);
            this.CommandBindings.Add(customCommandBinding);

            this.DataContext = m_DelFileConfirmMsgWinVM;

            // DisplaySettingsChanged is a static event that would keep this window referenced, so
            // the handler is removed when the window closes.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new System.EventHandler(SystemEvents_DisplaySettingsChanged);
            this.Closed += (s, args) => Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }
        
        private void SystemEvents_DisplaySettingsChanged(object sender, System.EventArgs e)
        {
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, outerPanel, true);
            }
        }
        
        // the Command event handle function!
        private void OnButtonCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // A missing event or parameter does nothing and leaves the window open. The parameter
            // "Delete" selects DELETE, and any other value selects CANCEL.
            if (null == e) return;
            if (null == e.Parameter) return;

            string oPara = e.Parameter.ToString();

            if (oPara == "Delete")
            {
                m_btnClick = Button.DELETE;
                Close();
            }
            else
            {
                m_btnClick = Button.CANCEL;
                Close();
            }
        }

        public void SetFileInfo(string _strFileInfo)
        {
            m_DelFileConfirmMsgWinVM.FileInfo = _strFileInfo;
        }

        public void SetThumbnail(BitmapImage _imgThumbnail)
        {
            m_DelFileConfirmMsgWinVM.Thumbnail = _imgThumbnail;
        }

        /// <summary>
        /// ShowDialog returns only after Close, so m_btnClick already holds the result.
        /// </summary>
        public Button ShowDialogEx()
        {
            this.ShowDialog();
            return m_btnClick;
        }

        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #region UIMappingFunction

        private void OnMouseLeftButtonDownEvent(object sender, MouseButtonEventArgs e)
        {

            if (sender != null)
            {
                // DragMove returns only when the mouse button is released, so the rescale runs at
                // the window's final position.
                this.DragMove();
                if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
                {
                    CRecMain.Singleton.ScaleAccordingScreen(this, outerPanel, true);
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, outerPanel, true);
            }
        }

        #endregion UIMappingFunction
    }
}
