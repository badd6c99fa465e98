/*
 * Extends the time-shift slider with an ordered list of marks on the track, each mark linked to
 * the one before it through PreviousBlock. The constructor seeds one hidden mark at three days'
 * worth of pixels, and that mark is kept as the last entry: the proximity check skips it,
 * RemoveAllMarks keeps it, and each Duration assignment zeroes its block width. AddOrRemoveMark
 * either removes an existing nearby mark or inserts the new one in position order.
 * VideoBackgroundVisibility reports whether any mark exists besides that last one.
 */
using DorteRo;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
namespace VIEWMODELS.VIEWMODEL
{
    public class LiveEditingSliderBarViewModel : TimeShiftSliderBarViewModel
    {
        public LiveEditingSliderBarViewModel()
        {
            SliderValue newBlock = new SliderValue();
            newBlock.sliderViewModel = this;
            newBlock.MarkVisibility = Visibility.Hidden;
            // Virtual call during construction, while bOnePage is still false, so the fixed scale
            // applies: 4320 minutes × 30 = 129600 px, well beyond the 1800 px of the default
            // one-hour maximum.
            newBlock.nValue = this.TimeSpanToPixel(TimeSpan.FromDays(3));
            newBlock.ParentViewModel = this;
            m_Marks.Add(newBlock);
        }

        /// <summary>
        /// Repeats the base reset steps instead of calling the base method, then drops every mark
        /// except the last.
        /// </summary>
        public override void Reset()
        {
            CurrentTimePosition = TimeSpan.Zero;
            Duration = TimeSpan.Zero;
            ThumbPosition = new Thickness();

            TimeText = null;
            RemoveAllMarks();
        }

        public override TimeSpan Duration
        {
            get
            {
                return base.Duration;
            }
            set
            {
                base.Duration = value;
                // Runs on every assignment, even when the base setter saw no change.
                if (Marks.Count > 0)
                {
                    Marks[Marks.Count - 1].nBlockWidth = 0;
                }
            }
        }

        private double m_MaximalValueInActual = 100;
        public double MaximalValueInActual
        {
            get
            {
                return m_MaximalValueInActual;
            }
            set 
            {
                if (m_MaximalValueInActual == value)
                {
                    return;
                }
                m_MaximalValueInActual = value;
                this.OnPropertyChanged("MaximalValueInActual");
            }
        }

        private ObservableCollection<SliderValue> m_Marks = new ObservableCollection<SliderValue>();
        public ObservableCollection<SliderValue> Marks
        {
            get
            {
                return m_Marks;
            }
            set 
            {
                if (m_Marks == value)
                {
                    return;
                }
                this.m_Marks = value;
                this.OnPropertyChanged("Marks");
            }
        }

        public Visibility VideoBackgroundVisibility
        {
            get
            {
                // A count above one means at least one mark exists besides the kept last one.
                if (Marks.Count > 1)
                {
                    return Visibility.Hidden;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
            set
            {
                this.OnPropertyChanged("VideoBackgroundVisibility");
            }
        }

        public bool AddOrRemoveMark (SliderValue newMark)
        {
            try
            {
                // Locks whichever collection instance m_Marks holds at this moment; replacing
                // Marks also changes the lock object.
                lock (m_Marks)
                {
                    int nInsertIndex = -1;
                    for (int i = 0; i < Marks.Count; ++i)
                    {
                        // A new mark within 5 px of an existing mark, other than the last one,
                        // toggles that mark off. Example: with marks at 100 and 129600, a new mark
                        // at 103 removes the mark at 100 and nothing is inserted.
                        if (i != Marks.Count - 1 && Math.Abs(newMark.nValue - Marks[i].nValue) <= 5)
                        {
                            SliderValue toRemove = Marks[i];
                            Marks.RemoveAt(i);

                            if (Marks.Count > 0)
                            {
                                // The removed index was never the last one, so Marks[i] is now its
                                // successor. A visible film background passes to that successor,
                                // and its PreviousBlock is relinked to the new neighbour, or to
                                // null at the front.
                                SliderValue removedNext = Marks[i];
                                if (toRemove.FilmBlockBackgroundVisibility == Visibility.Visible)
                                {
                                    removedNext.FilmBlockBackgroundVisibility = Visibility.Visible;
                                }

                                if (i < m_Marks.Count)
                                {
                                    if (i > 0)
                                    {
                                        Marks[i].PreviousBlock = Marks[i - 1];
                                    }
                                    else
                                    {
                                        Marks[i].PreviousBlock = null;
                                    }

                                }
                            }

                            // Returning here still runs the finally block, so
                            // VideoBackgroundVisibility is raised for removals too.
                            return false;
                        }

                        // The first mark with a larger value is the insertion point. That mark
                        // takes the new mark as its predecessor and passes it its film background
                        // state. Example: a mark at 200 goes at index 1, after 100 and before
                        // 129600.
                        if (newMark.nValue < m_Marks[i].nValue)
                        {
                            SliderValue next = m_Marks[i];
                            nInsertIndex = i;
                            next.PreviousBlock = newMark;
                            newMark.FilmBlockBackgroundVisibility = next.FilmBlockBackgroundVisibility;
                            break;
                        }
                    }
                    // No larger mark was found, so the new mark is appended after the kept last
                    // mark.
                    if (nInsertIndex == -1)
                    {
                        nInsertIndex = m_Marks.Count;
                    }

                    if (nInsertIndex > 0)
                    {
                        SliderValue prev = m_Marks[nInsertIndex - 1];
                        newMark.PreviousBlock = prev;
                    }

                    newMark.ParentViewModel = this;
                    m_Marks.Insert(nInsertIndex, newMark);
                }
            }
            catch (Exception e)
            {
                // Any exception is only logged, and the method still returns true.
                DorviTecDebug.Log("error: {0}", e);
            }
            finally
            {
                OnPropertyChanged("VideoBackgroundVisibility");
            }

            return true;
        }

        /// <summary>
        /// Don't use Marks.Clear();
        /// We have to keep the last mark which is mark of Recording Position.
        /// We can not clean all the Marks after recording.
        /// </summary>
        public void RemoveAllMarks()
        {
            lock(m_Marks)
            {
                while (m_Marks.Count > 1)
                {
                    m_Marks.RemoveAt(0);
                }

                // After the loop, index 0 holds the former last mark; this needs at least one
                // mark, which the constructor supplies.
                m_Marks[0].PreviousBlock = null;
                m_Marks[0].FilmBlockBackgroundVisibility = Visibility.Visible;
            }
        }
    }
}
