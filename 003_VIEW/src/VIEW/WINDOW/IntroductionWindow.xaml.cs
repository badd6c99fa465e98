/*
 * Shows an onboarding overlay over a given screen area. It reveals its content with a short grow
 * animation, then plays the reverse animation and closes on Escape or a left click.
 * SetIntroElementInfo copies rectangles, the wizard message and mode flags from a
 * CIntroElementsInfo into the view model. OnLoaded later reads those values to place the window
 * and drive the animations, so SetIntroElementInfo must be called before the window loads. The
 * constructor derives an inverse DPI factor from the monitor that holds the main window, and
 * OnLoaded and the display-change handler both scale Layout by the main window's zoom. Animation
 * callbacks set the completion flags, and a background thread polls the unload flag before closing
 * the window.
 */
namespace VIEW.WINDOW
{
    using System;
    using System.CodeDom.Compiler;
    using System.Runtime.InteropServices.ComTypes;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Converters;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Shapes;
    using System.Windows.Threading;
    using InfoTracker;
    using Microsoft.Win32;
    using RECentral;
    using VIEWMODELS.VIEWMODEL;

    /// <summary>
    /// IntroductionWindow.xaml 的互動邏輯
    /// </summary>
    public partial class IntroductionWindow : Window
    {
        /// <summary>
        /// Created in the constructor before InitializeComponent and used as DataContext; every
        /// size and position the animations use is read from it.
        /// </summary>
        private IntroductionWindowViewModel vm;
        bool bIsloadAnimationComplete = false;
        /// <summary>
        /// Set by UnloadAnimationComplete and polled by the thread started in OnKeyDown or
        /// OnMouseLeftBtnDown; it starts false and is never reset to false.
        /// </summary>
        bool bIsUnloadAnimationComplete = false;
        /// <summary>
        /// Inverse of the monitor scale, e.g. 1 / 1.25 = 0.8 at 120 DPI; stays 1.0 when the scale
        /// is zero or negative.
        /// </summary>
        private double dDpiX = 1.0;
        private double dDpiY = 1.0;

        public IntroductionWindow()
        {
            vm = new IntroductionWindowViewModel();
            InitializeComponent();

            // Starts from the main window's WPF device transform, where M11 and M22 are the X and
            // Y scale, so the main window must already have a presentation source; these values
            // are kept only when its native handle is zero.
            var Matrix = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
            double dOriginalXScale = Matrix.M11;
            double dOriginalYScale = Matrix.M22;
            // When the main window has a native handle, the effective DPI of the monitor that
            // holds its window rectangle replaces the transform scale.
            IntPtr handle = new System.Windows.Interop.WindowInteropHelper(Application.Current.MainWindow).Handle;
            if(handle != IntPtr.Zero)
            {
                IntPtr h = handle;
                Win32Api.RECT MonitorRect = new Win32Api.RECT();
                Win32Api.GetWindowRect(h, ref MonitorRect);
                IntPtr hCurrentMonitor = Win32Api.MonitorFromRect(ref MonitorRect, 1);
                UInt32 dpix = 0, dpiy = 0;
                CPlusHelp.GetDpiForMonitor(hCurrentMonitor, MonitorDpiType.EffectiveDpi, ref dpix, ref dpiy);
                CAVerDebug.Log(string.Format("[TestScreen] GetDpiForMonitor EffectiveDpi dpix = {0} dpiY = {1}", dpix, dpiy));

                // Effective DPI is relative to 96, so dpix 144 gives a scale of 1.5; a DPI left at
                // 0 gives 0, which the guard below turns into 1.
                dOriginalXScale = dpix / (double)96;
                dOriginalYScale = dpiy / (double)96;
            }


            // Inverted so that multiplying by it divides by the scale; a zero or negative scale
            // falls back to 1, which avoids a division by zero. For example, scale 1.5 gives about
            // 0.667.
            dDpiX = (1.0 / (dOriginalXScale <= 0 ? 1 : dOriginalXScale));
            dDpiY = (1.0 / (dOriginalYScale <= 0 ? 1 : dOriginalYScale));

            this.DataContext = vm;
            // The real content stays hidden until the grow animation started in Onloaded finishes
            // and AnimationComplete shows it.
            GridMain.Visibility = Visibility.Collapsed;

            // SystemEvents.DisplaySettingsChanged is a static event, so the handler is detached on
            // Closed to release this window from it.
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
            this.Closed += (o, s) => SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // After a display change, reapplies the main window's zoom factor to Layout as both
            // render and layout transform, the same transforms OnLoaded sets.
            Layout.RenderTransform = new ScaleTransform(RECentral.CRecMain.Singleton.vmRecMainWindow.dZoomSize, RECentral.CRecMain.Singleton.vmRecMainWindow.dZoomSize);
            Layout.LayoutTransform = new ScaleTransform(RECentral.CRecMain.Singleton.vmRecMainWindow.dZoomSize, RECentral.CRecMain.Singleton.vmRecMainWindow.dZoomSize);
        }

