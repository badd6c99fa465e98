/*
 * Displays a remaining-time readout whose hours, minutes and seconds are held as separate digit
 * properties, one per decimal place, plus a description text. The control sets its own DataContext
 * so its XAML can bind directly to these properties. TemplateStyle chooses which of six content
 * panels is shown. Callers split a time into digits themselves: for 125:07:42 they would set
 * HourHundreds 1, HourTens 2, HourUnits 5, MinuteTens 0, MinuteUnits 7, SecondTens 4 and
 * SecondUnits 2.
 */
using System.Windows;
using System.Windows.Controls;

namespace VIEW.USER_CONTROL
{
    public partial class RemaingTimeView : UserControl
    {
        #region Property
        /// <summary>
        /// Each digit is registered as an int dependency property that defaults to 0 and has no
        /// validation or coercion callback, so any integer is stored as given, including values
        /// above 9 or below 0. Bindings go by the registered name, such as HourHundreds, not by the
        /// field name.
        /// </summary>
        public static readonly DependencyProperty nHourHundredsProperty
            = DependencyProperty.Register("HourHundreds", typeof(int), typeof(RemaingTimeView), new PropertyMetadata(0));
        public static readonly DependencyProperty nHourTensProperty
            = DependencyProperty.Register("HourTens", typeof(int), typeof(RemaingTimeView), new PropertyMetadata(0));
        public static readonly DependencyProperty nHourUnitsProperty
            = DependencyProperty.Register("HourUnits", typeof(int), typeof(RemaingTimeView), new PropertyMetadata(0));
        public static readonly DependencyProperty nMinuteTensProperty
            = DependencyProperty.Register("MinuteTens", typeof(int), typeof(RemaingTimeView), new PropertyMetadata(0));
        public static readonly DependencyProperty nMinuteUnitsProperty
            = DependencyProperty.Register("MinuteUnits", typeof(int), typeof(RemaingTimeView), new PropertyMetadata(0));
        public static readonly DependencyProperty nSecondTensProperty
            = DependencyProperty.Register("SecondTens", typeof(int), typeof(RemaingTimeView), new PropertyMetadata(0));
        public static readonly DependencyProperty nSecondUnitsProperty
            = DependencyProperty.Register("SecondUnits", typeof(int), typeof(RemaingTimeView), new PropertyMetadata(0));
        /// <summary>
        /// The description defaults to the text "Time" until a caller or binding replaces it.
        /// </summary>
        public static readonly DependencyProperty strDescriptionProperty
            = DependencyProperty.Register("strDescription", typeof(string), typeof(RemaingTimeView), new PropertyMetadata("Time"));
        /// <summary>
        /// Backing field for TemplateStyle; the setter writes it only inside the delegate it passes
        /// on.
        /// </summary>
        private RECentral.GARVIDEX_TIME_STYLE m_emSTYLE;
        #endregion

        #region Initialization
        public RemaingTimeView()
        {
            InitializeComponent();

            // Pointing DataContext at the control itself lets the bindings in its XAML reach the
            // digit and description properties directly. A DataContext set on this instance from
            // outside would replace it.
            this.DataContext = this;
        }
        #endregion

