/*
 * Shows a prompt that asks the user to confirm or pick a storage folder. It works either as a
 * singleton popup from GetInstance, which starts hidden, or as a modal dialog built with the
 * constructor flags. Show refills the view model's path list with one default entry and displays
 * the window. Browse adds or reselects a folder, and Apply creates the chosen folder if needed,
 * stores it in the view model and reports it through OnFileSelected. The bDialogOpened, bHasAction
 * and bAsDialog flags decide whether losing focus or a call to Hide actually hides the window, and
 * closing the window clears the cached singleton.
 */
using HCControlLibrary;
using InfoTracker;
using System;
using System.IO;
using System.Windows;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.MESSAGE
{
    /// <summary>
    /// ChangeFolderWarningMessage.xaml 的互動邏輯
    /// </summary>
    public partial class ChangeFolderWarningMessage : Window
    {

        /// <summary>
        /// Cached window handed out by GetInstance; Window_Closed sets it back to null so a closed
        /// window is not returned again.
        /// </summary>
        static ChangeFolderWarningMessage s_Instance = null;
        static object s_InstanceLock = new object();
        internal event EventHandler<FileChangedEventArgs> OnFileSelected;
        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once an instance exists, and
        /// the inner test stops two callers from both constructing one. The instance uses the
        /// default flags, so it starts hidden and is not a dialog.
        /// </summary>
        public static ChangeFolderWarningMessage GetInstance()
        {
            if (s_Instance == null)
            {
                lock (s_InstanceLock)
                {
                    if (s_Instance == null)
                        s_Instance = new ChangeFolderWarningMessage();
                }
            }
            return s_Instance;
        }

        public ChangeFolderWarningMessage(bool _bAsDialog=false,bool _bAdjustPos=false)
        {
            this.InitializeComponent();
            bAsDialog = _bAsDialog;
            bAdjustPos = _bAdjustPos;
            bDialogOpened = false;
            bHasAction = false;
            ViewModel = new ChangeFolderViewModel();

            // A non-dialog window starts hidden and becomes visible only through Show.
            if (!bAsDialog)
              this.Visibility = System.Windows.Visibility.Hidden;
        }
        public ChangeFolderViewModel ViewModel
        {
            get { return this.DataContext as ChangeFolderViewModel; }
            set { this.DataContext = value; }
        }

        private void Button_Browser_Click(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                dialog.ShowNewFolderButton = true;

                // Opening the folder browser deactivates this window; the flag makes
                // Window_Deactivated ignore that, so the prompt is not hidden while the browser is
                // open.
                bDialogOpened = true;
                var result = dialog.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    string strPath = dialog.SelectedPath;
                    // Compares the chosen path with each listed entry as an exact string, so a
                    // folder that is already listed is reselected instead of added twice. For
                    // example, picking the default entry again just selects it.
                    foreach (ComboBoxItemString itemString in ViewModel.Paths)
                    {
                        if (itemString.Value == strPath)
                        {
                            ViewModel.cbbxPathItem = itemString;
                            bDialogOpened = false;
                            return;
                        }
                    }

                    ComboBoxItemString newItem = new ComboBoxItemString(dialog.SelectedPath);
                    ViewModel.Paths.Add(newItem);
                    ViewModel.cbbxPathItem = newItem;
                }

                bDialogOpened = false;
            }
        }

        private void Button_Apply_Click(object sender, RoutedEventArgs e)
        {
            ComboBoxItemString selectItem = ViewModel.cbbxPathItem;
            if (selectItem == null)
            {
                MessageBox.Show("ComboBox is empty.", "error", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // A missing folder is created here. Failures are only logged, and the existence check
            // below then reports them to the user.
            try
            {
                if (!Directory.Exists(selectItem.Value))
                {
                    Directory.CreateDirectory(selectItem.Value);
                }
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("error: {0}", ex);
            }


            if (Directory.Exists(selectItem.Value) == false)
            {
                MessageBox.Show("Folder is not exist.", "error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            ViewModel.strSelectedPath = selectItem.Value;

            // In dialog mode, setting DialogResult ends ShowDialog and returns true to the caller.
            if (bAsDialog)
            {
                DialogResult = true;
                Close();
            }

            // Subscribers receive the same path that was just stored in strSelectedPath.
            if (OnFileSelected != null)
            {
                OnFileSelected(this, new FileChangedEventArgs { strFilePath = selectItem.Value });
            }
            this.Visibility = System.Windows.Visibility.Hidden;
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            if (bAsDialog)
            {
                DialogResult = false;
                Close();
            }

            this.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Hides the popup when it loses focus, except while the folder browser is open or when the
        /// window is shown as a dialog.
        /// </summary>
        private void Window_Deactivated(object sender, EventArgs e)
        {
            CAVerDebug.Log("");
            if (bDialogOpened)
            {
                return;
            }

            if (bAsDialog)
            {
                return;
            }

            // The hide runs through CRecMain.Singleton.InvokeIfNecessary and calls base.Hide
            // directly, so bHasAction does not block it.
            RECentral.CRecMain.Singleton.InvokeIfNecessary(false, () =>
            {
                this.Visibility = System.Windows.Visibility.Hidden;
                base.Hide();
            }
            );
        }

        bool bDialogOpened { get; set; }
        bool bHasAction { get; set; }
        bool bAsDialog { get; set; }
        bool bAdjustPos { get; set; }

        private void Window_Closed(object sender, EventArgs e)
        {
            lock (s_InstanceLock)
            {
                s_Instance = null;
            }
        }

        /// <summary>
        /// The new keyword hides Window.Show, so this reset runs only when the call is made through
        /// a ChangeFolderWarningMessage reference. Each call clears the action flags, replaces the
        /// path list with the single default entry and selects that entry.
        /// </summary>
        new public void Show()
        {
            ViewModel.strHeader = "儲存路徑消失，請確認是否要變更為以下路徑?";
            bDialogOpened = false;
            bHasAction = false;
            this.Visibility = System.Windows.Visibility.Visible;
            ViewModel.Paths.Clear();
            ViewModel.Paths.Add(new ComboBoxItemString("D:\\RECentral"));
            ComboBox_Path.SelectedIndex = 0;
            base.Show();
        }
        new public void Hide()
        {
            // Once the user has clicked inside the window, this Hide leaves it visible until Show
            // resets the flag.
            if (bHasAction)
                return;

            this.Visibility = System.Windows.Visibility.Hidden;
            base.Hide();
        }

        private void Window_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            CAVerDebug.Log("");
            bHasAction = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Moves the dialog left and up by its own size, so its bottom-right corner lands where
            // its top-left corner was placed. For example, a 400x200 window at (800,600) moves to
            // (400,400).
            if (bAsDialog&& bAdjustPos)
            {
                this.Left -= this.ActualWidth;
                this.Top -= this.ActualHeight;
            }
        }
    }

    /// <summary>
    /// Carries the path confirmed in Button_Apply_Click to OnFileSelected handlers.
    /// </summary>
    internal class FileChangedEventArgs : EventArgs
    {
        internal string strFilePath { get; set; }
    }
}
