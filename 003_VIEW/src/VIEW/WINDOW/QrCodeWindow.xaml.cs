/*
 * Shows a draggable window that hides instead of closing and keeps the width-to-height ratio it
 * had when it loaded. The ratio is captured in Window_Loaded, and OnRenderSizeChanged uses it to
 * adjust the other dimension whenever one of them changes.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Input;

namespace VIEW.WINDOW
{
    /// <summary>
    /// QrCodeWindow.xaml 的互動邏輯
    /// </summary>
    public partial class QrCodeWindow : Window
    {
        public QrCodeWindow()
        {
            InitializeComponent();
        }

        #region 按鈕按一下
        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            // Hiding keeps the instance usable, whereas a WPF window that has been closed cannot
            // be shown again.
            Visibility = Visibility.Hidden;
        }
        #endregion

        void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private double aspectRatio;
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            aspectRatio = this.ActualWidth / this.ActualHeight;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // Before Loaded, the ratio is still 0, so resizes are left alone and no division by
            // zero occurs.
            if (aspectRatio <= 0)
                return;
            // With a ratio of 1.25, widening to 500 sets the height to 400; a height change to 400
            // sets the width back to 500.
            if (sizeInfo.WidthChanged)
                this.Height = sizeInfo.NewSize.Width / aspectRatio;
            else
                this.Width = sizeInfo.NewSize.Height * aspectRatio;
        }
    }
}
