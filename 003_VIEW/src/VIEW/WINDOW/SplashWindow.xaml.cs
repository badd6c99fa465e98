/*
 * Shows a startup splash that plays a 16-frame image animation built in code and scales its layout
 * to the screen. The constructor loads the frames into a storyboard aimed at imgAnimation and
 * subscribes to display changes. The Loaded handler starts the animation. When it completes, the
 * window sets bIsFinished, detaches and removes the storyboard, and starts a one-shot three-second
 * timer. The timer's callback swaps the first waiting text for the second.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using DorteRo.UTIL;
using Microsoft.Win32;
using RECentral;


namespace VIEW.WINDOW
{
    /// <summary>
    /// SplashWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SplashWindow : Window
    {
        #region Variable
        /// <summary>
        /// Set to true when the animation completes; nothing here resets it.
        /// </summary>
        public bool bIsFinished;
        Storyboard sbAnimation = new Storyboard();
        ObjectAnimationUsingKeyFrames KeyFrames = new ObjectAnimationUsingKeyFrames();
        /// <summary>
        /// Holds the timer so it is not garbage collected before firing; the callback sets it back
        /// to null.
        /// </summary>
        Timer m_timer = null;
        #endregion
        #region .Ctor

        public SplashWindow()
        {
            InitializeComponent();
            for (int i = 1; i <= 16; i++)
            {
                // "D2" pads the index, giving frame names ani01 through ani16.
                string strPicPath = string.Format("pack://application:,,,/RESOURCE/IMAGE/SPLASH/start_circle_panel_ani{0}.png", i.ToString("D2"));
                BitmapImage bi = new BitmapImage(new Uri(strPicPath));
                if (i == 12)
                {
                    CRecMain.Singleton.InvokeIfNecessary(true, () =>
                    {
                        CopyRight.Visibility = Visibility.Visible;
                    });
                }
                DiscreteObjectKeyFrame kf = null;
                // Frame i appears at 33*i milliseconds, so frame 1 shows at 33 ms and frame 16 at
                // 528 ms, when the animation ends.
                kf = new DiscreteObjectKeyFrame(bi, KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, 33 * i)));
                KeyFrames.KeyFrames.Add(kf);
            }
            sbAnimation.Children.Add(KeyFrames);
            Storyboard.SetTarget(KeyFrames, imgAnimation);
            Storyboard.SetTargetProperty(KeyFrames, new PropertyPath(Image.SourceProperty));
            sbAnimation.Completed += new EventHandler(sbAnimation_Completed);
            SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
            this.Closed += (o, s) => SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }
        #endregion

        #region Events

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            //1.當非正確的顯示組合發生時自動調整已取適當解析度
            //  例如: 解析度3840*2160與 4K(4096*2160)
            //2.DPI scale非100%(150%,200%)時，將Layout縮小
            double Scale = CRecMain.Singleton.ScaleAccordingScreen(this, Layout);
            // Only a scale of 1 or less is applied, so the layout is shrunk but never enlarged.
            if (Scale <= 1) //>100%(放大):沒必要去設置
            {
                ScaleTransform _Scale = new ScaleTransform(Scale, Scale);
                Layout.RenderTransform = _Scale;
            }
        }

        void OnWindowLoadedEvent(object sender, RoutedEventArgs e)
        {
            // Starts the storyboard with this window as the containing object; the target image
            // was set directly in the constructor.
            sbAnimation.Begin(this);

            double Scale = CRecMain.Singleton.ScaleAccordingScreen(this, Layout);
            if (Scale <= 1)//>100%(放大):沒必要去設置
            {
                ScaleTransform _Scale = new ScaleTransform(Scale, Scale);
                Layout.RenderTransform = _Scale;
            }

        }

        private void ChangeMessageWhenStart(object o)
        {
            CRecMain.Singleton.InvokeIfNecessary(true, () =>
            {
                WaitingText.Visibility = Visibility.Collapsed;
                WaitingText2.Visibility = Visibility.Visible;
            });

            // The timer fires only once, so its reference is dropped after the callback.
            m_timer = null;
        }

        void sbAnimation_Completed(object sender, EventArgs e)
        {
            // Due after 3000 ms with period 0, the timer fires once on a thread-pool thread. That
            // is why the callback routes its UI changes through InvokeIfNecessary.
            m_timer = new Timer(new TimerCallback(ChangeMessageWhenStart), null, 3000, 0);
            bIsFinished = true;
            Storyboard sb = sender as Storyboard;
            if (sb != null)
            {
                // The Completed handler is removed and the storyboard is stopped and removed, so
                // this handler runs once.
                sb.Completed -= new EventHandler(sbAnimation_Completed);
                sb.Stop();
                sb.Remove();
            }
        }
        #endregion
    }
}
