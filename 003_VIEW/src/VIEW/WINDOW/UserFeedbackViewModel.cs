/*
 * Backs a feedback form: two item lists with their selections, the reporter name, e-mail and
 * description text, and the visibility of the problem and suggestion sections. Choosing the
 * feedback type at index 0 shows the problem section and its label resource; any other index shows
 * the suggestion section. The three text properties strip backslashes on every set and notify
 * bIsReportButtonEnable, which allows sending only when all three are filled and the e-mail passes
 * IsValidEmail. That check first converts a non-ASCII domain to its ASCII form, then matches the
 * result against a pattern, each step under a timeout.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace VIEW.WINDOW
{
    public class UserFeedbackViewModel : VIEWMODELS.VIEWMODEL.ViewModel
    {
        private ObservableCollection<ComboBoxFeedBackItem> m_obcFeedbackItemCollect = new ObservableCollection<ComboBoxFeedBackItem>();
        private ObservableCollection<ComboBoxFeedBackItem> m_obcDeviceNameItemCollect = new ObservableCollection<ComboBoxFeedBackItem>();

        private ComboBoxFeedBackItem m_cbbxSelectedFeedbackItemCollect;
        private ComboBoxFeedBackItem m_cbbxDeviceNameItemCollect;

        /// <summary>
        /// The defaults match the index 0 choice: problem section shown, suggestion section hidden.
        /// </summary>
        private Visibility m_VisibilityProblemReport = Visibility.Visible;
        private Visibility m_VisibilityAdvice = Visibility.Collapsed;

        private bool m_bIsChecked = true;
        private int m_nSelectnumber = 0;
        private string m_strDescriptionLabel = string.Empty;
        private string m_strDescription = string.Empty;

        private string m_strReporter = "";
        private string m_strEMAIL = "";

        public UserFeedbackViewModel()
        {

        }

        public ObservableCollection<ComboBoxFeedBackItem> obcFeedbackItemCollect
        {
            get { return m_obcFeedbackItemCollect; }
            set
            {
                m_obcFeedbackItemCollect = value;
                OnPropertyChanged("obcFeedbackItemCollect");
            }
        }

        public ComboBoxFeedBackItem cbbxSelectedFeedbackItemCollect
        {
            get { return m_cbbxSelectedFeedbackItemCollect; }
            set
            {
                // Setting the same item again does nothing. Setting null stores it but leaves
                // visibility and label unchanged and raises no notification.
                if (value == m_cbbxSelectedFeedbackItemCollect)
                    return;

                m_cbbxSelectedFeedbackItemCollect = value;
                
                if (null == m_cbbxSelectedFeedbackItemCollect)
                    return;

                if (m_cbbxSelectedFeedbackItemCollect.nIndex == 0)
                {
                    VisibilityProblemReport = Visibility.Visible;
                    VisibilityAdvice = Visibility.Collapsed;
                    // TryFindResource gives null for a missing key, and the as cast gives null for
                    // a non-string resource, so the label can become null.
                    strDescriptionLabel = Application.Current.TryFindResource("LAB_MSG_PROBLEM") as string;
                }
                else
                {
                    VisibilityProblemReport = Visibility.Collapsed;
                    VisibilityAdvice = Visibility.Visible;
                    strDescriptionLabel = Application.Current.TryFindResource("LAB_MSG_SUGGESTION") as string;
                }

                OnPropertyChanged("strDescriptionLabel");
                OnPropertyChanged("cbbxSelectedFeedbackItemCollect");
            }
        }

        public ObservableCollection<ComboBoxFeedBackItem> obcDeviceNameItemCollect
        {
            get { return m_obcDeviceNameItemCollect; }
            set
            {
                m_obcDeviceNameItemCollect = value;
                OnPropertyChanged("obcDeviceNameItemCollect");
            }
        }

        public ComboBoxFeedBackItem cbbxDeviceNameItemCollect
        {
            get 
            { 
                return m_cbbxDeviceNameItemCollect; 
            }
            set
            {
                if (value == m_cbbxSelectedFeedbackItemCollect)
                    return;

                m_cbbxDeviceNameItemCollect = value;
                OnPropertyChanged("cbbxDeviceNameItemCollect");
            }
        }

        public Visibility VisibilityProblemReport
        {
            get
            {
                return m_VisibilityProblemReport;
            }
            set
            {
                m_VisibilityProblemReport = value;
                OnPropertyChanged("VisibilityProblemReport");
            }
        }

        public Visibility VisibilityAdvice
        {
            get
            {
                return m_VisibilityAdvice;
            }
            set
            {
                m_VisibilityAdvice = value;
                OnPropertyChanged("VisibilityAdvice");
            }
        }

        public bool bIsChecked
        {
            get
            {
                return m_bIsChecked;
            }
            set
            {
                m_bIsChecked = value;
                OnPropertyChanged("bIsChecked");
            }
        }

        public int nSelectnumber
        {
            get
            {
                return m_nSelectnumber;
            }
            set
            {
                m_nSelectnumber = value;
                OnPropertyChanged("nSelectnumber");
            }
        }

        public string strDescriptionLabel
        {
            get
            {
                return m_strDescriptionLabel;
            }
            set
            {
                m_strDescriptionLabel = value;
                OnPropertyChanged("strDescriptionLabel");
            }
        }

        public string strDescription
        {
            get
            {
                return m_strDescription;
            }
            set
            {
                m_strDescription = value;
                // Removing backslashes here means the stored text never contains one: "a\b" is
                // kept as "ab". A null value throws from Replace.
                m_strDescription = m_strDescription.Replace("\\", "");
                OnPropertyChanged("strDescription");
                // The send button state depends on this text, so its binding is refreshed too.
                OnPropertyChanged("bIsReportButtonEnable");
            }
        }

        public string strReporter
        {
            get
            {
                return m_strReporter;
            }
            set
            {
                m_strReporter = value;
                m_strReporter = m_strReporter.Replace("\\", "");
                OnPropertyChanged("strReporter");
                OnPropertyChanged("bIsReportButtonEnable");
            }
        }

        public string strEMAIL
        {
            get
            {
                return m_strEMAIL;
            }
            set
            {
                m_strEMAIL = value;
                m_strEMAIL = m_strEMAIL.Replace("\\", "");
                OnPropertyChanged("strEMAIL");
                OnPropertyChanged("bIsReportButtonEnable");
            }
        }

        /// <summary>
        /// Checks run in the order e-mail, reporter, description and stop at the first failure. For
        /// example, a filled reporter and description with "name@" as the e-mail still return
        /// false, because the pattern needs a domain.
        /// </summary>
        public bool bIsReportButtonEnable
        {
            get
            {
                if (0 == strEMAIL.Length || false == IsValidEmail(strEMAIL))
                    return false;

                if (0 == strReporter.Length)
                    return false;

                if (0 == strDescription.Length)
                    return false;

                return true;
            }
        }


        /// <summary>
        /// A null or empty input is rejected before any regex work.
        /// </summary>
        public bool IsValidEmail(string strIn)
        {
            bool hasError = false;
            if (String.IsNullOrEmpty(strIn))
                return false;

            // Use IdnMapping class to convert Unicode domain names.  
            try
            {
                // Replaces everything from the first @ to the end with the output of DomainMapper;
                // a run longer than 200 ms counts as invalid.
                strIn = System.Text.RegularExpressions.Regex.Replace(strIn, @"(@)(.+)$", this.DomainMapper,
                                                                     System.Text.RegularExpressions.RegexOptions.None, TimeSpan.FromMilliseconds(200));
            }
            catch (System.Text.RegularExpressions.RegexMatchTimeoutException)
            {
                return false;
            }

            if (hasError)
                return false;

            // Return true if strIn is in valid e-mail format.  
            try
            {
                return System.Text.RegularExpressions.Regex.IsMatch(strIn,
                       @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
                       @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$",
                      System.Text.RegularExpressions.RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            }
            catch (System.Text.RegularExpressions.RegexMatchTimeoutException)
            {
                return false;
            }
        }

        /// <summary>
        /// Receives the match from the first regex: group 1 is the @ and group 2 the domain. The
        /// domain is converted with IdnMapping.GetAscii; if that throws ArgumentException, the
        /// domain is kept as typed and the later pattern decides.
        /// </summary>
        private string DomainMapper(System.Text.RegularExpressions.Match match)
        {
            // IdnMapping class with default property values.  
            System.Globalization.IdnMapping idn = new System.Globalization.IdnMapping();

            string domainName = match.Groups[2].Value;
            try
            {
                domainName = idn.GetAscii(domainName);
            }
            catch (ArgumentException)
            {
            }
            return match.Groups[1].Value + domainName;
        }
    }
}