        /// <summary>
        /// Runs on Loaded: places the window from the view model values filled by
        /// SetIntroElementInfo, starts the grow animation, then applies the zoom transforms.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (vm == null)
                return;

            // Top and left are multiplied by the inverse DPI factors, so a top of 400 at scale
            // 1.25 becomes 320; width and height are used unscaled.
            this.Top = vm.rtIntroWndTop * dDpiX;
            this.Left = vm.rtIntroWndLeft * dDpiY;
            this.Width = vm.rtIntroWndWidth;
            this.Height = vm.rtIntroWndHeight;

            Onloaded();

            Layout.RenderTransform = new ScaleTransform(RECentral.CRecMain.Singleton.vmRecMainWindow.dZoomSize, RECentral.CRecMain.Singleton.vmRecMainWindow.dZoomSize);
            Layout.LayoutTransform = new ScaleTransform(RECentral.CRecMain.Singleton.vmRecMainWindow.dZoomSize, RECentral.CRecMain.Singleton.vmRecMainWindow.dZoomSize);
        }

        /// <summary>
        /// Puts GridAnimation at the wizard's size and margin, anchored to the top right, and
        /// animates it over 500 ms to the full window size with zero margin.
        /// </summary>
        private void Onloaded()
        {
            GridAnimation.Width = this.vm.rtWizardWidth;
            GridAnimation.Height = this.vm.rtWizardHeight;
            GridAnimation.Margin = this.vm.rtWizardMargin;
            GridAnimation.HorizontalAlignment = HorizontalAlignment.Right;
            GridAnimation.VerticalAlignment = VerticalAlignment.Top;
            GridAnimation.Visibility = Visibility.Visible;

            // The width and height animations have no From value, so they start from the sizes
            // just assigned above; the margin animation takes its From explicitly from the margin
            // set above.
            DoubleAnimation DoubleAnimation_TargetWidth = new DoubleAnimation(this.vm.rtIntroWndWidth, TimeSpan.FromMilliseconds(500));
            DoubleAnimation DoubleAnimation_TargetHeight = new DoubleAnimation(this.vm.rtIntroWndHeight, TimeSpan.FromMilliseconds(500));
            ThicknessAnimation Thickness_TargetMargin = new ThicknessAnimation();
            Thickness_TargetMargin.From = GridAnimation.Margin;
            Thickness_TargetMargin.To = new Thickness(0, 0, 0, 0);
            Thickness_TargetMargin.Duration = TimeSpan.FromMilliseconds(500);
            // Only the height animation reports completion; all three animations share the same
            // 500 ms duration, so its end stands for the whole transition.
            DoubleAnimation_TargetHeight.Completed += AnimationComplete;
            
            // Rectangle.MarginProperty, WidthProperty and HeightProperty are the FrameworkElement
            // properties reached through Rectangle, so they apply to GridAnimation as well.
            GridAnimation.BeginAnimation(Rectangle.MarginProperty, Thickness_TargetMargin);
            GridAnimation.BeginAnimation(Rectangle.WidthProperty, DoubleAnimation_TargetWidth);
            GridAnimation.BeginAnimation(Rectangle.HeightProperty, DoubleAnimation_TargetHeight);

            Topmost = false;
        }

