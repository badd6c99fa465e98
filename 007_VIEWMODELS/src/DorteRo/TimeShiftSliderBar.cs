using System.ComponentModel;
using VIEWMODELS.VIEWMODEL;

namespace DorteRo
{
    /// <summary>
    /// The time-shift slider: the scrollable slider over a TimeShiftSliderBarViewModel. When the view model
    /// moves its scroll offset (auto scroll to the live end), the scroll viewer follows.
    /// </summary>
    public class TimeShiftSliderBar : AVerScrollableSlider
    {
        public TimeShiftSliderBar() : this(new TimeShiftSliderBarViewModel())
        {
        }

        protected TimeShiftSliderBar(TimeShiftSliderBarViewModel viewModel)
        {
            base.ViewModel = viewModel;
            viewModel.PropertyChanged += OnViewModelPropertyChanged;
        }

        public new TimeShiftSliderBarViewModel ViewModel
        {
            get { return DataContext as TimeShiftSliderBarViewModel; }
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "dScrollLeftValue")
            {
                RefreshScrollViewer();
            }
        }
    }
}
