/*
 * Shows a modal message dialog. Its text, button labels, link and check-box flag live in
 * MessageWindowViewModel, which raises change notifications for the window's bindings. A caller
 * builds MessageWindow with a MessageType that picks the icon, then calls SetTitle,
 * SetMessageContent, SetUrlInfo, SetBtn and SetCheckBox as needed, and finally ShowDialogEx. The
 * command buttons raise the shared ClickCommand. OnButtonCommand maps the command parameter to a
 * Button value, stores it and closes the window, and ShowDialogEx returns that value once
 * ShowDialog returns.
 */
using RECentral4_Installer.VIEWMODEL;
using RECentral4_Installer.TOOL;
using System;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;

namespace RECentral4_Installer.View.WINDOWS
{
    /// <summary>
    /// Bindable state for MessageWindow. Each setter except strRegistryKey stores the value and
    /// then calls OnPropertyChanged with the property's own name, so bound controls refresh.
    /// </summary>
    public class MessageWindowViewModel : VIEWMODEL.ViewModel
    {
        private bool m_bShowCheckBox = false;
        private bool m_bTextOnly = false;
        private string m_strTitle = "";
        private string m_strMessage = "";
        private string m_strLeftBtn = "";
        private string m_strCenterBtn = "";
        private string m_strRightBtn = "";
        /// <summary>
        /// Only ever written, through the set-only strRegistryKey, and never read in this class.
        /// </summary>
        private string m_strRegistryKey = string.Empty;
        private string m_strUrlTarget = string.Empty;
        private string m_strUrlText = string.Empty;
        /// <summary>
        /// Starts Collapsed, so the link takes no layout space until SetUrlInfo makes it visible.
        /// </summary>
        private System.Windows.Visibility m_vUrlVisibility = Visibility.Collapsed;


        public MessageWindowViewModel()
        {

        }

        /// <summary>
        /// Assigned a fresh RoutedCommand by the MessageWindow constructor. It stays null for a
        /// view model built any other way.
        /// </summary>
        public System.Windows.Input.RoutedCommand ClickCommand { get; set; }
        
        public string strTitle
        {
            get
            {
                return this.m_strTitle;
            }
            set
            {
                this.m_strTitle = value;
                this.OnPropertyChanged("strTitle");
            }
        }

        public string strMessage
        {
            get
            {
                return this.m_strMessage;
            }
            set
            {
                this.m_strMessage = value;
                this.OnPropertyChanged("strMessage");
            }
        }

        public string strLeftBtn
        {
            get
            {
                return this.m_strLeftBtn;
            }
            set
            {
                this.m_strLeftBtn = value;
                this.OnPropertyChanged("strLeftBtn");
            }
        }

        public string strCenterBtn
        {
            get
            {
                return this.m_strCenterBtn;
            }
            set
            {
                this.m_strCenterBtn = value;
                this.OnPropertyChanged("strCenterBtn");
            }
        }

        public string strRightBtn
        {
            get
            {
                return this.m_strRightBtn;
            }
            set
            {
                this.m_strRightBtn = value;
                this.OnPropertyChanged("strRightBtn");
            }
        }

        public bool bShowCheckBox
        {
            get
            {
                return this.m_bShowCheckBox;
            }
            set
            {
                this.m_bShowCheckBox = value;
                this.OnPropertyChanged("bShowCheckBox");
            }
        }

        /// <summary>
        /// Set-only and raises no change notification, so nothing can bind to or read this value.
        /// </summary>
        public string strRegistryKey
        {
            set
            {
                this.m_strRegistryKey = value;
            }
        }

        public string strUrlTarget
        {
            get
            {
                return m_strUrlTarget;
            }
            set
            {
                m_strUrlTarget = value;
                OnPropertyChanged("strUrlTarget");
            }
        }

        public string strUrlText
        {
            get
            {
                return m_strUrlText;
            }
            set
            {
                m_strUrlText = value;
                OnPropertyChanged("strUrlText");
            }
        }

        public System.Windows.Visibility vUrlVisibility
        {
            get
            {
                return m_vUrlVisibility;
            }
            set
            {
                m_vUrlVisibility = value;
                OnPropertyChanged("vUrlVisibility");
            }
        }

        /// <summary>
        /// SetBtn sets this to true only for ButtonNum.ZERO, where every button is hidden, and to
        /// false for the other counts.
        /// </summary>
        public bool bTextOnly
        {
            get
            {
                return m_bTextOnly;
            }
            set
            {
                m_bTextOnly = value;
                OnPropertyChanged("bTextOnly");
            }
        }
    }

