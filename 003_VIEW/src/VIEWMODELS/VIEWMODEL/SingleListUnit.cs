using System.Windows;
using RECentral;
using VIEW.MDI;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// One capture device in the capture page's single-mode source list; EditSingleSource opens its setting dialog.
    /// </summary>
    public class SingleListUnit : ViewModel
    {
        private string m_strDisplayName;
        public string strDisplayName
        {
            get { return m_strDisplayName; }
            set { m_strDisplayName = value; OnPropertyChanged("strDisplayName"); }
        }

        public override string ToString()
        {
            return strDisplayName;
        }

        public void EditSingleSource()
        {
            SingleSettingDialog dlg = new SingleSettingDialog();
            dlg.UpdateViewModel(strDisplayName, new CMdiSettingDialogViewModel());
            dlg.Owner = Application.Current.MainWindow;
            dlg.ShowDialog();
            dlg.removeViewModel();
        }
    }
}
