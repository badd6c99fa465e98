/*
 * Shows a warning overlay for the video preview: the header, the message and the visible flag live
 * in a WarningMessageViewModel held as DataContext, and longer texts are built as a wrapped
 * TextBlock placed in Grid_Message. ShowMessage is the entry point: it clears the grid, makes the
 * overlay visible and picks the content by warning type, handing the device-occupied case to
 * CheckErrorMsgType. CheckErrorMsgType turns a numeric error code into a hex string, may query
 * which process holds the device, and picks a tip list; codes it does not match go to
 * ShowCommonErrorMessage. Texts come from resource keys, and several paths add help hyperlinks
 * that either open a web address or show a shared QR code window.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;
using RECentral.REGISTRY;
using Controllayer;
using Controllayer.ComInterop;
using RECentral;

namespace VIEW.MESSAGE
{
	/// <summary>
	/// PreviewWarningMessage.xaml 
	/// </summary>
	public partial class PreviewWarningMessage : UserControl
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PreviewWarningMessage"/> class.
		/// </summary>
		public PreviewWarningMessage()
		{
			// Required initialization.
			InitializeComponent();
            // Every method below reads and writes through ViewModel, so a view model must be in
            // place before ShowMessage or Hide runs.
            ViewModel = new VIEWMODELS.VIEWMODEL.WarningMessageViewModel();
		}

		/// <summary>
		/// Gets or sets the view model.
		/// </summary>
		public VIEWMODELS.VIEWMODEL.WarningMessageViewModel ViewModel
		{
			get
			{
				// Yields null if DataContext has been replaced by an object of another type;
				// callers then fail on their first ViewModel access.
				return this.DataContext as VIEWMODELS.VIEWMODEL.WarningMessageViewModel;
			}
			set
			{
				this.DataContext = value;
			}
		}

		/// <summary>
		/// Maps an error code string to the body text: only a code whose last eight characters are
		/// "80000001" gets the device-occupied text, and any other code, including null or empty,
		/// gets the generic unexpected-error text.
		/// </summary>
		private string UpdateMessageContentByErrorCode(string strErrCode)
		{
			if (!string.IsNullOrEmpty(strErrCode))
            {
				// Keeps only the last eight characters, so "0x80000001" and "FFFFFFFF80000001"
				// both reduce to "80000001"; the string must have at least eight characters.
				strErrCode = strErrCode.Substring(strErrCode.Count() - 8);
			}

			string strContent = this.TryFindResource("LAB_ERRORMESSAGE_UNEXPECT01") as string;
			if (strErrCode == "80000001")
			{
				strContent = this.TryFindResource("LAB_MESSAGE_DEVICE_OCCUPIED_CONTENT") as string;
			}

			return strContent;
		}

		/// <summary>
		/// Builds the generic troubleshooting list for codes with no specific branch: the code
		/// line, an intro, a series of tips, a learn-more link and a contact link, then adds the
		/// TextBlock to Grid_Message. The caller passes a TextBlock with no inlines yet.
		/// </summary>
		private void ShowCommonErrorMessage(string strErrorCodeMsg, string strWebsite, ref TextBlock t)
		{
			string strFaq = "https://www.dortero.com/support/faq/wjYQaYx0";
            ViewModel.strHeader = this.TryFindResource("LAB_ERRORMESSAGE_OCCURED") as string;

			// strErrorCodeMsg is either empty (error code 0) or the formatted code line with a
			// trailing newline, so the intro follows it on a new line.
			t.Inlines.Add(new Run(strErrorCodeMsg));
			string strMSg = System.Windows.Application.Current.TryFindResource("LAB_MSG_TRY_FOLLOWING_TIP") as string;
			t.Inlines.Add(new Run(strMSg));
			t.Inlines.Add(new LineBreak());

			strMSg = System.Windows.Application.Current.TryFindResource("LAB_TIP_REPLUG_USB") as string;
			t.Inlines.Add(new Run(strMSg));
			t.Inlines.Add(new LineBreak());

			strMSg = System.Windows.Application.Current.TryFindResource("LAB_TIP_CHECK_WINDOWS_UPDATE") as string;
			t.Inlines.Add(new Run(strMSg));
			t.Inlines.Add(new LineBreak());

			strMSg = System.Windows.Application.Current.TryFindResource("LAB_TIP_REBOOT") as string;
			t.Inlines.Add(new Run(strMSg));
			t.Inlines.Add(new LineBreak());

			strMSg = System.Windows.Application.Current.TryFindResource("LAB_TIP_REINSTALL_SOFTWARE_RECENTRAL") as string;
			t.Inlines.Add(new Run(strMSg));
			t.Inlines.Add(new LineBreak());

			strMSg = System.Windows.Application.Current.TryFindResource("LAB_TIP_UPDATE_FIRMWARE") as string;
			t.Inlines.Add(new Run(strMSg));
			t.Inlines.Add(new LineBreak());

			// A space is appended so the learn-more link that follows does not touch this text.
			strMSg = System.Windows.Application.Current.TryFindResource("LAB_UNINSTALL_AND_REINSTALL") as string + " ";
			t.Inlines.Add(new Run(strMSg));
			string strHelp = System.Windows.Application.Current.TryFindResource("LAB_LEARN_MORE") as string;
			try
			{
				// Building and wiring the link is wrapped so that a failure is logged and the rest
				// of the list is still built.
				Hyperlink h = new Hyperlink(new Run(strHelp));
				h.Click += (o, e) =>
				{
					Process.Start(strFaq);
				};
				t.Inlines.Add(h);
			}
			catch(Exception e)
			{
				InfoTracker.CAVerDebug.Log(e.Message);
			}
			t.Inlines.Add(new LineBreak());
			strMSg = System.Windows.Application.Current.TryFindResource("LAB_CLOSE_THE_CONFLICTING") as string;
			t.Inlines.Add(new Run(strMSg));

			t.Inlines.Add(new LineBreak());
			// The resource's {0} placeholder is filled with "8" here and "9" in the contact line
			// below, the literal numbers of these two entries.
			strMSg = (System.Windows.Application.Current.TryFindResource("LAB_TIP_USB_REPLEASE_LINE") as string).Replace("{0}",  "8");
			t.Inlines.Add(new Run(strMSg));

			t.Inlines.Add(new LineBreak());
			strMSg = (System.Windows.Application.Current.TryFindResource("LAB_TIP_CONTACT_CUSTOMER_SERVICE_10") as string).Replace("{0}",  "9");
            t.Inlines.Add(new Run(strMSg));
			t.Inlines.Add(new LineBreak());

			string strHelpService = System.Windows.Application.Current.TryFindResource("LAB_HELP_SERVICE") as string;
			string strCultureInfo = CRegistryManager.Singleton.RegSettingPage.GetCultureInfo().strCulture;

			// Only a culture containing "zh-cn" (any case) can get the two-link form; every other
			// culture, or a blank one, gets the single link below.
			if (!string.IsNullOrWhiteSpace(strCultureInfo) && strCultureInfo.ToLower().Contains("zh-cn"))
			{
				// LAB_HELP_SERVICE may hold two texts separated by '|': the first becomes the web
				// link and the second the QR code link; without a '|' the whole string is used as
				// one link.
				if (strHelpService.Split('|').Count() > 1)
				{
					string[] arrstrCSContact = strHelpService.Split('|');
					Hyperlink hlCSContactUs = new Hyperlink(new Run(arrstrCSContact[0]));
					hlCSContactUs.Click += (o, e) =>
					{
						Process.Start(strWebsite);
					};
					t.Inlines.Add(hlCSContactUs);
					t.Inlines.Add(new Run(" 或  "));

					Hyperlink hlQRCode = new Hyperlink(new Run(arrstrCSContact[1]));
					hlQRCode.Click += (o,e) => 
					{
						// The QR code window is kept in CRecMain.Singleton and created on first
						// click only, so later clicks, from any message, show the same window.
						if (CRecMain.Singleton.windowQrCode == null)
						{
							CRecMain.Singleton.windowQrCode = new VIEW.WINDOW.QrCodeWindow();
							CRecMain.Singleton.windowQrCode.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
						}

						CRecMain.Singleton.windowQrCode.Show();
					};
					t.Inlines.Add(hlQRCode);
					Grid_Message.Children.Add(t);
					// Returning here keeps the single fallback link below from also being added.
					return;
				}
			}
			Hyperlink h1 = new Hyperlink(new Run(strHelpService));
			h1.Click += (o, e) =>
			{
				Process.Start(strWebsite);
			};
			t.Inlines.Add(h1);
            Grid_Message.Children.Add(t);
        }

        /// <summary>
        /// Builds the message for a device that cannot be opened, chosen by the error code.
        /// Specific codes fill strErrorCodeMsg with their own header and tips and fall through to
        /// the shared link code at the end; anything else goes to ShowCommonErrorMessage. Any
        /// exception in the whole process is logged, and then the grid may be left empty.
        /// </summary>
        private void CheckErrorMsgType(long lErrCode)
		{
			try
			{
				// The message text is cleared because the detailed text goes into the TextBlock
				// instead.
				ViewModel.strMessage = "";
				TextBlock t = new TextBlock();
				t.MaxWidth = 600;
				t.TextWrapping = TextWrapping.Wrap;
				t.Inlines.Clear();
				t.Foreground = new SolidColorBrush(Color.FromRgb(230, 230, 230));

				string strWebsite = "https://www.dortero.com/support/technical";
				string strErrorCodeMsg = "";
				string strErrorCode = "";
				// A zero code adds no code line and leaves strErrorCode empty, which matches no
				// branch below and so ends in the generic list.
				if (lErrCode != 0)
				{
					// For a negative value "X4" yields sixteen digits, so only the last eight are
					// kept: -2147483647 gives "FFFFFFFF80000001", which becomes "0x80000001". A
					// value needing fewer than eight hex digits makes Substring throw, and the
					// outer catch logs it.
					string strStrHex = lErrCode.ToString("X4");
					strErrorCode = "0x" + strStrHex.Substring(strStrHex.Count() - 8);
					string strMsg = string.Format(System.Windows.Application.Current.TryFindResource("LAB_MSG_ERROR_CODE") as string, strErrorCode);
					strErrorCodeMsg += strMsg;
					strErrorCodeMsg += "\n";
				}

                string strProcessNameInfo = "";
                bool bProcessNameFound = false;
                // The process lookup runs only for 0x80000001 and only when a current single
                // display name is set to ask about.
                if (strErrorCode == "0x80000001"
                    && !string.IsNullOrWhiteSpace(CControllayer.Singleton.CurSingleDisplayName))
                {
                    CAVerREC_DeviceService.OCCUPIED_STATE occupiedState = CAVerREC_DeviceService.OCCUPIED_STATE.Undefined;
                    string strWMIProcessName = "";
                    if (CControllayer.Singleton.GetOccupiedProcessName(CControllayer.Singleton.CurSingleDisplayName, ref occupiedState, ref strWMIProcessName))
                    {
                        // The flag is set only when the device is held by user software and a
                        // non-blank process name came back; any other state leaves it false.
                        if (occupiedState == CAVerREC_DeviceService.OCCUPIED_STATE.Occupied_by_User_Software)
						{
                            if (!string.IsNullOrWhiteSpace(strWMIProcessName))
                            {
                                bProcessNameFound = true;
                                string strProcessName = this.TryFindResource("LAB_MESSAGE_DEVICE_OCCUPIED_TITLE") as string;
                                // Begins with a newline so the process name lands on its own line
                                // beneath the occupied-device content.
                                strProcessNameInfo = "\n" + strProcessName + " ( " + strWMIProcessName + " )";
                            }
                        }
                    }
                    else
                    {
                        InfoTracker.CAVerDebug.Log("[GetOccupiedProcessName][ERROR]");
                    }
                }

                // Without a process name, 0x80000001 matches none of the branches below and ends
                // in the generic list.
                if (strErrorCode == "0x80000001" && bProcessNameFound != false)
                {
                    ViewModel.strHeader = this.TryFindResource("LAB_MESSAGE_DEVICE_OCCUPIED_TITLE") as string;
                    // The TryFindResource result is an object here; string concatenation appends
                    // its text, or nothing if the key is missing.
                    strErrorCodeMsg += "1. " + System.Windows.Application.Current.TryFindResource("LAB_MESSAGE_DEVICE_OCCUPIED_CONTENT");
                    strErrorCodeMsg += strProcessNameInfo + "\n";
                    // The first tip is prefixed "1. " and the contact line gets "2", so it reads
                    // as the second item.
                    strErrorCodeMsg += (System.Windows.Application.Current.TryFindResource("LAB_TIP_CONTACT_CUSTOMER_SERVICE_10") as string).Replace("{0}", "2");
                    strErrorCodeMsg += "\n";
                }
                else if (strErrorCode == "0x80010105")
                {
                    ViewModel.strHeader = this.TryFindResource("LAB_ERRORMESSAGE_GRAPHIC_CARD") as string;
                    strErrorCodeMsg += System.Windows.Application.Current.TryFindResource("LAB_TIP_UPDATE_GRAPHICS_CARD");
                    strErrorCodeMsg += "\n";
                    strErrorCodeMsg += System.Windows.Application.Current.TryFindResource("LAB_TIP_HIGH_PERFORMANCE_OR_DISCRETE_GRAPHIC_CARD");
                    strErrorCodeMsg += "\n";
                    strErrorCodeMsg += (System.Windows.Application.Current.TryFindResource("LAB_TIP_CONTACT_CUSTOMER_SERVICE_10") as string).Replace("{0}", "3");
                    strErrorCodeMsg += "\n";
                }
                else if (strErrorCode == "0x81000001" || strErrorCode == "0x80004002")
                {
                    ViewModel.strHeader = this.TryFindResource("LAB_ERRORMESSAGE_OCCURED") as string;
                    strErrorCodeMsg += System.Windows.Application.Current.TryFindResource("LAB_MSG_TRY_FOLLOWING_TIP");
                    strErrorCodeMsg += "\n";
                    strErrorCodeMsg += System.Windows.Application.Current.TryFindResource("LAB_TIP_REPLUG_USB");
                    strErrorCodeMsg += "\n";
                    strErrorCodeMsg += System.Windows.Application.Current.TryFindResource("LAB_TIP_CHECK_WINDOWS_UPDATE");
                    strErrorCodeMsg += "\n";
                    strErrorCodeMsg += System.Windows.Application.Current.TryFindResource("LAB_TIP_REBOOT");
                    strErrorCodeMsg += "\n";
                    strErrorCodeMsg += System.Windows.Application.Current.TryFindResource("LAB_TIP_REINSTALL_SOFTWARE_RECENTRAL");
                    strErrorCodeMsg += "\n";
                    strErrorCodeMsg += (System.Windows.Application.Current.TryFindResource("LAB_TIP_CONTACT_CUSTOMER_SERVICE_10") as string).Replace("{0}", "5");
                    strErrorCodeMsg += "\n";
                }
                else if (strErrorCode == "0x8B3F2AE1" || strErrorCode.Contains("0x8BF7F0E"))
                {
                    ViewModel.strHeader = this.TryFindResource("LAB_ERRORMESSAGE_GRAPHIC_CARD") as string;
                    strErrorCodeMsg += System.Windows.Application.Current.TryFindResource("LAB_TIP_UPDATE__SOFTWARE_RECENTRAL");
                    strErrorCodeMsg += "\n";
                    strErrorCodeMsg += System.Windows.Application.Current.TryFindResource("LAB_TIP_UPDATE_GRAPHICS_CARD_DRIVER");
                    strErrorCodeMsg += "\n";
                    strErrorCodeMsg += (System.Windows.Application.Current.TryFindResource("LAB_TIP_CONTACT_CUSTOMER_SERVICE_10") as string).Replace("{0}", "3");
                    strErrorCodeMsg += "\n";
                }
                else if (strErrorCode == "0x8000024C")  // Support old hardware
                {
                    ViewModel.strHeader = this.TryFindResource("LAB_ERRORMESSAGE_GRAPHIC_CARD_UNSUPPORTTED") as string;
                    strErrorCodeMsg += System.Windows.Application.Current.TryFindResource("LAB_MSG_REPLACE_UNSUPPORTTED_HW_GRAPHIC_CARD");
                    strErrorCodeMsg += "\n";
                    strErrorCodeMsg += (System.Windows.Application.Current.TryFindResource("LAB_TIP_CONTACT_CUSTOMER_SERVICE_10") as string).Replace("{0}", "2");
                    strErrorCodeMsg += "\n";
                }
                else
                {
                    // The generic builder adds the TextBlock to the grid itself, so this method
                    // returns at once.
                    ShowCommonErrorMessage(strErrorCodeMsg, strWebsite, ref t);
                    return;
                }
                
                // All lines built by the matched branch go in as one Run; the newlines inside it
                // break the lines in the wrapped TextBlock.
                t.Inlines.Add(new Run(strErrorCodeMsg));
				string strHelpService = System.Windows.Application.Current.TryFindResource("LAB_HELP_SERVICE") as string;
				string strCultureInfo = CRegistryManager.Singleton.RegSettingPage.GetCultureInfo().strCulture;

				// Same two-link rule as in the generic list: only a zh-cn culture whose
				// LAB_HELP_SERVICE contains '|' gets a web link and a QR code link.
				if (!string.IsNullOrWhiteSpace(strCultureInfo) && strCultureInfo.ToLower().Contains("zh-cn"))
				{
					if (strHelpService.Split('|').Count() > 1)
					{
						string[] arrstrCSContact = strHelpService.Split('|');
						Hyperlink hlCSContactUs = new Hyperlink(new Run(arrstrCSContact[0]));
						hlCSContactUs.Click += (o, e) =>
						{
							Process.Start(strWebsite);
						};
						t.Inlines.Add(hlCSContactUs);
						t.Inlines.Add(new Run(" 或  "));

						Hyperlink hlQRCode = new Hyperlink(new Run(arrstrCSContact[1]));
						hlQRCode.Click += (o, e) =>
						{
							if (CRecMain.Singleton.windowQrCode == null)
							{
								CRecMain.Singleton.windowQrCode = new VIEW.WINDOW.QrCodeWindow();
								CRecMain.Singleton.windowQrCode.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
							}

							CRecMain.Singleton.windowQrCode.Show();
						};
						t.Inlines.Add(hlQRCode);
						Grid_Message.Children.Add(t);
						// Returning here keeps the single fallback link from also being added.
						return;
					}
				}
				Hyperlink h1 = new Hyperlink(new Run(strHelpService));
				h1.Click += (o, e) =>
				{
					Process.Start(strWebsite);
				};
				t.Inlines.Add(h1);

				Grid_Message.Children.Add(t);
			}
			catch(Exception e)
			{
				InfoTracker.CAVerDebug.Log(e.Message);
			}
		}

        /// <summary>
        /// Builds a short device-occupied text with the error code and a help link chosen by
        /// culture. Its link text comes from the fifth line of the device-not-found resource, and
        /// it adds its TextBlock to Grid_Message even when that resource has fewer than six lines
        /// and the block stays empty.
        /// </summary>
        private void AddDeviceOccupiedMessage(string strErrCode)
        {
            TextBlock t = new TextBlock();
            t.MaxWidth = 300;
            t.TextWrapping = TextWrapping.Wrap;
            t.Inlines.Clear();
            t.Foreground = new SolidColorBrush(Color.FromRgb(230, 230, 230));

            string strOriginalText = this.TryFindResource("LAB_MESSAGE_DEVICE_NOT_EXIST_CONTENT") as string;
            string[] arrLines = strOriginalText.Split(new char[] { '\n' });
            if (arrLines.Length >= 6)
            {
                try
                {
                    // Splitting on braces puts the text inside the second brace pair at index 3:
                    // "a{b}c{d}e" gives a, b, c, d, e, so index 3 is "d".
                    string[] arrTemp01 = arrLines[4].Split(new char[] { '{', '}' });

                    //produce message content
                    string strContent = UpdateMessageContentByErrorCode(strErrCode);
                    if (!string.IsNullOrEmpty(strErrCode))
                    {
                        // The code gets a "0x" prefix back after the same last-eight-characters
                        // trim used by UpdateMessageContentByErrorCode; for example, "80000001" is
                        // shown as "(0x80000001)".
                        strContent = strContent + "(0x" + strErrCode.Substring(strErrCode.Count() - 8) + ")";
                    }
                    t.Inlines.Add(new Run(strContent));

                    //produce link string
                    string strCultureInfo = CRegistryManager.Singleton.RegSettingPage.GetCultureInfo().strCulture;
                    string strWebsite = "https://www.dortero.com/gaming/support_faq/main";
                    if (strCultureInfo.Equals("ja-JP"))
                    {
                        strWebsite = "https://www.dortero.co.jp/faq/index.html";
                    }
                    else if (strCultureInfo.Equals("en-US"))
                    {
                        strWebsite = "https://www.dortero.com/gaming/support_faq/main";
                    }
                    else if (strCultureInfo.Equals("zh-CN"))
                    {
                        strWebsite = "https://www.dortero.cn/gaming/support_faq/main";
                    }
                    else if (strCultureInfo.Equals("es-ES"))
                    {
                        strWebsite = "https://www.dortero.com/sp/gaming/support_faq/main";
                    }
                    else
                    {
                        // Takes the two characters after the hyphen of an "xx-YY" culture name; a
                        // shorter name makes Substring throw, which the catch below logs.
                        string countryCode = strCultureInfo.Substring(3, 2); //get country code, for example: zh-TW return TW
                        strWebsite = "https://www.dortero.com/" + countryCode.ToLower() + "/gaming/support_faq/main";
                    }

                    t.Inlines.Add(new Run(" "));
                    Hyperlink h;
                    // If the line held fewer than two brace pairs, the link falls back to the
                    // literal text "Help".
                    if (arrTemp01.Length < 4)
                    {
                        h = new Hyperlink(new Run("Help"));
                    }
                    else
                    {
                        h = new Hyperlink(new Run(arrTemp01[3]));
                    }
                    h.Click += (o, e) =>
                    {
                        Process.Start(strWebsite);
                    };

                    t.Inlines.Add(h);
                }
                catch (Exception e)
                {
                    InfoTracker.CAVerDebug.Log(e.Message);
                }
            }
            Grid_Message.Children.Add(t);
        }

        /// <summary>
        /// Shows the specified type.
        /// </summary>
        /// <param name="type">The type.</param>
        internal void ShowMessage(EnumPreviewWarningMessage type, long lErrCode = 0)
		{
            // Clearing first means repeated calls replace the previous text instead of stacking
            // TextBlocks.
            Grid_Message.Children.Clear();
            // The overlay is made visible before the switch; only the default case turns it off
            // again.
            ViewModel.bVisible = true;
            switch (type)
            {
                case EnumPreviewWarningMessage.NoDevice:
                    ViewModel.strHeader = this.TryFindResource("LAB_MESSAGE_DEVICE_NOT_EXIST_TITLE") as string;
                    ViewModel.strMessage = "";

                    TextBlock t = new TextBlock();
                    t.MaxWidth = 600;
                    t.TextWrapping = TextWrapping.Wrap;

                    // These model names are put into the placeholders {0}, {1} and {2} of the
                    // device-not-found resource text below.
                    string strXmase = " Live Gamer MINI GC311";
                    string strPortable2 = "Live Gamer Portable 2 PLUS GC513";
                    string strGc573 = "Live Gamer 4K GC573";
                    string strDuo = "Live Gamer DUO GC570D";
                    string strBolt = "Live Gamer BOLT GC555";
                    string strExtreme2 = " Live Gamer EXTREME 2 GC551";

                    string strInfo = this.TryFindResource("LAB_MESSAGE_DEVICE_NOT_EXIST_CONTENT") as string;
                    string[] arrLines = strInfo.Split(new char[] { '\n' });
                    if (arrLines.Length >= 7)
                    {
                        t.Inlines.Clear();
                        t.Inlines.Add(new Run(arrLines[0]));
                        t.Inlines.Add(new LineBreak());
                        t.Inlines.Add(new Run(arrLines[1]));
                        t.Inlines.Add(new LineBreak());

                        // The four names are joined with the ideographic comma "、" to fill {0} on
                        // the third line.
                        string strInsert = strGc573 + "、" + strDuo + "、" + strBolt + "、" + strExtreme2;
                        arrLines[2] = arrLines[2].Replace("{0}", strInsert);
                        t.Inlines.Add(new Run(arrLines[2]));
                        t.Inlines.Add(new LineBreak());

                        string strInsert2 = strPortable2 + "、" + strXmase;
                        arrLines[3] = arrLines[3].Replace("{1}", strInsert2);
                        t.Inlines.Add(new Run(arrLines[3]));
                        t.Inlines.Add(new LineBreak());

                        arrLines[4] = arrLines[4].Replace("{2}", strPortable2);
                        t.Inlines.Add(new Run(arrLines[4]));
                        t.Inlines.Add(new LineBreak());
                        t.Inlines.Add(new Run(arrLines[5]));
                        t.Inlines.Add(new LineBreak());
                        t.Inlines.Add(new Run(arrLines[6]));
                        t.Inlines.Add(new LineBreak());

                        string strWebsite = "https://www.dortero.com/support/technical";

                        string strHelpService = System.Windows.Application.Current.TryFindResource("LAB_HELP_SERVICE") as string;
                        string strCultureInfo = CRegistryManager.Singleton.RegSettingPage.GetCultureInfo().strCulture;

                        // Same two-link rule as in the error messages: only a zh-cn culture whose
                        // LAB_HELP_SERVICE contains '|' gets a web link and a QR code link;
                        // otherwise the whole string is one link.
                        if (!string.IsNullOrWhiteSpace(strCultureInfo) && strCultureInfo.ToLower().Contains("zh-cn"))
                        {
                            if (strHelpService.Split('|').Count() > 1)
                            {
                                string[] arrstrCSContact = strHelpService.Split('|');
                                Hyperlink hlCSContactUs = new Hyperlink(new Run(arrstrCSContact[0]));
                                hlCSContactUs.Click += (o, e) =>
                                {
                                    Process.Start(strWebsite);
                                };
                                t.Inlines.Add(hlCSContactUs);
                                t.Inlines.Add(new Run(" 或  "));

                                Hyperlink hlQRCode = new Hyperlink(new Run(arrstrCSContact[1]));
                                hlQRCode.Click += (o, e) =>
                                {
                                    if (CRecMain.Singleton.windowQrCode == null)
                                    {
                                        CRecMain.Singleton.windowQrCode = new VIEW.WINDOW.QrCodeWindow();
                                        CRecMain.Singleton.windowQrCode.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                                    }

                                    CRecMain.Singleton.windowQrCode.Show();
                                };
                                t.Inlines.Add(hlQRCode);
                            }
                            else
                            {
                                Hyperlink h = new Hyperlink(new Run(strHelpService));
                                h.Click += (o, e) =>
                                {
                                    Process.Start(strWebsite);
                                };
                                t.Inlines.Add(h);
                            }
                        }
                        else
                        {
                            Hyperlink h = new Hyperlink(new Run(strHelpService));
                            h.Click += (o, e) =>
                            {
                                Process.Start(strWebsite);
                            };
                            t.Inlines.Add(h);
                        }
                    }
                    else
                    {
                        // With fewer than seven lines the whole resource string is added
                        // unchanged, with no placeholders filled and no help link.
                        t.Inlines.Add( strInfo);
                    }
                    t.Foreground = new SolidColorBrush(Color.FromRgb(230, 230, 230));
                    Grid_Message.Children.Add(t);
                    break;

                case EnumPreviewWarningMessage.DeviceIsOccupied:
                    // The code passed by the caller decides which header and text
                    // CheckErrorMsgType shows.
                    CheckErrorMsgType(lErrCode);
                    break;

                case EnumPreviewWarningMessage.NoSignal:
                    ViewModel.strHeader = this.TryFindResource("LAB_MESSAGE_NO_SIGNAL_TITLE") as string;
                    ViewModel.strMessage = this.TryFindResource("LAB_MESSAGE_NO_SIGNAL_CONTENT") as string;
                    break;
                case EnumPreviewWarningMessage.SignalErrorWhileRecording:
                    ViewModel.strHeader = this.TryFindResource("LAB_MESSAGE_RECORDING_SIGNAL_ERROR_TITLE") as string;
                    ViewModel.strMessage = this.TryFindResource("LAB_MESSAGE_RECORDING_SIGNAL_ERROR_CONTENT") as string;
                    break;
                case EnumPreviewWarningMessage.OutOfRange:
                    ViewModel.strHeader = this.TryFindResource("LAB_MESSAGE_OUT_OF_RANGE_TITLE") as string;
                    ViewModel.strMessage = this.TryFindResource("LAB_MESSAGE_OUT_OF_RANGE_CONTENT") as string;
                    break;
                case EnumPreviewWarningMessage.Copp:
                    ViewModel.strHeader = this.TryFindResource("LAB_MESSAGE_CANNOT_DISPLAY_PROTECTED_TITLE") as string;
                    ViewModel.strMessage = "";
                    TextBlock t1 = new TextBlock();
                    t1.MaxWidth = 300;
                    t1.TextWrapping = TextWrapping.Wrap;

                    // The greedy groups split the text around its last brace pair: the part before
                    // it, the braced text that becomes the link, and the part after it.
                    Regex r = new Regex(@"(?<prefix>.*)\{(?<web>.*)\}(?<postfix>.*)");
                    // Regex.Split also returns the captured groups, so "See {this page} now" gives
                    // "", "See ", "this page", " now", "": indices 1 to 3 are prefix, link text
                    // and postfix.
                    string[] strTemp01 = r.Split(this.TryFindResource("LAB_MESSAGE_CANNOT_DISPLAY_PROTECTED_CONTENT") as string);

                    // If the resource has no braces there is no match, the array has one element,
                    // and the TextBlock is added with no text.
                    if(strTemp01.Length >= 4)
                    {
                        try
                        {
                            t1.Inlines.Add(new Run(strTemp01[1]));
                            Hyperlink copp = new Hyperlink(new Run(strTemp01[2]));
                            copp.Click += (o, e) =>
                            {
                                Process.Start("http://support.microsoft.com/kb/976590");
                            };
                            t1.Inlines.Add(copp);
                            t1.Inlines.Add(new Run(strTemp01[3]));
                        }
                        catch(Exception e)
                        {
                            InfoTracker.CAVerDebug.Log(e.Message);
                        }
                    }
                   
                    t1.Foreground = new SolidColorBrush(Color.FromRgb(230, 230, 230));
                    Grid_Message.Children.Add(t1);
                    break;

                case EnumPreviewWarningMessage.DiskNotFound:
                    ViewModel.strHeader = this.TryFindResource("LAB_MESSAGE_DISKDISAPPEAR_TITLE") as string;
                    ViewModel.strMessage = this.TryFindResource("LAB_MESSAGE_DISKDISAPPEAR_CONTENT") as string;
                    break;
                case EnumPreviewWarningMessage.CaptureError:
                    ViewModel.strHeader = this.TryFindResource("LAB_MESSAGE_CAPTURE_ERROR_TITLE") as string;
                    ViewModel.strMessage = this.TryFindResource("LAB_MESSAGE_CAPTURE_ERROR_CONTENT") as string;
                    break;
                case EnumPreviewWarningMessage.CaptureNoSignal:
                    ViewModel.strHeader = this.TryFindResource("LAB_MESSAGE_NO_SIGNAL_TITLE") as string;
                    ViewModel.strMessage = this.TryFindResource("LAB_MESSAGE_CAPTURE_NO_SIGNAL_CONTENT") as string;
                    break;
                default:
                    // Any type without a case hides the overlay instead of showing an empty one.
                    ViewModel.bVisible = false;
                    break;
            }
        }

		/// <summary>
		/// Hides this instance.
		/// </summary>
		internal void Hide()
		{
			// Only the visible flag changes; the grid keeps its TextBlock until the next
			// ShowMessage clears it.
			ViewModel.bVisible = false;
		}
	}
}
