/*
 * Holds the state for a dialog where the user picks a duration in hours and minutes, limited by a
 * fixed maximum and by a remaining time set from outside. Each property raises a change
 * notification so the bound view refreshes. Typed text, or text produced by the two five-minute
 * step commands, goes into CurrentTime. updateCurrentTextTime then parses it, clamps it into
 * range, stores it in CurrentTimeSpanTime, writes normalized text back and decides whether OK is
 * enabled.
 */
using System;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.WINDOW
{
    public class TimeSettingViewModel : ViewModel
    {
        /// <summary>
        /// Number of leading characters kept from TimeSpan.ToString(), which formats as hh:mm:ss,
        /// so 01:30:00 becomes 01:30.
        /// </summary>
        public int m_nMaxLength = 5;

        /// <summary>
        /// Upper bound of eight hours. Both the chosen time and the remaining time are clamped to
        /// it.
        /// </summary>
        private TimeSpan m_maxTime = TimeSpan.FromHours(8);
        public TimeSpan MaxTime
        {
            get { return m_maxTime; }
            set
            {
                m_maxTime = value;
                OnPropertyChanged("MaxTime");
            }
        }

        private TimeSpan m_currentTimeSpanTime;
        public TimeSpan CurrentTimeSpanTime
        {
            get { return m_currentTimeSpanTime; }
            set
            {
                m_currentTimeSpanTime = value;
                OnPropertyChanged("CurrentTimeSpanTime");
            }
        }

        private TimeSpan m_remainTimeSpanTime;
        public TimeSpan RemainTimeSpanTime
        {
            get { return m_remainTimeSpanTime; }
            set
            {
                m_remainTimeSpanTime = value;
                OnPropertyChanged("RemainTimeSpanTime");
            }
        }

        private string m_strRemainTime;
        public string RemainTime
        {
            get { return m_strRemainTime; }
            set
            {
                m_strRemainTime = value;
                OnPropertyChanged("RemainTime");
            }
        }


        private string m_strCurrentTime;
        public string CurrentTime
        {
            get { return m_strCurrentTime; }
            set
            {
                m_strCurrentTime = value;
                OnPropertyChanged("CurrentTime");
            }
        }

        private bool m_bIsBtnOkEnable = true;
        public bool IsBtnOkEnable
        {
            get { return m_bIsBtnOkEnable; }
            set
            {
                m_bIsBtnOkEnable = value;
                OnPropertyChanged("IsBtnOkEnable");
            }
        }

        private bool m_bIsBtnCancelEnable = true;
        public bool IsBtnCancelEnable
        {
            get { return m_bIsBtnCancelEnable; }
            set
            {
                m_bIsBtnCancelEnable = value;
                OnPropertyChanged("IsBtnCancelEnable");
            }
        }

        /// <summary>
        /// Each read builds a new command. The setter ignores its value and only raises a change
        /// notification.
        /// </summary>
        public ActionCommand cmdAddTime
        {
            get
            {
                return new ActionCommand
                {
                    CanExecuteFunc = obj => { return true; },
                    ExecuteFunc = o =>
                                  {
                                      // Steps up five minutes from the last accepted value, then
                                      // the clamp in updateCurrentTextTime applies: 07:58 becomes
                                      // 08:03 and then 08:00.
                                      var TempCurrentTime = (CurrentTimeSpanTime + TimeSpan.FromMinutes(5));
                                      CurrentTime = TempCurrentTime.ToString().Substring(0, m_nMaxLength);
                                      updateCurrentTextTime();
                                  }
                };
            }
            set
            {
                this.OnPropertyChanged("cmdAddTime");
            }
        }

        public ActionCommand cmdSubstractTime
        {
            get
            {
                return new ActionCommand
                {
                    CanExecuteFunc = obj => { return true; },
                    ExecuteFunc = o =>
                    {
                        // From 00:05 this gives 00:00, which updateCurrentTextTime raises to the
                        // one-minute floor.
                        var TempCurrentTime = (CurrentTimeSpanTime - TimeSpan.FromMinutes(5));
                        CurrentTime = TempCurrentTime.ToString().Substring(0, m_nMaxLength);
                        updateCurrentTextTime();
                    }
                };
            }
            set
            {
                this.OnPropertyChanged("cmdSubstractTime");
            }
        }

        public void updateCurrentTextTime()
        {
            bool bParseSuccess = false;

            // Text longer than five characters is rejected at once and falls to the failure
            // branch.
            if (this.CurrentTime.Length <= m_nMaxLength)
            {
                TimeSpan ClampedCurrentTimeSpanTime;

                // Appending seconds makes a bare number read as hours: 5 alone would parse as five
                // days, but 5:00 parses as five hours, and 1:3 becomes 01:03.
                var strCurrentTime = CurrentTime + ":00";

                if (TimeSpan.TryParse(strCurrentTime, out ClampedCurrentTimeSpanTime))
                {
                    // Zero or negative input is floored at one minute before the upper clamps.
                    if (ClampedCurrentTimeSpanTime.TotalMinutes <= 0)
                    {
                        ClampedCurrentTimeSpanTime = TimeSpan.FromMinutes(1);
                    }

                    CurrentTimeSpanTime = ClampedCurrentTimeSpanTime;
                    
                    // The clamps apply in order: the eight-hour maximum, then the remaining time.
                    // When the remaining time is zero the result is zero, and the check at the end
                    // disables OK.
                    if (CurrentTimeSpanTime > MaxTime)
                    {
                        CurrentTimeSpanTime = MaxTime;
                    }
                    if (CurrentTimeSpanTime > RemainTimeSpanTime)
                    {
                        CurrentTimeSpanTime = RemainTimeSpanTime;
                    }
                                       
                    this.IsBtnOkEnable = true;

                    // Rewrites the text in normalized form, so 2:5 becomes 02:05.
                    this.CurrentTime = CurrentTimeSpanTime.ToString().Substring(0, m_nMaxLength);

                    bParseSuccess = true;

                }
            }

            // On bad input OK is disabled and the text reverts to the last accepted value.
            if (!bParseSuccess)
            {
                this.IsBtnOkEnable = false;
                this.CurrentTime = CurrentTimeSpanTime.ToString().Substring(0, m_nMaxLength);
            }

            // Less than one minute remaining disables OK whatever was entered.
            if(RemainTimeSpanTime < TimeSpan.FromMinutes(1))
            {
                IsBtnOkEnable = false;
            }
        }
    }
}
