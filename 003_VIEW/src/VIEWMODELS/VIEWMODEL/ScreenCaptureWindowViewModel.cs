using System.Windows;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// ScreenCaptureWindow shows its mode-select page through ModeSelectPage.
    /// </summary>
    public class ScreenCaptureWindowViewModel : ViewModel
    {
        private Visibility m_ModeSelectPage;
        public Visibility ModeSelectPage
        {
            get { return m_ModeSelectPage; }
            set { m_ModeSelectPage = value; OnPropertyChanged("ModeSelectPage"); }
        }
    }
}
