/*
 * Implements a horizontally scrolling timeline slider. Its value is the scroll offset plus the
 * pointer's X, clamped to the slider width, and a floating thumbnail window previews the hovered
 * position. Mouse handlers on the panel and the thumb update the view model and raise
 * OnValueChanged, OnRightButtonClick and OnThumbnailPositionChanged. A background CThread woken by
 * m_mouseMoveEvent shows the thumbnail window through the dispatcher once the pointer settles, and
 * a 200 ms timer re-arms the flag that throttles preview updates. OnLoaded starts the thread, the
 * view model subscription and the timer, and OnUnloaded undoes all three.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using VIEWMODELS.VIEWMODEL;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Windows.Media;
using DorteRo;

namespace DorteRo
{
    /// <summary>
    /// Interaction logic for AVerScrollableSlider.xaml
    /// </summary>
    public partial class AVerScrollableSlider : UserControl
    {
        /// <summary>
        /// Records whether the recording brush is applied, so OnRecordStartTimeChanged only swaps
        /// brushes when RecordStartTime gains or loses a value.
        /// </summary>
        private bool m_bAnimationVisible = false;

        /// <summary>
        /// Thread-pool timer, started on load, that sets m_bUpdateThumbWndContent back to true
        /// every 200 ms.
        /// </summary>
        private Timer m_timerUpdateThumbWndContent = null;
        /// <summary>
        /// Throttle flag: a mouse move may raise a thumbnail position change only while this is
        /// true, and it clears the flag when it does.
        /// </summary>
        private bool m_bUpdateThumbWndContent = true;
        private Point m_mousePoint = new Point(-1, -1);

        /// <summary>
        /// Set by a left press or a move with the left button down, cleared on mouse up; while set,
        /// thumb hover image changes are suppressed.
        /// </summary>
        private bool bDraging = false;

        /// <summary>
        /// Guards creation and stopping of the watcher thread, so load and unload cannot race on
        /// the field.
        /// </summary>
        private readonly object m_CheckThumbnailDisplayThreadLock = new object();
        private CThread m_CheckThumbnailDisplayThread = null;

        /// <summary>
        /// Signalled by every mouse move and by mouse enter; it wakes the watcher thread's waits.
        /// </summary>
        private AutoResetEvent m_mouseMoveEvent = new AutoResetEvent(false);

        /// <summary>
        /// Read from the watcher thread, hence volatile; set on mouse enter and cleared only when
        /// MouseLeave decides the pointer has left both the panel and the thumbnail window.
        /// </summary>
        private volatile bool m_bMouseInside = false;

        private Window m_AncestorWindow = null;
        private Window m_ThumbnailWindow = null;
        private Border m_ThumbnailComponent = null;

        public AVerScrollableSlider()
        {
            InitializeComponent();
            // Each instance creates its own view model; ViewModel returns null if DataContext is
            // later replaced with another type.
            DataContext = new DorviTecScrollableSliderBarViewModel();
        }

        ~AVerScrollableSlider()
        {
        }

        public DorviTecScrollableSliderBarViewModel ViewModel
        {
            get
            {
                if (DataContext != null)
                {
                    // The as cast yields null rather than throwing when the context is of a
                    // different type.
                    return DataContext as DorviTecScrollableSliderBarViewModel;
                }
                return null;
            }

            set
            {
                DataContext = value;
            }
        }

        /// <summary>
        /// Duration, CurrentPosition, RecordingPosition and Marks register empty change callbacks,
        /// so their values are only stored here and are not forwarded to the view model.
        /// </summary>
        public static readonly DependencyProperty DurationProperty = DependencyProperty.Register(
            "Duration",
            typeof(TimeSpan),
            typeof(AVerScrollableSlider),
            new PropertyMetadata(default(TimeSpan),
                                 (DependencyObject o, DependencyPropertyChangedEventArgs a) =>
                                 {
                                 }));

        public static readonly DependencyProperty CurrentPositionProperty = DependencyProperty.Register(
                                                                            "CurrentPosition",
                                                                            typeof(TimeSpan),
                                                                            typeof(AVerScrollableSlider),
                                                                            new PropertyMetadata(default(TimeSpan),
                                                                                                 (DependencyObject o, DependencyPropertyChangedEventArgs a) =>
                                                                                                 {
                                                                                                 }));

        public static readonly DependencyProperty RecordingPositionProperty = DependencyProperty.Register(
                                                                            "RecordingPosition",
                                                                            typeof(TimeSpan),
                                                                            typeof(AVerScrollableSlider),
                                                                            new PropertyMetadata(default(TimeSpan),
                                                                                                 (DependencyObject o, DependencyPropertyChangedEventArgs a) =>
                                                                                                 {
                                                                                                 }));

        public static readonly DependencyProperty MarksProperty = DependencyProperty.Register(
            "Marks",
            typeof(ObservableCollection<TimeSpan>),
            typeof(AVerScrollableSlider),
            new PropertyMetadata(null,
                                 (DependencyObject o, DependencyPropertyChangedEventArgs a) =>
                                 {
                                 }));

        /// <summary>
        /// The callback copies the new value through the CLR setter, so bound changes also reach
        /// ViewModel.bThumbHidden; setting the same value again raises no second change, so this
        /// does not recurse.
        /// </summary>
        public static readonly DependencyProperty bThumbHiddenProperty = DependencyProperty.Register(
            "bThumbHidden",
            typeof(bool),
            typeof(AVerScrollableSlider),
            new PropertyMetadata(false,
                                    (DependencyObject o, DependencyPropertyChangedEventArgs a) =>
                                    {
                                        ((AVerScrollableSlider)o).bThumbHidden = (bool)a.NewValue;
                                    }));

        /// <summary>
        /// Same pattern: a bound change is mirrored into ViewModel.SliderRange.
        /// </summary>
        public static readonly DependencyProperty SliderRangeProperty = DependencyProperty.Register(
            "SliderRange",
            typeof(Thickness),
            typeof(AVerScrollableSlider),
            new PropertyMetadata(default(Thickness),
                                    (DependencyObject o, DependencyPropertyChangedEventArgs a) =>
                                    {
                                        ((AVerScrollableSlider)o).SliderRange = (Thickness)a.NewValue;
                                    }));

        public TimeSpan Duration
        {
            get
            {
                return (TimeSpan)GetValue(DurationProperty);
            }
            set
            {
                SetValue(DurationProperty, value);
            }
        }

        public TimeSpan CurrentPosition
        {
            get
            {
                return (TimeSpan)GetValue(CurrentPositionProperty);
            }
            set
            {
                SetValue(CurrentPositionProperty, value);
            }
        }

        public TimeSpan RecordingPosition
        {
            get
            {
                return (TimeSpan)GetValue(RecordingPositionProperty);
            }
            set
            {
                SetValue(RecordingPositionProperty, value);
            }
        }

        public ObservableCollection<TimeSpan> Marks
        {
            get
            {
                return (ObservableCollection<TimeSpan>)GetValue(MarksProperty);
            }
            set
            {
                SetValue(MarksProperty, value);
            }
        }

        public bool bThumbHidden
        {
            get
            {
                return (bool)GetValue(bThumbHiddenProperty);
            }
            set
            {
                // Needs a view model in DataContext; the view model is updated before the
                // dependency property.
                ViewModel.bThumbHidden = value;
                SetValue(bThumbHiddenProperty, value);
            }
        }

        public Thickness SliderRange
        {
            get
            {
                return (Thickness)GetValue(SliderRangeProperty);
            }
            set
            {
                ViewModel.SliderRange = value;
                SetValue(SliderRangeProperty, value);
            }
        }

        public event EventHandler<ValueChangedEvent> OnValueChanged;
        public event EventHandler<ValueChangedEvent> OnRightButtonClick;
        public event EventHandler<ThumbnailPositionChangedEvent> OnThumbnailPositionChanged;
        /// <summary>
        /// Applies the view model's stored horizontal offset to the scroll viewer, the reverse of
        /// what Refresh copies.
        /// </summary>
        internal void RefreshScrollViewer()
        {
            SliderScrollViewer.ScrollToHorizontalOffset(ViewModel.dScrollLeftValue);
        }

        internal double GetScrollActualWidth()
        {
            return SliderScrollViewer.ActualWidth;
        }

        /// <summary>
        /// Starts the three pieces of background behaviour; OnUnloaded stops each of them.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            DorviTecDebug.Log("+");
            StartCheckThumbnailDisplayThread();
            ViewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ViewModel_PropertyChanged);
            FiredUpdateThumbWndContentTimer(true);
            DorviTecDebug.Log("-");
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            DorviTecDebug.Log("+");
            StopCheckThumbnailDisplayThread();
            // A new delegate with the same target and method compares equal, so this removes the
            // handler added in OnLoaded.
            ViewModel.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ViewModel_PropertyChanged);
            // Passing false only disposes the timer and creates no new one.
            FiredUpdateThumbWndContentTimer(false);
            DorviTecDebug.Log("-");

        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only RecordStartTime changes are handled; all other view model notifications are
            // ignored.
            if (e.PropertyName == "RecordStartTime")
            {
                OnRecordStartTimeChanged();
            }
        }

        private void OnRecordStartTimeChanged()
        {
            // Example: RecordStartTime goes from null to a value, so true differs from the stored
            // false and BRUSH_RECORDING is applied; a later change to another non-null time
            // returns early.
            bool bAnimationVisible = ViewModel.RecordStartTime.HasValue;
            if (bAnimationVisible == m_bAnimationVisible)
            {
                return;
            }

            m_bAnimationVisible = bAnimationVisible;

            if (m_bAnimationVisible)
            {
                ViewModel.GradientBrush = TelreNorViewModel.BRUSH_RECORDING;
            }
            else
            {
                ViewModel.GradientBrush = TelreNorViewModel.BRUSH_TIMESHIFT;
            }
        }


        /// <summary>
        /// Writes dValue before raising, so handlers read the new value from the view model; a
        /// repeated value, such as dragging without horizontal movement, raises nothing.
        /// </summary>
        private void FireValueChanged(double dValue)
        {
            if (ViewModel.dValue == dValue)
            {
                return;
            }

            ViewModel.dValue = dValue;

            ValueChangedEvent obj = new ValueChangedEvent();
            obj.sliderValue.sliderViewModel = ViewModel;
            obj.sliderValue.nValue = dValue;
            EventHandler<ValueChangedEvent> handler = OnValueChanged;

            if (null != handler)
            {
                handler(this, obj);
            }
        }

        /// <summary>
        /// Raises OnRightButtonClick with the clicked position; unlike FireValueChanged it does not
        /// store the value in the view model.
        /// </summary>
        private void FireRightButtonClick(double dValue)
        {
            ValueChangedEvent obj = new ValueChangedEvent();
            obj.sliderValue.sliderViewModel = ViewModel;
            obj.sliderValue.nValue = (int)dValue;
            EventHandler<ValueChangedEvent> handler = OnRightButtonClick;

            if (null != handler)
            {
                handler(this, obj);
            }
        }

        /// <summary>
        /// Used both to update the preview (bVisible true) and to report hiding with value 0
        /// (bVisible false).
        /// </summary>
        private void FireThubnailPositionChanged(double dValue, bool bVisible)
        {
            ThumbnailPositionChangedEvent obj = new ThumbnailPositionChangedEvent();
            obj.sliderValue.sliderViewModel = ViewModel;
            obj.sliderValue.nValue = dValue;
            // Updates the thumbnail time text from sliderValue.Time with the "g" format before
            // handlers run.
            ViewModel.strThumbnailTime = String.Format("{0:g}", obj.sliderValue.Time);
            obj.bVisible = bVisible;
            EventHandler<ThumbnailPositionChangedEvent> handler = OnThumbnailPositionChanged;

            if (null != handler)
            {
                handler(this, obj);
            }
        }

        private void ThumbPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DorviTecDebug.Log("MouseDown, ButtonState={0}, ChangedButton={1}, ClickCount={2}", e.ButtonState, e.ChangedButton, e.ClickCount);
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                if (e.ChangedButton == MouseButton.Left)
                {
                    // The position is taken relative to the scroll viewer so that GetValue can add
                    // the scroll offset.
                    Point newMousePoint = e.GetPosition(SliderScrollViewer);
                    FireValueChanged(GetValue(newMousePoint));
                    // Capturing the mouse keeps routing moves and the button release to this
                    // element while the drag goes outside it.
                    Mouse.Capture(sender as UIElement);
                    bDraging = true;

                    ViewModel.ThumbImage = DorviTecScrollableSliderBarViewModel.THUMB_IMAGE_PRESS;
                    e.Handled = true;
                }
                else
                {
                    // Any non-left button reports its position through OnRightButtonClick without
                    // starting a drag.
                    Point newMousePoint = e.GetPosition(SliderScrollViewer);
                    FireRightButtonClick(GetValue(newMousePoint));
                }
            }
        }

        /// <summary>
        /// The setter ignores assignments equal to the current value.
        /// </summary>
        public bool bUpdateThumbWndContent
        {
            get { return m_bUpdateThumbWndContent; }
            set
            {
                if (m_bUpdateThumbWndContent == value)
                    return;
                m_bUpdateThumbWndContent = value;
            }
        }
        /// <summary>
        /// Runs on a thread-pool thread, not the UI thread, and only re-arms the flag.
        /// </summary>
        private void TimerLimitMouseMove_Tick(object sender)
        {
            if (bUpdateThumbWndContent == false)
            {
                bUpdateThumbWndContent = true;
            }
        }
        /// <summary>
        /// Always disposes any existing timer first, so calling with true restarts the timer and
        /// repeated calls never leave two running.
        /// </summary>
        private void FiredUpdateThumbWndContentTimer(bool _bFired)
        {
            if (m_timerUpdateThumbWndContent != null)
            {
                m_timerUpdateThumbWndContent.Dispose();
                m_timerUpdateThumbWndContent = null;
            }

            if (_bFired == false)
            {
                return;
            }

            // Due time 0 and period 200 ms re-arm the flag at once and then every 200 ms. Example:
            // moves every 10 ms produce about one preview update per 200 ms.
            m_timerUpdateThumbWndContent = new Timer(TimerLimitMouseMove_Tick, null, 0, 200);
        }
        private void ThumbPanel_MouseMove(object sender, MouseEventArgs e)
        {
            Point newMousePoint = e.GetPosition(SliderScrollViewer);

            // A move with the left button down changes the value like a click; FireValueChanged
            // drops duplicates.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                FireValueChanged(GetValue(newMousePoint));
                bDraging = true;
                ViewModel.ThumbImage = DorviTecScrollableSliderBarViewModel.THUMB_IMAGE_PRESS;
                e.Handled = true;
            }
            // Wakes the watcher thread on every move, whether dragging or hovering.
            m_mouseMoveEvent.Set();

            // Keeps the preview marker within the visible width: an X of -15 becomes 0, and an X
            // beyond dScrollActualWidth becomes that width.
            ViewModel.ThumbnailPosition = new Thickness(Math.Min(Math.Max(newMousePoint.X, 0), ViewModel.dScrollActualWidth), 0, 0, 0);
            

            // Preview updates are sent only while the thumbnail is already shown; showing it is
            // left to the watcher thread.
            if (ViewModel.ThumbnailVisibility == Visibility.Visible && ThumbnailWindow != null && ThumbnailWindow.IsVisible)
            {
                if (bUpdateThumbWndContent == true)
                {
                    bUpdateThumbWndContent = false;
                    FireThubnailPositionChanged(GetValue(newMousePoint), true);
                }
            }
            try
            {
                if (ThumbnailComponent != null)
                {
                    ThumbnailComponent.Visibility = Visibility.Visible;
                    if (ThumbnailWindow != null)
                    {
                        if (ThumbnailWindow.IsVisible)
                        {
                            // TransformToDevice.M11 is the main window's horizontal device-pixel
                            // scale, so dpi is 96 at 100% and 144 at 150%.
                            Matrix m = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
                            double dpi = m.M11 * 96.0;
                            Point point = this.PointToScreen(new Point(0, 0));
                            // PointToScreen gives device pixels, and multiplying by 96/dpi
                            // converts them to window units. Example at 144 dpi: screen Y 600
                            // becomes 400, so Top = 400 - Height + 20 and the window sits above
                            // the slider with 20 units of overlap. Left centres the window on the
                            // pointer, shifted 5 units.
                            ThumbnailWindow.Top = point.Y * 96.0 / dpi - ThumbnailWindow.Height + 20d;
                            ThumbnailWindow.Left = point.X * 96.0 / dpi + e.GetPosition(this).X - ThumbnailWindow.Width / 2.0 + 5;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {

            }

            if (bDraging) // 在計算拖拉時不判斷是否要顯示出縮圖
                return;

            // Outside a drag, re-checks whether the pointer is over the thumb to pick the thumb
            // image.
            RefreshThumbImage(e);

        }

        /// <summary>
        /// Marks the pointer as inside and wakes the watcher, so a steady hover can show the
        /// preview.
        /// </summary>
        private void ThumbPanel_MouseEnter(object sender, MouseEventArgs e)
        {
            m_bMouseInside = true;
            m_mouseMoveEvent.Set();
        }

        private void ThumbPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            // Without a thumbnail window the leave is ignored, and m_bMouseInside stays true.
            if (ThumbnailWindow == null)
            {
                return;
            }

            // The thumbnail window's MouseLeave is also routed here by InitThumbnailWnd. Both
            // positions are read so that moving from the panel up into the preview keeps it open.
            Point ThumbPanelPos = Mouse.GetPosition(ThumbPanel);
            Point ThumbWindowPos = Mouse.GetPosition(ThumbnailWindow);

            // The preview stays open only while the pointer's X lies inside both the panel and
            // window widths, and its Y is above row 33 of the panel and below the window's top
            // edge; any other position hides it.
            if (ThumbPanelPos.X <= 0 || ThumbPanelPos.X >= ThumbPanel.ActualWidth || ThumbPanelPos.Y >= 33   //滑桿位置
                || ThumbWindowPos.X <= 0 || ThumbWindowPos.X >= ThumbnailWindow.ActualWidth || ThumbWindowPos.Y <= 0)       //縮圖窗範圍
            {
                m_bMouseInside = false;
                ViewModel.ThumbnailVisibility = Visibility.Hidden;
                if (ThumbnailWindow != null)
                {
                    if (ThumbnailWindow.IsVisible)
                    {
                        ThumbnailWindow.Visibility = Visibility.Hidden;
                    }
                }
                // Reports the hiding with value 0 and bVisible false.
                FireThubnailPositionChanged(0, false);
            }
        }

        //计算滑块是否需要改变size
        public void Refresh()
        {
            // Does nothing while hidden. Otherwise it copies the viewer's current offset and width
            // into the view model before the view model recalculates, since GetValue and the
            // marker clamping read these copies.
            if (!IsVisible)
            {
                return;
            }

            ViewModel.dScrollLeftValue = SliderScrollViewer.HorizontalOffset;
            ViewModel.dScrollActualWidth = SliderScrollViewer.ActualWidth;

            ViewModel.Refresh();

        }

        /// <summary>
        ///  当前滑块位置
        /// </summary>
        /// <param name="mousePoint"></param>
        /// <returns></returns>
        private double GetValue(Point mousePoint)
        {
            // Converts a viewer-relative point to a slider value clamped to [0, dSliderWidth].
            // Example with width 1000: offset 300 and X 50 give 350; offset 0 and X -20 give 0;
            // offset 980 and X 40 give 1000.
            return Math.Min(Math.Max(0, ViewModel.dScrollLeftValue + mousePoint.X), ViewModel.dSliderWidth);
            
        }

        private void ThumbPanel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Releases the capture taken on the left press and ends the drag before the thumb
            // image is re-checked.
            Mouse.Capture(null);
            bDraging = false;

            RefreshThumbImage(e);
        }

        /// <summary>
        /// 鼠标放在滑块上，图片状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Thumb_MouseEnter(object sender, MouseEventArgs e)
        {
            // During a drag the pressed image is kept.
            if (bDraging)
                return;
            ViewModel.ThumbImage = DorviTecScrollableSliderBarViewModel.THUMB_IMAGE_MOUSEOVER;
        }

        /// <summary>
        /// 鼠标离开时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Thumb_MouseLeave(object sender, MouseEventArgs e)
        {
            if (bDraging)
                return;
            ViewModel.ThumbImage = DorviTecScrollableSliderBarViewModel.THUMB_IMAGE_NORMAL;
        }

        /// <summary>
        /// Thumb events are forwarded to the panel handlers, so pressing or moving over the thumb
        /// behaves as it does over the panel.
        /// </summary>
        private void Thumb_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ThumbPanel_MouseDown(sender, e);
        }

        private void Thumb_MouseMove(object sender, MouseEventArgs e)
        {
            ThumbPanel_MouseMove(sender, e);
        }

        private void Thumb_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ThumbPanel_MouseUp(sender, e);
        }

        /// <summary>
        /// Creates the watcher only once; a second call while it runs does nothing.
        /// </summary>
        private void StartCheckThumbnailDisplayThread()
        {
            lock (m_CheckThumbnailDisplayThreadLock)
            {
                if (m_CheckThumbnailDisplayThread == null)
                {
                    // Background worker at above-normal priority with no extra wait handle.
                    m_CheckThumbnailDisplayThread = new CThread(true, ThreadPriority.AboveNormal, delegate(CThread thread)
                    {
                        while (true)
                        {
                            // First waits on the mouse-move event with an infinite timeout, so the
                            // thread idles until the pointer enters or moves.
                            thread.Sleep(-1, m_mouseMoveEvent);

                            // Then keeps repeating one-second waits on the same event until Sleep
                            // returns -1; the log text below shows that the thumbnail is then
                            // shown because the pointer has stayed more than a second.
                            while (thread.Sleep(1000, m_mouseMoveEvent) != -1)
                            {
                            }

                            // A leave during the wait clears m_bMouseInside, so no preview is
                            // shown.
                            if (m_bMouseInside)
                            {
                                // Window and view model changes are marshalled to the UI thread
                                // with BeginInvoke, which does not block the worker.
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    DorviTecDebug.Log("Stay more then 1 second. Show thumbnail.");
                                    ViewModel.ThumbnailVisibility = Visibility.Visible;
                                    try
                                    {
                                        if (ThumbnailComponent != null && ThumbnailWindow != null)
                                        {
                                            ThumbnailComponent.Visibility = Visibility.Visible;
                                            Matrix m = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
                                            double dpi = m.M11 * 96.0;
                                            Point point = this.PointToScreen(new Point(0, 0));

                                            ThumbnailWindow.Top = point.Y * 96.0 / dpi - ThumbnailWindow.Height + 20d;
                                            ThumbnailWindow.Left = point.X * 96.0 / dpi + Mouse.GetPosition(this).X - ThumbnailWindow.Width / 2.0 + 5;
                                            // After positioning, the window is resized to the
                                            // component's size plus 8 units of width.
                                            ThumbnailWindow.Width = ThumbnailComponent.ActualWidth + 8;
                                            ThumbnailWindow.Height = ThumbnailComponent.ActualHeight;
                                            if (!ThumbnailWindow.IsVisible)
                                            {
                                                ThumbnailWindow.Show();
                                            }
                                            // Sends the first preview for the marker position
                                            // stored by the last mouse move.
                                            FireThubnailPositionChanged(GetValue(new Point(ViewModel.ThumbnailPosition.Left, 0)), true);
                                        }
                                    }
                                    catch (System.Exception ex)
                                    {

                                    }
                                    
                                }
                                ));
                            }
                        }
                    }, (WaitHandle)null);
                    m_CheckThumbnailDisplayThread.Start(false, ApartmentState.MTA);
                }
            }
        }

        private void StopCheckThumbnailDisplayThread()
        {
            lock (m_CheckThumbnailDisplayThreadLock)
            {
                if (m_CheckThumbnailDisplayThread != null)
                {
                    // The field is cleared whether or not a thread existed, so a later load starts
                    // a fresh watcher.
                    m_CheckThumbnailDisplayThread.Stop(true);
                }
                m_CheckThumbnailDisplayThread = null;
            }
        }

        /// <summary>
        /// Hit-tests the pointer against the Thumb's bounds to choose the mouse-over or the normal
        /// image; the right and bottom edges count as outside.
        /// </summary>
        private void RefreshThumbImage(MouseEventArgs e)
        {
            Point relatedThumb = e.GetPosition(Thumb);
            DorviTecDebug.Log("relatedThumb={0}", relatedThumb);

            if (relatedThumb.X >= 0 && relatedThumb.X < Thumb.ActualWidth && relatedThumb.Y >= 0 && relatedThumb.Y < Thumb.ActualHeight)
            {
                DorviTecDebug.Log("MouseOver Thumb!");
                ViewModel.ThumbImage = DorviTecScrollableSliderBarViewModel.THUMB_IMAGE_MOUSEOVER;

            }
            else
            {
                DorviTecDebug.Log("MouseLeave Thumb!");
                ViewModel.ThumbImage = DorviTecScrollableSliderBarViewModel.THUMB_IMAGE_NORMAL;
            }
        }

        public Window AncestorWindow
        {
            get
            {
                return m_AncestorWindow;
            }
            set
            {
                m_AncestorWindow = value;
            }
        }

        /// <summary>
        /// Assigning a window first closes and detaches any previous one, then wires the new one;
        /// assigning null just closes the old one.
        /// </summary>
        public Window ThumbnailWindow
        {
            get { return m_ThumbnailWindow; }
            set
            {
                if (m_ThumbnailWindow != null)
                {
                    this.DestoryTuhmbnailWnd();
                }

                m_ThumbnailWindow = value;

                InitThumbnailWnd();
            }
        }

        /// <summary>
        /// Does nothing unless both the window and ThumbnailComponent are set, so
        /// ThumbnailComponent must be assigned first. Hooking MouseLeave lets leaving the preview
        /// hide it as leaving the panel does, and the window shares this control's view model.
        /// </summary>
        public void InitThumbnailWnd()
        {
            if (m_ThumbnailWindow != null && ThumbnailComponent != null)
            {
                ThumbnailWindow.Width = ThumbnailComponent.ActualWidth;
                ThumbnailWindow.Height = ThumbnailComponent.ActualHeight;
                ThumbnailWindow.MouseLeave += new MouseEventHandler(ThumbPanel_MouseLeave);
                ThumbnailWindow.DataContext = ViewModel;
            }
        }

        /// <summary>
        /// Unhooks the handler, clears the data context and closes the window before dropping the
        /// reference.
        /// </summary>
        public void DestoryTuhmbnailWnd()
        {
            if (m_ThumbnailWindow != null)
            {
                m_ThumbnailWindow.MouseLeave -= new MouseEventHandler(ThumbPanel_MouseLeave);
                m_ThumbnailWindow.DataContext = null;
                m_ThumbnailWindow.Close();
                m_ThumbnailWindow = null;
            }
        }

        public Border ThumbnailComponent
        {
            get { return m_ThumbnailComponent; }
            set { m_ThumbnailComponent = value; }
        }


        private void SliderScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
        }

    }
    /// <summary>
    /// Event data carrying the slider's view model and the position value.
    /// </summary>
    public class ValueChangedEvent : EventArgs
    {
        public SliderValue sliderValue = new SliderValue();
    }

    /// <summary>
    /// Adds whether the preview is being shown or hidden.
    /// </summary>
    public class ThumbnailPositionChangedEvent : ValueChangedEvent
    {
        public bool bVisible { get; set; }
    }
}
