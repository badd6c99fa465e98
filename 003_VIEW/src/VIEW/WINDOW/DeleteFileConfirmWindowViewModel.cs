/*
 * Bindable state for the delete confirmation window: the file text and thumbnail raise change
 * notifications when set, and the window assigns the click command once.
 */
using System.Windows.Input;
using System.Windows.Media.Imaging;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.WINDOW
{
    public class DeleteFileConfirmWindowViewModel : ViewModel
    {
        private BitmapImage m_imgThumbnail = null;
        private string m_strFileInfo = "";

        public DeleteFileConfirmWindowViewModel()
        {

        }

        /// <summary>
        /// Raises no change notification, so it must be set before this object becomes a
        /// DataContext.
        /// </summary>
        public RoutedCommand ClickCommand
        {

            get;
            set;
        }

        public string FileInfo
        {
            get
            {
                return m_strFileInfo;
            }
            set
            {
                m_strFileInfo = value;
                OnPropertyChanged("FileInfo");
            }
        }

        public BitmapImage Thumbnail
        {
            get
            {
                return m_imgThumbnail;
            }

            set
            {
                m_imgThumbnail = value;
                OnPropertyChanged("Thumbnail");

            }
        }
    }
}
