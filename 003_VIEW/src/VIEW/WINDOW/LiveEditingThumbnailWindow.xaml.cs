using System.Windows;
using System.Windows.Media;
using RECentral;

namespace VIEW.WINDOW
{
    /// <summary>
    /// The thumbnail of the live-editing bar (its ThumbnailWindow): CRecMain sets the picture and the time of the
    /// position the mouse points at (AP_CMD.REFLESH_THUMBNAIL_WINDOW).
    /// </summary>
    public partial class LiveEditingThumbnailWindow : Window
    {
        public LiveEditingThumbnailWindow()
        {
            InitializeComponent();
        }

        /// <summary>The position of the bar that the thumbnail shows.</summary>
        public DorteRo.ThumbnailPositionChangedEvent CurThumbnailPositionChangedEvent { get; set; }

        public void SetThumbnail(ImageSource _Image)
        {
            imgThumbnail.Source = _Image;
        }

        public void SetCurrentPosition(string _strPosition)
        {
            tbCurrentPosition.Text = _strPosition;
        }

        public void ResetThumbnailViewModel()
        {
            CurThumbnailPositionChangedEvent = null;
            imgThumbnail.Source = null;
            tbCurrentPosition.Text = string.Empty;
        }

        private void OnCutClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.LIVE_EDIT_CURRENT_CUT, this);
        }
    }
}
