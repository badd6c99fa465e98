/*
 * Loads the time-shift bar layout from its XAML and adds no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace VIEW.USER_CONTROL
{
    public partial class TimeShiftBar : UserControl
    {
        #region Initialization
        public TimeShiftBar()
        {
            InitializeComponent();
        }
        #endregion
    }
}