        /// <summary>
        /// Reverse of Onloaded: hides GridMain, resets GridAnimation to the full window size and
        /// shrinks it back to the wizard's size and margin over 500 ms. UnloadAnimationComplete
        /// then sets the flag that the closing thread waits for.
        /// </summary>
        private void OnUnloaded()
        {
            CRecMain.Singleton.InvokeIfNecessary(true, () =>
            {
                this.GridAnimation.Width = this.vm.rtIntroWndWidth;
                this.GridAnimation.Height = this.vm.rtIntroWndHeight;
                this.GridAnimation.Margin = new Thickness(0, 0, 0, 0);
                this.GridAnimation.HorizontalAlignment = HorizontalAlignment.Right;
                this.GridAnimation.VerticalAlignment = VerticalAlignment.Top;

                GridMain.Visibility = Visibility.Collapsed;
                this.GridAnimation.Visibility = Visibility.Visible;

                DoubleAnimation DoubleAnimation_TargetWidth = new DoubleAnimation((double)this.vm.rtWizardWidth, TimeSpan.FromMilliseconds(500));
                DoubleAnimation DoubleAnimation_TargetHeight = new DoubleAnimation((double)this.vm.rtWizardHeight, TimeSpan.FromMilliseconds(500));
                ThicknessAnimation Thickness_TargetMargin = new ThicknessAnimation();
                Thickness_TargetMargin.From = this.GridAnimation.Margin;
                Thickness_TargetMargin.To = this.vm.rtWizardMargin;
                Thickness_TargetMargin.Duration = TimeSpan.FromMilliseconds(500);
                DoubleAnimation_TargetHeight.Completed += UnloadAnimationComplete;

                this.GridAnimation.BeginAnimation(Rectangle.MarginProperty, Thickness_TargetMargin);
                this.GridAnimation.BeginAnimation(Rectangle.WidthProperty, DoubleAnimation_TargetWidth);
                this.GridAnimation.BeginAnimation(Rectangle.HeightProperty, DoubleAnimation_TargetHeight);
            });
        }

