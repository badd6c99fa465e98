using VIEWMODELS.VIEWMODEL;

namespace DorteRo
{
    /// <summary>
    /// The video editor's slider: the scrollable slider over a VideoSliderBarViewModel (with the start and end of the cut).
    /// </summary>
    public class VideoSliderBar : AVerScrollableSlider
    {
        public VideoSliderBar()
        {
            base.ViewModel = new VideoSliderBarViewModel();
        }

        public new VideoSliderBarViewModel ViewModel
        {
            get { return DataContext as VideoSliderBarViewModel; }
        }
    }
}
