using VIEWMODELS.VIEWMODEL;

namespace DorteRo
{
    /// <summary>
    /// The live-editing slider: the time-shift slider over a LiveEditingSliderBarViewModel (with its marks).
    /// </summary>
    public class LiveEditingSliderBar : TimeShiftSliderBar
    {
        public LiveEditingSliderBar() : base(new LiveEditingSliderBarViewModel())
        {
        }

        public new LiveEditingSliderBarViewModel ViewModel
        {
            get { return DataContext as LiveEditingSliderBarViewModel; }
        }
    }
}