        #region Content
        /// <summary>
        /// Each known style makes one of UserControlContent1 to UserControlContent6 visible and
        /// collapses the other five. The order is BIGHM, SMALLHM, BIGHMS, SMALLHMS, BIGHM_RED,
        /// SMALLHM_RED.
        /// </summary>
        public RECentral.GARVIDEX_TIME_STYLE TemplateStyle
        {
            get
            {
                return m_emSTYLE;
            }
            set
            {
                // The field update and the visibility changes both run inside the delegate handed
                // to InvokeIfNecessary, so the stored style and the panel shown change together.
                RECentral.CRecMain.Singleton.InvokeIfNecessary(true,
                    () =>
                    {
                        m_emSTYLE = value;
                        switch (m_emSTYLE)
                        {
                            case RECentral.GARVIDEX_TIME_STYLE.GARVIDEX_TIME_STYLE_BIGHM:
                                UserControlContent1.Visibility = Visibility.Visible;
                                UserControlContent2.Visibility = Visibility.Collapsed;
                                UserControlContent3.Visibility = Visibility.Collapsed;
                                UserControlContent4.Visibility = Visibility.Collapsed;
                                UserControlContent5.Visibility = Visibility.Collapsed;
                                UserControlContent6.Visibility = Visibility.Collapsed;
                                break;
                            case RECentral.GARVIDEX_TIME_STYLE.GARVIDEX_TIME_STYLE_SMALLHM:
                                UserControlContent1.Visibility = Visibility.Collapsed;
                                UserControlContent2.Visibility = Visibility.Visible;
                                UserControlContent3.Visibility = Visibility.Collapsed;
                                UserControlContent4.Visibility = Visibility.Collapsed;
                                UserControlContent5.Visibility = Visibility.Collapsed;
                                UserControlContent6.Visibility = Visibility.Collapsed;
                                break;
                            case RECentral.GARVIDEX_TIME_STYLE.GARVIDEX_TIME_STYLE_BIGHMS:
                                UserControlContent1.Visibility = Visibility.Collapsed;
                                UserControlContent2.Visibility = Visibility.Collapsed;
                                UserControlContent3.Visibility = Visibility.Visible;
                                UserControlContent4.Visibility = Visibility.Collapsed;
                                UserControlContent5.Visibility = Visibility.Collapsed;
                                UserControlContent6.Visibility = Visibility.Collapsed;
                                break;
                            case RECentral.GARVIDEX_TIME_STYLE.GARVIDEX_TIME_STYLE_SMALLHMS:
                                UserControlContent1.Visibility = Visibility.Collapsed;
                                UserControlContent2.Visibility = Visibility.Collapsed;
                                UserControlContent3.Visibility = Visibility.Collapsed;
                                UserControlContent4.Visibility = Visibility.Visible;
                                UserControlContent5.Visibility = Visibility.Collapsed;
                                UserControlContent6.Visibility = Visibility.Collapsed;
                                break;
                            case RECentral.GARVIDEX_TIME_STYLE.GARVIDEX_TIME_STYLE_BIGHM_RED:
                                UserControlContent1.Visibility = Visibility.Collapsed;
                                UserControlContent2.Visibility = Visibility.Collapsed;
                                UserControlContent3.Visibility = Visibility.Collapsed;
                                UserControlContent4.Visibility = Visibility.Collapsed;
                                UserControlContent5.Visibility = Visibility.Visible;
                                UserControlContent6.Visibility = Visibility.Collapsed;
                                break;
                            case RECentral.GARVIDEX_TIME_STYLE.GARVIDEX_TIME_STYLE_SMALLHM_RED:
                                UserControlContent1.Visibility = Visibility.Collapsed;
                                UserControlContent2.Visibility = Visibility.Collapsed;
                                UserControlContent3.Visibility = Visibility.Collapsed;
                                UserControlContent4.Visibility = Visibility.Collapsed;
                                UserControlContent5.Visibility = Visibility.Collapsed;
                                UserControlContent6.Visibility = Visibility.Visible;
                                break;
                            // An unlisted style still replaces the stored value but leaves every
                            // panel's visibility as it was.
                            default:
                                break;
                        }
                    }
               );
            }
        }
        /// <summary>
        /// GetValue and SetValue go through the WPF property system, so this wrapper, bindings and
        /// styles all see the same value.
        /// </summary>
        public int HourHundreds
        {
            get
            {
                return (int)GetValue(nHourHundredsProperty);
            }
            set
            {
                SetValue(nHourHundredsProperty, value);
            }
        }
        public int HourTens
        {
            get
            {
                return (int)GetValue(nHourTensProperty);
            }
            set
            {
                SetValue(nHourTensProperty, value);
            }
        }
        public int HourUnits
        {
            get
            {
                return (int)GetValue(nHourUnitsProperty);
            }
            set
            {
                SetValue(nHourUnitsProperty, value);
            }
        }
        public int MinuteTens
        {
            get
            {
                return (int)GetValue(nMinuteTensProperty);
            }
            set
            {
                SetValue(nMinuteTensProperty, value);
            }
        }
        public int MinuteUnits
        {
            get
            {
                return (int)GetValue(nMinuteUnitsProperty);
            }
            set
            {
                SetValue(nMinuteUnitsProperty, value);
            }
        }
        public int SecondTens
        {
            get
            {
                return (int)GetValue(nSecondTensProperty);
            }
            set
            {
                SetValue(nSecondTensProperty, value);
            }
        }
        /// <summary>
        /// Minutes and seconds each get two digit places and hours get three, so when every digit
        /// stays within 0 to 9 the readout can reach 999:59:59.
        /// </summary>
        public int SecondUnits
        {
            get
            {
                return (int)GetValue(nSecondUnitsProperty);
            }
            set
            {
                SetValue(nSecondUnitsProperty, value);
            }
        }
        /// <summary>
        /// The getter casts the registered string property, so it returns null if the value was set
        /// to null.
        /// </summary>
        public string strDescription
        {
            get
            {
                return (string)GetValue(strDescriptionProperty);
            }
            set
            {
                SetValue(strDescriptionProperty, value);
            }
        }
        #endregion
    }
}