    /// <summary>
    /// MessageWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MessageWindow : Window
    {
        /// <summary>
        /// NONE is -1 and is the starting value of m_btnClick. ShowDialogEx returns NONE when the
        /// window closes without a command button, for example through Btn_Close_Click.
        /// </summary>
        public enum Button{ NONE = -1, RIGHT, CENTER, LEFT}
        /// <summary>
        /// The number of command buttons SetBtn shows, from ZERO to THREE, filled from the right.
        /// </summary>
        public enum ButtonNum { ZERO, ONE, TWO, THREE}
        public enum MessageType { DONE, ERROR, QUESTION, INFO, WARNING }

        public MessageWindow(MessageType emMessage)
        {
            InitializeComponent();

            // m_MsgWinVM is created by its field initializer, which runs before this body, so it
            // is never null here.
            this.DataContext = m_MsgWinVM;
            // Gives imgMessage this window as its data context, so bindings on it resolve against
            // the MessageImg dependency property rather than the view model.
            imgMessage.DataContext = this;
            /* set message image*/
            switch (emMessage)
            {
                case MessageType.DONE:
                    MessageImg = imgDone;
                    break;

                case MessageType.ERROR:
                    MessageImg = imgError;
                    break;

                case MessageType.INFO:
                    MessageImg = imgInfo;
                    break;

                case MessageType.QUESTION:
                    MessageImg = imgQuestion;
                    break;

                case MessageType.WARNING:
                    MessageImg = imgWarning;
                    break;

                // Reached only by a cast value outside the enum. MessageImg then keeps its
                // default, null, and no icon appears.
                default:
                    break;
            }

            // The command is created per window and bound here to OnButtonCommand.
            // OnWindowUnloadedEvent later removes the binding by clearing CommandBindings.
            m_MsgWinVM.ClickCommand = new RoutedCommand();
            CommandBinding ClickButton = new CommandBinding(m_MsgWinVM.ClickCommand, OnButtonCommand);
            this.CommandBindings.Add(ClickButton);
        }

        #region public va/fn
        public void SetTitle(string strTitle)
        {
            m_MsgWinVM.strTitle = strTitle;
        }

        public void SetMessageContent(string strMessage)
        {
            m_MsgWinVM.strMessage = strMessage;
        }

        public void SetUrlInfo(string strTitle, string strUrl , bool bIsVisible = true)
        {
            // Visibility is set whether or not the text or URL is empty. Passing false hides the
            // link completely instead of leaving blank space.
            m_MsgWinVM.vUrlVisibility = bIsVisible ? Visibility.Visible : Visibility.Collapsed;
            m_MsgWinVM.strUrlText = strTitle;
            m_MsgWinVM.strUrlTarget = strUrl;          
        }

        /// <summary>
        /// Buttons fill from the right. ONE shows only btnRight, and TWO adds btnCenter. Unused
        /// buttons become Hidden, not Collapsed, so they keep their layout space. Labels for hidden
        /// buttons are not reset, and labels passed for them are ignored.
        /// </summary>
        public void SetBtn(ButtonNum emBtnNum, string strRightBtn = "", string strCenterBtn = "", string strLeftBtn = "")
        {
            switch (emBtnNum)
            {
                case ButtonNum.ZERO:
                    {
                        // ZERO also hides btnClose. OnKeyDown checks that button's visibility, so
                        // Escape then no longer closes the window.
                        m_MsgWinVM.bTextOnly = true;
                        btnClose.Visibility = Visibility.Hidden;
                        btnRight.Visibility = btnCenter.Visibility = btnLeft.Visibility = Visibility.Hidden;
                        break;
                    }
                   
                case ButtonNum.ONE:
                    {
                        // Unlike ZERO, the button-count cases leave btnClose's visibility as it
                        // already is.
                        m_MsgWinVM.bTextOnly = false;
                        btnRight.Visibility = Visibility.Visible;
                        m_MsgWinVM.strRightBtn = strRightBtn;
                        btnCenter.Visibility = btnLeft.Visibility = Visibility.Hidden;
                        break;
                    }

                case ButtonNum.TWO:
                    {
                        m_MsgWinVM.bTextOnly = false;
                        btnRight.Visibility = Visibility.Visible;
                        m_MsgWinVM.strRightBtn = strRightBtn;
                        btnCenter.Visibility = Visibility.Visible;
                        m_MsgWinVM.strCenterBtn = strCenterBtn;
                        btnLeft.Visibility = Visibility.Hidden;
                        break;
                    }

                case ButtonNum.THREE:
                    {
                        m_MsgWinVM.bTextOnly = false;
                        btnRight.Visibility = Visibility.Visible;
                        m_MsgWinVM.strRightBtn = strRightBtn;

                        btnCenter.Visibility = Visibility.Visible;
                        m_MsgWinVM.strCenterBtn = strCenterBtn;

                        btnLeft.Visibility = Visibility.Visible;
                        m_MsgWinVM.strLeftBtn = strLeftBtn;

                        break;
                    }
                // Reached only by a cast value outside the enum, which changes no button.
                default:
                    break;
            }
        }

        public void SetCheckBox(string strRegsitryKey)
        {
            // A null or empty key leaves the check box hidden and stores nothing.
            if (String.IsNullOrEmpty(strRegsitryKey))
                return;

            m_MsgWinVM.bShowCheckBox = true;
            m_MsgWinVM.strRegistryKey = strRegsitryKey;
        }

        #endregion

        #region private va
        /// <summary>
        /// A dependency property, so the icon chosen in the constructor reaches imgMessage through
        /// binding.
        /// </summary>
        public ImageSource MessageImg
        {
            get { return (ImageSource)this.GetValue(ImageProperty); }
            set { this.SetValue(ImageProperty, value); }
        }

        /// <summary>
        /// Registered under the name MessageImg with no metadata, so its default value is null.
        /// </summary>
        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register("MessageImg", typeof(ImageSource), typeof(MessageWindow));

        /// <summary>
        /// Written only by OnButtonCommand, and read by ShowDialogEx after the dialog closes.
        /// </summary>
        private Button m_btnClick = Button.NONE;
        private MessageWindowViewModel m_MsgWinVM = new MessageWindowViewModel();
        /// <summary>
        /// Every window instance loads all five icons through these pack URIs, even though the
        /// constructor uses only one.
        /// </summary>
        private ImageSource imgDone = new BitmapImage(new Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/component_icon_done.png"));
        private ImageSource imgError = new BitmapImage(new Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/component_icon_error.png"));
        private ImageSource imgQuestion = new BitmapImage(new Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/component_icon_question.png"));
        private ImageSource imgInfo = new BitmapImage(new Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/component_icon_info.png"));
        private ImageSource imgWarning = new BitmapImage(new Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/component_icon_warning2.png"));
        #endregion

        #region event handler
        private void OnButtonCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Any parameter other than the three button names, including null, leaves m_btnClick
            // unchanged and the window open.
            if (e == null || e.Parameter == null)
                return;

            // The parameter is compared as a string. For example, "strCenterBtn" sets CENTER and
            // closes the window, so ShowDialogEx returns CENTER.
            switch (e.Parameter.ToString())
            {
                case "strRightBtn":
                    m_btnClick = Button.RIGHT;
                    this.Close();
                    break;

                case "strCenterBtn":
                    m_btnClick = Button.CENTER;
                    this.Close();
                    break;

                case "strLeftBtn":
                    m_btnClick = Button.LEFT;
                    this.Close();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Blocks until the window closes, then returns the button recorded by OnButtonCommand, or
        /// NONE if none was pressed.
        /// </summary>
        public Button ShowDialogEx()
        {
            this.ShowDialog();
            return m_btnClick;
        }

        private void OnWindowLoadedEvent(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void OnWindowUnloadedEvent(object sender, System.Windows.RoutedEventArgs e)
        {
            // Removes the ClickCommand binding added in the constructor.
            this.CommandBindings.Clear();
        }

        private void OnMouseLeftButtonDownEvent(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                // DragMove has to be called while the left mouse button is down. This handler runs
                // on that event, and the window follows the mouse until the button is released.
                this.DragMove();
            }
        }

        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            // Closes without touching m_btnClick, so ShowDialogEx returns NONE unless a command
            // button was pressed first.
            this.Close();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Escape closes the window only while btnClose is visible, and it leaves the
                    // result at NONE.
                    if (btnClose.Visibility == Visibility.Visible)
                        this.Close();
                    break;

                default:
                    break;
            }
        }

        private void OpenWebsiteInBrowser(object sender, RequestNavigateEventArgs e)
        {
            Hyperlink link = sender as Hyperlink;
            // The absolute URI of the clicked hyperlink is handed to Process.Start to open
            // externally.
            string strNavigateUri = link.NavigateUri.AbsoluteUri;
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(strNavigateUri));
            // Marking the event handled stops any further handling of the navigation request.
            e.Handled = true;
        }
        #endregion
    }
}
