/*
 * Builds and runs a modal message dialog. The constructor picks an icon and layout from a
 * MessageType. Setter methods fill in the title, text, optional hyperlink, buttons and a "don't
 * remind" checkbox, mostly through the MessageWindowViewModel that serves as DataContext.
 * ShowDialogEx then shows the window and returns which button closed it. Every button press
 * arrives as one RoutedCommand whose parameter string names the button, and OnButtonCommand
 * records it in m_btnClick before closing. Load and unload set and clear MAINWND_DOMODAL on
 * CRecMain, and the loading icon is animated by a looping storyboard requested from a background
 * thread.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using RECentral;
using System.Diagnostics;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.Threading;
using DorteRo;

namespace VIEW.WINDOW
{
	/// <summary>
	/// 操作執行後的訊息視窗
	/// </summary>
	public partial class MessageWindow : Window
    {
        /// <summary>
        /// 下方按鈕類型
        /// </summary>
        public enum Button
        {
            /// <summary>
            /// NONE is the starting value of m_btnClick, so ShowDialogEx returns it whenever the
            /// window closes without one of the three command buttons, for example through
            /// Btn_Close_Click.
            /// </summary>
            NONE = -1,
            RIGHT = 0,
            CENTER,
            LEFT
        };

        /// <summary>
        /// 按鈕數量
        /// </summary>
        public enum ButtonNum
        {
            ZERO = 0,
            ONE = 1,
            TWO = 2,
            THREE = 3,
            /// <summary>
            /// SetBtn treats ZERO_WITH_ICON exactly like ZERO; its value 4 is not a button count.
            /// </summary>
            ZERO_WITH_ICON = 4,
        };

        /// <summary>
        /// 提示視窗的icon類型
        /// </summary>
        public enum MessageType
        {
            /// <summary>
            /// Each value selects an icon and layout in the constructor. LOADING also repositions
            /// icon and text, and SHARE_INFO hides the icon.
            /// </summary>
            DONE,
            ERROR,
            QUESTION,
            INFO,
            WARNING,
            LOADING,
            SHARE_INFO
        };

        /// <summary>
        /// メッセージ画像
        /// </summary>
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register(
            "MessageImg",
            typeof(ImageSource),
            typeof(MessageWindow)
        );

        /// <summary>
        /// アイコン表示の有無
        /// </summary>
        public static readonly DependencyProperty ShowIconProperty = DependencyProperty.Register(
            "bIsShowIcon",
            typeof(bool),
            typeof(MessageWindow)
        );

        /// <summary>
        /// メッセージ画像
        /// </summary>
        public ImageSource MessageImg
        {
            // Stored in ImageProperty. The constructor sets imgMessage.DataContext to this window,
            // so the image can bind to this property and to bIsShowIcon.
            get { return (ImageSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        /// <summary>
        /// アイコン表示の有無
        /// </summary>
        public bool bIsShowIcon
        {
            get { return (bool)GetValue(ShowIconProperty); }
            set { SetValue(ShowIconProperty, value); }
        }

        /// <summary>
        /// SetLoadingAnimation sets this false before starting the background request. It becomes
        /// true only after the storyboard has begun without an exception, and bIsAnimationLoaded
        /// reports it.
        /// </summary>
        private bool bIsAnimationStart;

        /// <summary>
        /// When false, the window is never passed to ScaleAccordingScreen, whether on load, after a
        /// drag or on a display change.
        /// </summary>
        public bool bAllowScale = true;
        /// <summary>
        /// Result returned by ShowDialogEx; only OnButtonCommand sets it, just before calling
        /// Close.
        /// </summary>
        protected Button m_btnClick = Button.NONE;
        /// <summary>
        /// Window-level DataContext; most setters write here rather than to controls.
        /// </summary>
        protected MessageWindowViewModel m_MsgWinVM = new MessageWindowViewModel();

        /// <summary>
        /// Each icon is a BitmapImage created per window instance, one for every MessageType except
        /// SHARE_INFO. imgLoading is the same image as the first frame of the loading animation.
        /// </summary>
        private ImageSource imgDone = new BitmapImage(new Uri("pack://application:,,,/RESOURCE/IMAGE/COMMON/component_icon_done.png"));
        private ImageSource imgError = new BitmapImage(new Uri("pack://application:,,,/RESOURCE/IMAGE/COMMON/component_icon_error.png"));
        private ImageSource imgQuestion = new BitmapImage(new Uri("pack://application:,,,/RESOURCE/IMAGE/COMMON/component_icon_question.png"));
        private ImageSource imgInfo = new BitmapImage(new Uri("pack://application:,,,/RESOURCE/IMAGE/COMMON/component_icon_info.png"));
        private ImageSource imgWarning = new BitmapImage(new Uri("pack://application:,,,/RESOURCE/IMAGE/COMMON/component_icon_warning2.png"));
        private ImageSource imgLoading = new BitmapImage(new Uri("pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/STREAM/component_icon_loading01.png"));
        /// <summary>
        /// Every call to SetLoadingAnimationStart adds another keyframe animation to this
        /// storyboard's Children.
        /// </summary>
        private Storyboard sbAnimationLoop = new Storyboard();

		/// <summary>
		/// MessageWindowの新しいインスタンスを初期化する
		/// </summary>
		public MessageWindow(MessageType emMessage)
        {
            // Must run before the switch below, which touches named XAML controls such as
            // imgMessage and MessagePanel.
            InitializeComponent();

            // Bindings on the window resolve against the view model, while imgMessage alone binds
            // to the window's own dependency properties.
            DataContext = m_MsgWinVM;
            imgMessage.DataContext = this ;

            // There is no default branch, so a value not listed leaves bIsShowIcon false and
            // MessageImg null.
            switch (emMessage)
            {
                case MessageType.DONE:
                    bIsShowIcon = true;
                    MessageImg = imgDone;
                    break;
                case MessageType.ERROR:
                    bIsShowIcon = true;
                    MessageImg = imgError;
                    break;
                case MessageType.INFO:
                    bIsShowIcon = true;
                    MessageImg = imgInfo;
                    break;
                case MessageType.QUESTION:
                    bIsShowIcon = true;
                    MessageImg = imgQuestion;
                    break;
                case MessageType.WARNING:
                    bIsShowIcon = true;
                    MessageImg = imgWarning;
                    break;
                case MessageType.LOADING:
                    bIsShowIcon = true;
                    MessageImg = imgLoading;
                    // LOADING confines the icon and the text panel to a single grid row,
                    // vertically centred, with fixed margins.
                    imgMessage.Margin = new Thickness(23, 27, 0, 27);
                    Grid.SetRowSpan(imgMessage, 1);
                    imgMessage.VerticalAlignment = VerticalAlignment.Center;
                    MessagePanel.Margin = new Thickness(89, 53, 19, 10);
                    Grid.SetRowSpan(MessagePanel, 1);
                    MessagePanel.VerticalAlignment = VerticalAlignment.Center;
                    break;
                case MessageType.SHARE_INFO:
                    // SHARE_INFO hides the icon, widens both message text blocks and the panel to
                    // 500, and shows NoIconImage instead.
                    bIsShowIcon = false;
                    MessagePanel.Margin = new Thickness(19, 33, 19, 18);
                    Grid.SetRowSpan(MessagePanel, 1);
                    MessageWithUrl.Width = 500;
                    MessageWithoutUrl.Width = 500;
                    MessagePanel.Width = 500;
                    MessagePanel.VerticalAlignment = VerticalAlignment.Center;
                    NoIconImage.Visibility = Visibility.Visible;
                    break;
            }

            //創造Binding關聯
            m_MsgWinVM.ClickCommand = new RoutedCommand();
            // Executions of ClickCommand that reach this window are routed to OnButtonCommand,
            // which tells the buttons apart by the command parameter.
            System.Windows.Input.CommandBinding CommandBinding = new CommandBinding(m_MsgWinVM.ClickCommand, OnButtonCommand);
            CommandBindings.Add(CommandBinding);

            // SystemEvents is static and keeps this window referenced until OnWindowUnloadedEvent
            // removes the handler. Removal works because a new delegate to the same method and
            // target compares equal.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
        }

        /// <summary>
        /// Rescales only when bAllowScale is set and the main window's dZoomSize is at most 1. Any
        /// exception is swallowed so a display change does not propagate an error from here.
        /// </summary>
        void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            try
            {
                if (bAllowScale && CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1f)
                    CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Value name used by ShowDialogEx when writing the checkbox result, paired with the key
        /// from SetCheckBox.
        /// </summary>
        public void SetRegName(string strReg)
        {
            m_MsgWinVM.strMessageRemindName = strReg;
        }

        /// <summary>
        /// 設定提示視窗標題
        /// </summary>
        /// <param name="strTitle"></param>
        public void SetTitle(string strTitle)
        {
            m_MsgWinVM.strTitle = strTitle;
        }

        /// <summary>
        /// 設定提示內容
        /// </summary>
        /// <param name="strMessage"></param>
        public void SetMessageContent(string strMessage, string strMessage2 = "")
        {
            // For example, ("Saved", "Restart now") yields "Saved\r\nRestart now", while a blank
            // or whitespace second part adds nothing. Also switches the view model back from
            // hyperlink text to plain text.
            m_MsgWinVM.strMessage = strMessage + (string.IsNullOrWhiteSpace(strMessage2) ? "" : "\r\n" + strMessage2);
            m_MsgWinVM.bShowUrlText = false;
        }

        /// <summary>
        /// True once SetLoadingAnimationStart has begun the storyboard.
        /// </summary>
        public bool bIsAnimationLoaded()
        {
            return sbAnimationLoop!=null && bIsAnimationStart ;
        }

        /// <summary>
        /// bBeginInvoke is passed negated as InvokeIfNecessary's first argument; the two branches
        /// otherwise run identical steps. All exceptions, both around the dispatch and inside the
        /// action, are swallowed.
        /// </summary>
        public void SetLoadingAnimationStart(bool bBeginInvoke = true)
        {
            try
            {
                if (bBeginInvoke)
                {
                    CRecMain.Singleton.InvokeIfNecessary(false, new Action(() =>
                    {
                        try
                        {
                            // Updates the layout first, then builds a six-frame animation that
                            // swaps imgMessage's Source and repeats forever.
                            this.UpdateLayout();

                            ObjectAnimationUsingKeyFrames FlickerAni = new ObjectAnimationUsingKeyFrames();
                            for (int i = 1; i <= 6; i++)
                            {
                                string strImgPath = "pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/STREAM/" + "component_icon_loading" + String.Format("{0:D2}", i) + ".png";
                                BitmapImage bgImage = new BitmapImage(new Uri(strImgPath));
                                DiscreteObjectKeyFrame keyFrame = null;
                                // Frame i starts at 200*(i-1) ms, so loading01 appears at 0 ms and
                                // loading06 at 1000 ms.
                                keyFrame = new DiscreteObjectKeyFrame(bgImage, KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, (200 * (i - 1)))));
                                FlickerAni.KeyFrames.Add(keyFrame);
                            }
                            sbAnimationLoop.Children.Add(FlickerAni);
                            Storyboard.SetTarget(FlickerAni, imgMessage);
                            Storyboard.SetTargetProperty(FlickerAni, new PropertyPath(Image.SourceProperty));
                            sbAnimationLoop.RepeatBehavior = RepeatBehavior.Forever;
                            // The window is the containing object for Begin, and the animation's
                            // target was set explicitly to imgMessage.
                            sbAnimationLoop.Begin(this);

                            // Reached only after Begin returns, so any failure above leaves the
                            // flag false.
                            bIsAnimationStart = true;
                        }
                        catch
                        {
                        }
                    }));
                }
                else
                {
                    // Same steps as above, with true as the first InvokeIfNecessary argument.
                    CRecMain.Singleton.InvokeIfNecessary(true, new Action(() =>
                    {
                        try
                        {
                            this.UpdateLayout();

                            ObjectAnimationUsingKeyFrames FlickerAni = new ObjectAnimationUsingKeyFrames();
                            for (int i = 1; i <= 6; i++)
                            {
                                string strImgPath = "pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/STREAM/" + "component_icon_loading" + String.Format("{0:D2}", i) + ".png";
                                BitmapImage bgImage = new BitmapImage(new Uri(strImgPath));
                                DiscreteObjectKeyFrame keyFrame = null;
                                keyFrame = new DiscreteObjectKeyFrame(bgImage, KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, (200 * (i - 1)))));
                                FlickerAni.KeyFrames.Add(keyFrame);
                            }
                            sbAnimationLoop.Children.Add(FlickerAni);
                            Storyboard.SetTarget(FlickerAni, imgMessage);
                            Storyboard.SetTargetProperty(FlickerAni, new PropertyPath(Image.SourceProperty));
                            sbAnimationLoop.RepeatBehavior = RepeatBehavior.Forever;
                            sbAnimationLoop.Begin(this);

                            bIsAnimationStart = true;
                        }
                        catch
                        {
                        }
                    }));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Resets the flag, then runs SetLoadingAnimationStart on a new thread so the caller
        /// returns at once. IsBackground stops that thread from keeping the process alive, and the
        /// thread argument is not used.
        /// </summary>
        public void SetLoadingAnimation(bool bBegin = true)
        {
            bIsAnimationStart = false;

            Thread threadGUIStart = new Thread(new ParameterizedThreadStart((o) =>
            {
                this.SetLoadingAnimationStart(bBegin);
            }));

            threadGUIStart.IsBackground = true;
            threadGUIStart.Start();
        }

		/// <summary>
		/// MessageWithUrlに文字列を設定する
		/// </summary>
		/// <param name="_strMessage">メッセージの文字列</param>
		/// <param name="_CustomUrl">特定のLink設定</param>
		public void SetMessageContentWithUrl(string _strMessage = "", string _CustomUrl = "")
		{
			// A blank message falls back to the LAB_FAIL_DES02 resource, and a blank link falls
			// back to GetFAQWebsite. The text should contain a {...} section for the link to
			// appear.
			try
			{
				//メッセージ内容
				string strMessage = TryFindResource("LAB_FAIL_DES02") as string;
				if (!string.IsNullOrWhiteSpace(_strMessage))
					strMessage = _strMessage;

				//リンク先指定（なければデフォルトURL）
				string strUrl = GetFAQWebsite();
                if (!string.IsNullOrWhiteSpace(_CustomUrl))
                    strUrl = _CustomUrl;


				// The TextBlock is rebuilt through InvokeIfNecessary. The flag below then makes
				// the view model show the linked text; SetMessageContent turns it off again.
				CRecMain.Singleton.InvokeIfNecessary(true, new Action(delegate
				{
					ChangeHyperLinkColor(ref this.MessageWithUrl, strMessage, strUrl);
				}));
				this.m_MsgWinVM.bShowUrlText = true;
			}
			catch( Exception e )
			{
				// On an exception the flag returns to false and the error is logged.
				this.m_MsgWinVM.bShowUrlText = false;
				DorviTecDebug.Log(e);
			}
		}

		/// <summary>
		/// FAQのWebサイトを取得する
		/// </summary>
		/// <returns>WebサイトのURL</returns>
		public string GetFAQWebsite()
		{
			//FAQのサイトを設定
			string strWebSitePath = string.Empty;
			// Compares the culture string from the registry settings exactly: only "ja-JP" gets
			// the first address, and every other culture gets the second.
			string culture = RECentral.REGISTRY.CRegistryManager.Singleton.RegSettingPage.GetCultureInfo().strCulture;
			if (culture.Equals("ja-JP"))
			{
				strWebSitePath = "https://www.vendor.example/jp/faq/index.html";
			}
			else
			{
				strWebSitePath = "https://www.vendor.example/gaming/support_faq";
			}
			return strWebSitePath;
		}

		/// <summary>
		/// 文章中の{}の部分を指定した文字色に変更
		/// hyper linkを表示する
		/// </summary>
		/// <param name="refTextBlock">Textblockのスマートポインタ</param>
		/// <param name="DataWords">Text文字列</param>
		private void ChangeHyperLinkColor(ref TextBlock refTextBlock, string strDataWords, string strLink)
		{
			// Uses only the first brace pair. With "See {FAQ} now", the first split gives "See "
			// and "FAQ} now", and the second split gives "FAQ" and " now". strfirst becomes "See
			// ", strthird (the link text) becomes "FAQ", and strsecond (the trailing text) becomes
			// " now".
			if (refTextBlock == null)
			{
				return;
			}
			// An empty link falls back to a fixed site address.
			if (String.IsNullOrEmpty(strLink))
			{
				strLink = "https://www.vendor.example";
			}

			try
			{
				// Assigning Text replaces the existing inline content, so repeated calls do not
				// pile up runs.
				refTextBlock.Text = "";
				string strfirst = "";
				string strsecond = "";
				string strthird = "";
				string[] strFirstSplit = strDataWords.Split('{');
				if (strFirstSplit == null || strFirstSplit.Length < 2)
				{
					// A missing brace throws into the catch below, which shows the whole string as
					// a single plain run.
					throw new Exception("No char '{'");
				}
				string[] strSecondSplit = strFirstSplit[1].Split('}');
				if (strSecondSplit == null || strSecondSplit.Length < 2)
				{
					throw new Exception("No char '}'");
				}
				if (strFirstSplit.Length >= 1)
				{
					strfirst = strFirstSplit[0];
				}
				if (strSecondSplit.Length >= 1)
				{
					strthird = strSecondSplit[0];
				}
				// strsecond is filled only when exactly one '}' follows the first '{'; with more
				// than one, the trailing text stays empty.
				if (strSecondSplit.Length == 2)
				{
					strsecond = strSecondSplit[1];
				}
				Run run = new Run(strfirst);
				// Plain runs and the link run get different fixed brushes.
				run.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFE6E6E6"));
				refTextBlock.Inlines.Add(run);

                Hyperlink hyLink = new Hyperlink(new Run(strthird) { Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF3297FB")) });
				hyLink.NavigateUri = new Uri(strLink);
				// Clicking the link raises RequestNavigate, which OpenWebEvent handles.
				hyLink.RequestNavigate += new RequestNavigateEventHandler(OpenWebEvent);
				refTextBlock.Inlines.Add(hyLink);

				Run run3 = new Run(strsecond);
				run3.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFE6E6E6"));
				refTextBlock.Inlines.Add(run3);
			}
			catch (Exception e)
			{
				DorviTecDebug.Log(e);
				Run run2 = new Run(strDataWords);
				run2.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFE6E6E6"));
				refTextBlock.Inlines.Add(run2);
			}
		}

		/// <summary>
		/// 點擊後開啟網頁
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OpenWebEvent(object sender, RequestNavigateEventArgs e)
		{
			try
			{
				Hyperlink hyparlink = sender as Hyperlink;
				Uri uri = hyparlink.NavigateUri;
				// Starts a process with the link's absolute URI as its file name. Handled is set
				// only if that call does not throw, and failures are only logged.
				System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(uri.AbsoluteUri));
				e.Handled = true;
			}
			catch (Exception e2)
			{
				DorviTecDebug.Log(e2);
			}
		}


        /// <summary>
        /// 關閉按鈕顯不或隱藏
        /// </summary>
        /// <param name="bShow">true:顯示, false:隱藏</param>
        public void SetCloseBtn(bool bShow = true)
        {
            // The close button's visibility goes through the view model, whereas the ZERO cases of
            // SetBtn collapse btnClose directly.
            m_MsgWinVM.bShowClosBtn = bShow;
        }

        /// <summary>
        /// 設定按鈕
        /// </summary>
        /// <param name="emBtnNum">按鈕數量</param>
        /// <param name="strRightBtn">最右邊按鈕上的文字</param>
        /// <param name="strCenterBtn">中間的按鈕上的文字</param>
        /// <param name="strLeftBtn">左邊的按鈕上的文字</param>
        public void SetBtn(ButtonNum emBtnNum, string strRightBtn = "", string strCenterBtn = "", string strLeftBtn = "")
        {
            // Buttons fill from the right: ONE shows the right button, TWO adds the centre, and
            // THREE shows all three. Captions are stored only for shown buttons, and only the ZERO
            // cases also collapse btnClose. Every case sets bTextOnly false.
            switch (emBtnNum)
            {
                case ButtonNum.ZERO:
                    m_MsgWinVM.bTextOnly = false;
					btnClose.Visibility = Visibility.Collapsed;
					btnRight.Visibility = Visibility.Collapsed;
                    btnCenter.Visibility = Visibility.Collapsed;
                    btnLeft.Visibility = Visibility.Collapsed;
                    break;
                case ButtonNum.ZERO_WITH_ICON:
                    m_MsgWinVM.bTextOnly = false;
					btnClose.Visibility = Visibility.Collapsed;
					btnRight.Visibility = Visibility.Collapsed;
                    btnCenter.Visibility = Visibility.Collapsed;
                    btnLeft.Visibility = Visibility.Collapsed;
                    break;
                case ButtonNum.ONE:
                    m_MsgWinVM.bTextOnly = false;
                    btnRight.Visibility = Visibility.Visible;
                    m_MsgWinVM.strRightBtn = strRightBtn;
                    btnCenter.Visibility = Visibility.Collapsed;
                    btnLeft.Visibility = Visibility.Collapsed;
                    break;
                case ButtonNum.TWO:
                    m_MsgWinVM.bTextOnly = false;
                    btnRight.Visibility = Visibility.Visible;
                    m_MsgWinVM.strRightBtn = strRightBtn;
                    btnCenter.Visibility = Visibility.Visible;
                    m_MsgWinVM.strCenterBtn = strCenterBtn;
                    btnLeft.Visibility = Visibility.Collapsed;
                    break;
                case ButtonNum.THREE:
                    m_MsgWinVM.bTextOnly = false;
                    btnRight.Visibility = Visibility.Visible;
                    m_MsgWinVM.strRightBtn = strRightBtn;
                    btnCenter.Visibility = Visibility.Visible;
                    m_MsgWinVM.strCenterBtn = strCenterBtn;
                    btnLeft.Visibility = Visibility.Visible;
                    m_MsgWinVM.strLeftBtn = strLeftBtn;
                    break;
            }
        }

        public void SetCheckBox(string strRegsitryKey)
        {
            // A null or empty key leaves the checkbox hidden and ShowDialogEx's registry write
            // without a key.
            if (string.IsNullOrEmpty(strRegsitryKey)) return;

            m_MsgWinVM.bShowCheckBox = true;
            m_MsgWinVM.strRegistryKey = strRegsitryKey;
            // The label comes from application resources, not the window's own resources.
            tbDontRemind.Text = Application.Current.TryFindResource("LAB_DONT_REMIND") as string;
        }

        /// <summary>
        /// 設定各按鈕按下後需動作的處發函式
        /// </summary>
        /// <param name="sender">介面命令來源</param>
        /// <param name="e">命令發生當下的事件参数</param>
        private void OnButtonCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter's string form selects the button; any other value is ignored and the
            // window stays open.
            if (e == null || e.Parameter == null)
            {
                return;
            }

            switch (e.Parameter.ToString())
            {
                case "strRightBtn":
                    m_btnClick = Button.RIGHT;
                    Close();
                    break;
                case "strCenterBtn":
                    m_btnClick = Button.CENTER;
                    Close();
                    break;
                case "strLeftBtn":
                    m_btnClick = Button.LEFT;
                    Close();
                    break;
            }
        }
        /// <summary>
        /// 顯示此視窗，並回傳按下按鈕Index
        /// </summary>
        /// <returns>按下按鈕Index</returns>
        public Button ShowDialogEx()
        {
            // Blocks until the window closes. If cbNotify was checked, it then writes true under
            // the name from SetRegName and the key from SetCheckBox.
            this.ShowDialog();
            if (cbNotify.IsChecked == true)
                RECentral.REGISTRY.RegistryAdapter.Write(m_MsgWinVM.strMessageRemindName, m_MsgWinVM.strRegistryKey, true);
            return this.m_btnClick;
        }

        /// <summary>
        /// Window Load 時會觸發此事件
        /// </summary>
        /// <param name="sender">發出事件的事件。 </param>
        /// <param name="e">與路由事件中報告的 sender 相關聯的狀態資訊與事件資料。</param>
        private void OnWindowLoadedEvent(object sender, RoutedEventArgs e)
        {
            // Set true on load and false in OnWindowUnloadedEvent, so each shown dialog sets and
            // clears the flag once.
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, true);

            if (bAllowScale && CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1f)
                CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
        }

        /// <summary>
        /// Window Unload 時會觸發此事件
        /// </summary>
        /// <param name="sender">發出事件的事件。 </param>
        /// <param name="e">與路由事件中報告的 sender 相關聯的狀態資訊與事件資料。</param>
        private void OnWindowUnloadedEvent(object sender, RoutedEventArgs e)
        {
            //解除按鈕Binding
            CommandBindings.Clear();
            // Clearing CommandBindings above detaches OnButtonCommand. This line releases the
            // static SystemEvents reference taken in the constructor.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= new EventHandler(SystemEvents_DisplaySettingsChanged);
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, false);
        }


		/// <summary>
		/// 移動視窗
		/// </summary>
		/// <param name="sender">發出事件的事件。 </param>
		/// <param name="e">與路由事件中報告的 sender 相關聯的狀態資訊與事件資料。</param>
		private void OnMouseLeftButtonDownEvent(object sender, MouseButtonEventArgs e)
		{
			if (sender == null)
			{
				return;
			}
			// DragMove returns once the mouse button is released; the window then rescales, since
			// it may have moved to a different screen.
			DragMove();

			if (bAllowScale && CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1f)
				CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
		}

        /// <summary>
        /// 關閉視窗
        /// </summary>
        /// <param name="sender">發出事件的事件。 </param>
        /// <param name="e">與路由事件中報告的 sender 相關聯的狀態資訊與事件資料。</param>
        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            // Leaves m_btnClick at NONE.
            Close();
        }
    }

    /// <summary>
    /// Dialog variant that adds a confirmation line from LAB_DEVICE_CONFIRM_PROBLEM beneath the
    /// message, with a larger message font and the checkbox margin cleared.
    /// </summary>
    public class DeviceProblemAlertMessageWindow : MessageWindow
    {
        public DeviceProblemAlertMessageWindow(MessageType emMessage) : base(emMessage)
        {
            DataContext = m_MsgWinVM ;
            imgMessage.DataContext = this;
            
            MessageWithoutUrl.FontSize = 18;
            TextBlock textBlock = new TextBlock();
            textBlock.Width = 330;
            textBlock.FontSize = 14;
            textBlock.TextWrapping = TextWrapping.Wrap;
            textBlock.VerticalAlignment = VerticalAlignment.Top;
            textBlock.HorizontalAlignment = HorizontalAlignment.Left;
            BrushConverter brushConverter = new BrushConverter();
            Brush brush = (Brush)brushConverter.ConvertFromString("#FFe6e6e6");
            textBlock.Foreground = brush;
            // The negative bottom margin pulls the following child up by 10.
            textBlock.Margin = new Thickness(0, 22, 0, -10);
            textBlock.Text = Application.Current.TryFindResource("LAB_DEVICE_CONFIRM_PROBLEM") as string;
            // Index 2 requires MessagePanel to already hold at least two children from XAML; a
            // smaller count makes Insert throw.
            MessagePanel.Children.Insert(2, textBlock);

            tbDontRemind.Margin = new Thickness(0, 0, 0, 0);
		}
    } // class DeviceProblemAlertMessageWindow
} //VIEW.WINDOW
