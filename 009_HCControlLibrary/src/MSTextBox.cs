using System.Windows.Controls;

namespace HCControlLibrary
{
    ///<summary>text box of the skinned pages (keeps the TextBox look)</summary>
    public class MSTextBox : TextBox
    {
    }
}
