using System.Windows.Controls;

namespace HCControlLibrary
{
    ///<summary>image that takes mouse events (keeps the Image look)</summary>
    public class HCImage : Image
    {
    }
}
