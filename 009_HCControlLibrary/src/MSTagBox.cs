using System.Windows.Controls;

namespace HCControlLibrary
{
    ///<summary>tag box: the tags stand in its document as tokens with a delete button</summary>
    public class MSTagBox : RichTextBox
    {
        public MSTagBox()
        {
            // the token's delete button in the document must take clicks
            IsDocumentEnabled = true;
        }
    }
}