        /// <summary>
        /// Called when the height part of the grow animation completes: swaps the placeholder
        /// GridAnimation for the real GridMain and marks the load animation done.
        /// </summary>
        private void AnimationComplete(object sender, EventArgs e)
        {
            try
            {
                CRecMain.Singleton.InvokeIfNecessary(true, () =>
                {
                    GridMain.Visibility = Visibility.Visible;
                    GridAnimation.Visibility = Visibility.Collapsed;
                    bIsloadAnimationComplete = true;
                });
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Called when the shrink animation completes; setting bIsUnloadAnimationComplete releases
        /// the polling thread, which then closes the window. GridMain is made visible again just
        /// before that close.
        /// </summary>
        private void UnloadAnimationComplete(object sender, EventArgs e)
        {
            try
            {
                CRecMain.Singleton.InvokeIfNecessary(true, () =>
                {
                    GridMain.Visibility = Visibility.Visible;
                    GridAnimation.Visibility = Visibility.Collapsed;
                    bIsUnloadAnimationComplete = true;
                });
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Copies the layout described by Info into the view model; each Right minus Left and
        /// Bottom minus Top pair turns a rectangle into a width and height, e.g. Left 100 and Right
        /// 700 give width 600. Does nothing when vm is null.
        /// </summary>
        public void SetIntroElementInfo(CIntroElementsInfo Info)
        {
            if (vm == null)
                return;

            this.vm.rtIntroWndTop = Info.rectIntroWnd.Top;
            this.vm.rtIntroWndLeft = Info.rectIntroWnd.Left;
            this.vm.rtIntroWndWidth = Info.rectIntroWnd.Right - Info.rectIntroWnd.Left;
            this.vm.rtIntroWndHeight = Info.rectIntroWnd.Bottom - Info.rectIntroWnd.Top;

            this.vm.rtWizardLeft = Info.rectWizard.Left;
            // The wizard width comes from the message length rather than from rectWizard, at 18
            // units per character, so a 25-character message gives 450; rtWizardMargin, which both
            // animations use, is not set here.
            this.vm.rtWizardWidth = Info.strWizrdMsg.Length * 18;
            this.vm.rtWizardHeight = Info.rectWizard.Bottom - Info.rectWizard.Top;
            this.vm.strWizardMsg = Info.strWizrdMsg;

            this.vm.rtPrevWndTop = Info.rectPrevWnd.Top;
            this.vm.rtPrevWndLeft = Info.rectPrevWnd.Left;
            this.vm.rtPrevWndWidth = Info.rectPrevWnd.Right - Info.rectPrevWnd.Left;
            this.vm.rtPrevWndHeight = Info.rectPrevWnd.Bottom - Info.rectPrevWnd.Top;

            // PiP mode shows the scene and source lists and hides the device list; otherwise the
            // reverse holds. Only the rectangles of the shown lists are updated, and the others
            // keep their earlier values.
            if (Info.bIsPipMode)
            {
                this.vm.rtDeviceListVisibility = Visibility.Collapsed;

                this.vm.rtSceneListTop = Info.rectSceneList.Top;
                this.vm.rtSceneListLeft = Info.rectSceneList.Left;
                this.vm.rtSceneListWidth = Info.rectSceneList.Right - Info.rectSceneList.Left;
                this.vm.rtSceneListHeight = Info.rectSceneList.Bottom - Info.rectSceneList.Top;
                
                this.vm.rtSrcListTop = Info.rectSrcList.Top;
                this.vm.rtSrcListLeft = Info.rectSrcList.Left;
                this.vm.rtSrcListWidth = Info.rectSrcList.Right - Info.rectSrcList.Left;
                this.vm.rtSrcListHeight = Info.rectSrcList.Bottom - Info.rectSrcList.Top;

                this.vm.rtSceneListVisibility = Visibility.Visible;
                this.vm.rtSrcListVisibility = Visibility.Visible;
            }
            else
            {
                this.vm.rtSceneListVisibility = Visibility.Collapsed;
                this.vm.rtSrcListVisibility = Visibility.Collapsed;

                this.vm.rtDeviceListTop = Info.rectDeviceList.Top;
                this.vm.rtDeviceListLeft = Info.rectDeviceList.Left;
                this.vm.rtDeviceListWidth = Info.rectDeviceList.Right - Info.rectDeviceList.Left;
                this.vm.rtDeviceListHeight = Info.rectDeviceList.Bottom - Info.rectDeviceList.Top;

                this.vm.rtDeviceListVisibility = Visibility.Visible;
            }

            // A maximized window gets no border; a normal one gets a 5-unit border.
            if(Info.bIsMaxWindow == true)
            {
                vm.WinBorderThickness = new Thickness(0);
                vm.CurWinState = WindowState.Maximized;
            }
            else
            {
                vm.CurWinState = WindowState.Normal;
                vm.WinBorderThickness = new Thickness(5);
            }
        }

        /// <summary>
        /// Every key is marked handled, but only Escape starts the exit: the shrink animation
        /// begins, and a background thread checks the unload flag every 50 ms and closes the window
        /// once it is set.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            bool bQuitOnboarding = false;

            switch (e.Key)
            {
                case Key.Escape:
                    bQuitOnboarding = true;
                    break;
            }

            e.Handled = true;

            if (bQuitOnboarding)
            {
                OnUnloaded();

                // Polling runs off the UI thread so the animation can play; Close is routed back
                // through InvokeIfNecessary, and IsBackground keeps this thread from holding the
                // process open.
                new System.Threading.Thread((o) =>
                {
                    while (bIsUnloadAnimationComplete == false)
                    {
                        System.Threading.Thread.Sleep(50);
                    }
                    CRecMain.Singleton.InvokeIfNecessary(true, () =>
                    {
                        Close();
                    });
                })
                {
                    IsBackground = true
                }.Start();
            }
        }

        /// <summary>
        /// A left click anywhere ends the overlay the same way Escape does, with the same shrink
        /// animation and polling close.
        /// </summary>
        private void OnMouseLeftBtnDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            OnUnloaded();

            new System.Threading.Thread((o) =>
            {
                while (bIsUnloadAnimationComplete == false)
                {
                    System.Threading.Thread.Sleep(50);
                }
                CRecMain.Singleton.InvokeIfNecessary(true, () =>
                {
                    Close();
                });
            })
            {
                IsBackground = true
            }.Start();
        }
    }
}
