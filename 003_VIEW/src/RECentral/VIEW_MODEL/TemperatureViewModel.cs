/*
 * Polls a hardware temperature once a second and exposes it to the UI as a number, a warning flag,
 * a colour and a label. The constructor starts a thread-pool timer whose callback reads the value
 * through the control layer singleton and assigns Temperature, whose setter notifies the derived
 * properties so they recompute from the stored value. IsCelsius affects only the displayed string,
 * while the warning and colour thresholds apply to the stored value.
 */
using System;
using Controllayer;
using System.Windows;
using System.Windows.Media;

namespace RECentral.VIEW_MODEL
{
    public class TemperatureViewModel : VIEWMODELS.VIEWMODEL.ViewModel
    {
        public bool IsCelsius { get; set; }

        private int m_nTemperature;

        public string m_strDisplayeName = string.Empty;
        private string m_strDeviceName = string.Empty;
        /// <summary>
        /// Kept in a field so the timer stays referenced while this object lives, since an
        /// unreferenced System.Threading.Timer can be garbage-collected and stop firing.
        /// </summary>
        private System.Threading.Timer m_timerCheckHwTemperature;

        public TemperatureViewModel(string strDisplayName, string strDeviceName, bool isCelsius)
        {
            m_strDisplayeName = strDisplayName;
            this.DeviceName = strDeviceName;
            IsCelsius = isCelsius;

            StartTemperatureTimer();

            OnPropertyChanged("IsCelsius");
        }

        private void StartTemperatureTimer()
        {
            if (m_timerCheckHwTemperature == null)
            {
                // A due time of 0 fires the first read at once, then every 1000 ms on a
                // thread-pool thread, so Temperature is assigned off the UI thread.
                m_timerCheckHwTemperature = new System.Threading.Timer(TimerCallback_Check_HwTemperature, null, 0, 1000);
            }
        }

        public void TimerCallback_Check_HwTemperature(object State)
        {
            int nTemperature = 0;
            // The query passes the display name, not the device name; on a false return
            // Temperature keeps its previous value, which starts at 0.
            if (CControllayer.Singleton.GetHwTemperature(m_strDisplayeName, ref nTemperature))
            {          
                // Integer division truncates the raw reading: 8750 becomes 87 and 8999 becomes 89.
                Temperature = nTemperature / 100;
            }
        }

        public string CollapsedText
        {
            get
            {
                if (IsWarning)
                {

                    String strResult = Application.Current.TryFindResource("LAB_NAME_DEVICE_TEMPERATURE_HIGH") as String;

                    return strResult.Replace("%", DeviceName);
                }

                return DeviceName;
            }
        }

        public string DeviceName
        {
            get { return m_strDeviceName; }
            set
            {
                if (m_strDeviceName == value) return;

                m_strDeviceName = value;
                OnPropertyChanged("DeviceName");
                OnPropertyChanged("CollapsedText");
            }
        }

        public int Temperature
        {
            get
            {
                return m_nTemperature;
            }
            set
            {
                // Notifications go out on every tick even when the value is unchanged; IsCelsius
                // has no notifying setter, so a unit change reaches TemperatureString only at the
                // next tick.
                m_nTemperature = value;
                OnPropertyChanged("IsWarning");
                OnPropertyChanged("CollapsedText");
                OnPropertyChanged("TemperatureColor");
                OnPropertyChanged("TemperatureString");
            }
        }

        public string TemperatureString
        {
            get
            {
                if (IsCelsius)
                {
                    return Temperature.ToString();
                }
                else //Fahr = (cel * 9/5) + 32
                {
                    // Double arithmetic keeps fractions: 87 gives 188.6 and 90 gives 194.
                    return ((Temperature * 9.0 / 5.0) + 32).ToString();
                }
            }
        }

        public bool IsWarning
        {
            get
            {
                if (Temperature >= 90)
                {
                    return true;
                }

                return false;
            }
        }

        public SolidColorBrush TemperatureColor
        {
            get
            {
                //red : 90도 이상
                //yellow : 85도 이상- 89도 이하
                //white : 85도 미만
                SolidColorBrush brush = null;

                int temperature = Temperature;
                // The red threshold equals the IsWarning threshold, so the colour and the warning
                // label switch together at 90.
                if (temperature >= 90)
                {
                    brush = Brushes.Red;
                }
                else if (temperature < 90 && temperature >= 85)
                {
                    brush = Brushes.Yellow;
                }
                else
                {
                    brush = Brushes.White;
                }

                return brush;

            }
        }
    }
}
