using System.Windows.Controls;

namespace HCControlLibrary
{
    ///<summary>combo box of the skinned pages (keeps the ComboBox look)</summary>
    public class HCComboBox : ComboBox
    {
    }
}
