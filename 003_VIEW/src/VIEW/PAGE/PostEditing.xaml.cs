/*
 * Code-behind for a page that only builds its XAML-defined content.
 */
namespace VIEW.PAGE
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class PostEditing : Page
    {
		public PostEditing()
		{
			InitializeComponent();
		}
    }
}
