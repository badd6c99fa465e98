using System.Windows.Controls;

namespace VIEW.USER_CONTROL
{
    /// <summary>
    /// One hardware temperature of the capture page's list (CCapturePageViewModel.obcTemperature).
    /// </summary>
    public class TemperatureUserControl : UserControl
    {
    }
}
