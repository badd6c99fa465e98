/*
 * A modal error or warning pop-up with two buttons and a close button. ShowWindow picks which icon
 * element to show, fills in the title and text, and blocks in ShowDialog. It returns true only
 * when the left button closed the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RECentral4_Installer.View.WINDOWS
{
    public enum POPWINDOW_Type { ERROR = 0, WARNING };

    /// <summary>
    /// PopUpWindow.xaml 的互動邏輯
    /// </summary>
    public partial class PopUpWindow : Window
    {
        /// <summary>
        /// Public and false by default. Only OnLeftButtonClick sets it to true.
        /// </summary>
        public bool bIsLeftClick = false;
        public PopUpWindow()
        {
            // Any exception from InitializeComponent is caught and discarded, so the constructor
            // always returns.
            try
            {
                InitializeComponent();
            }
            catch (Exception) { }
        }

        public bool ShowWindow( POPWINDOW_Type type, string title = "" , string word = "")
        {
            // Any type other than ERROR, which means WARNING, shows MWarning.
            if(type == POPWINDOW_Type.ERROR)
            {
                MWarning.Visibility = Visibility.Collapsed;
                MError.Visibility = Visibility.Visible;
            }
            else
            {
                MWarning.Visibility = Visibility.Visible;
                MError.Visibility = Visibility.Collapsed;
            }

            // A null or empty title or word leaves the text already in the element unchanged.
            if (!string.IsNullOrEmpty(title))
            {
                MTitle.Text = title;
            }

            if (!string.IsNullOrEmpty(word))
            {
                MWord.Text = word;
            }
            ShowDialog();

            return bIsLeftClick;
        }
        private void OnLeftButtonClick(object sender, RoutedEventArgs e)
        {
            this.bIsLeftClick = true;
            this.Close();
        }

        private void OnRightButtonClick(object sender, RoutedEventArgs e)
        {
            this.bIsLeftClick = false;
            this.Close();  
        }

        /// <summary>
        /// Closing counts the same as the right button, so ShowWindow returns false.
        /// </summary>
        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            this.bIsLeftClick = false;
            this.Close();
        }

    }
}
