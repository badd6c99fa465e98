using System.Windows.Controls;

namespace HCControlLibrary
{
    ///<summary>slider bar of the skinned pages (keeps the Slider look)</summary>
    public class MSSliderBar : Slider
    {
    }
}
