using System.Windows;
using RECentral;
using VIEW.MDI;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// One source (an MDI child) of the current scene in the capture page's source list, by its place in the scene
    /// and the name shown for it; EditMdiChild opens its setting dialog.
    /// </summary>
    public class SourceListUnit : ViewModel
    {
        private int m_nChildIndex;
        public int nChildIndex
        {
            get { return m_nChildIndex; }
            set { m_nChildIndex = value; OnPropertyChanged("nChildIndex"); }
        }

        private string m_strTitleName;
        public string strTitleName
        {
            get { return m_strTitleName; }
            set { m_strTitleName = value; OnPropertyChanged("strTitleName"); }
        }

        public override string ToString()
        {
            return strTitleName;
        }

        /// <summary>
        /// the setting dialog of this source, as the edit button of the child itself opens it
        /// </summary>
        public void EditMdiChild()
        {
            MdiChild child = CRecMain.Singleton.ManagerPIP.GetMdiChild(nChildIndex);
            SceneSourceViewModel vmSceneSource = CRecMain.Singleton.vmSceneSourceViewModel;
            if (child == null || vmSceneSource == null)
            {
                return;
            }

            if (vmSceneSource.MdiDialog == null)
            {
                vmSceneSource.MdiDialog = new MdiSettingDialog();
            }
            MdiSettingDialog dlg = vmSceneSource.MdiDialog;
            dlg.StartMdiSettingDialog(child);
            dlg.Owner = Application.Current.MainWindow;
            dlg.ShowDialog();
            if (PIP_TYPE.TEXT_MARQUEE != child.PIPType)
            {
                child.UpdateMdiChild();
            }
            vmSceneSource.MdiDialog = new MdiSettingDialog();
        }
    }
}
