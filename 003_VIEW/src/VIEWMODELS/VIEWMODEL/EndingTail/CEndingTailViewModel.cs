using System.Collections.ObjectModel;
using System.IO;
using RECentral;
using RECentral.REGISTRY;
using VIEWMODELS.VMPARAMETER;

namespace VIEWMODELS.VIEWMODEL.EndingTail
{
    /// <summary>
    /// The ending tail: an image profile (name, image path) shown over the stream when it ends.
    /// Whether it is on, the profiles and the current one live in the registry (CRegistryEndingTailProfile);
    /// obcEndingTail holds the profiles, each with its image path as Tag; cbbxEndingTail is the current one.
    /// </summary>
    public class CEndingTailViewModel : ViewModel
    {
        private ObservableCollection<ComboBoxItemData> m_obcEndingTail = new ObservableCollection<ComboBoxItemData>();
        public ObservableCollection<ComboBoxItemData> obcEndingTail
        {
            get { return m_obcEndingTail; }
            set { m_obcEndingTail = value; OnPropertyChanged("obcEndingTail"); }
        }

        private bool m_bShowWarning;
        public bool bShowWarning
        {
            get { return m_bShowWarning; }
            set { m_bShowWarning = value; OnPropertyChanged("bShowWarning"); }
        }

        private ComboBoxItemData m_cbbxEndingTail;
        public ComboBoxItemData cbbxEndingTail
        {
            get { return m_cbbxEndingTail; }
            set
            {
                m_cbbxEndingTail = value;
                if (value != null)
                {
                    CRegistryManager.Singleton.RegEndingTailProfile.SetCurrentIndex(obcEndingTail.IndexOf(value));
                }
                OnPropertyChanged("cbbxEndingTail");
                UpdateWarningState();
            }
        }

        public bool EndingTail
        {
            get { return CRegistryManager.Singleton.RegEndingTailProfile.GetEndingTailEnabled(); }
            set
            {
                CRegistryManager.Singleton.RegEndingTailProfile.SetEndingTailEnabled(value);
                OnPropertyChanged("EndingTail");
                UpdateWarningState();
            }
        }

        public CEndingTailViewModel()
        {
            RefreshEndingTailProfile(false);
        }

        /// <summary>
        /// reads the profiles again and selects the current one
        /// </summary>
        public void RefreshEndingTailProfile(bool bNotify)
        {
            CRegistryEndingTailProfile oReg = CRegistryManager.Singleton.RegEndingTailProfile;
            obcEndingTail.Clear();
            foreach (string strProfileName in oReg.GetProfile())
            {
                obcEndingTail.Add(new ComboBoxItemData() { Content = strProfileName, Tag = oReg.GetCurrentFilePath(strProfileName) });
            }

            int nIndex = oReg.GetCurrentIndex();
            m_cbbxEndingTail = (nIndex >= 0 && nIndex < obcEndingTail.Count) ? obcEndingTail[nIndex] : null;
            if (m_cbbxEndingTail == null && obcEndingTail.Count > 0)
            {
                m_cbbxEndingTail = obcEndingTail[0];
            }

            if (bNotify)
            {
                OnPropertyChanged("obcEndingTail");
                OnPropertyChanged("cbbxEndingTail");
                OnPropertyChanged("EndingTail");
            }
            UpdateWarningState();
        }

        /// <summary>
        /// a new profile from an image the user picks; it is named after the image and becomes the current one
        /// </summary>
        public void CreateProfile()
        {
            string strImage = PickImage();
            if (strImage == null)
            {
                return;
            }

            string strProfileName = Path.GetFileNameWithoutExtension(strImage);
            CRegistryEndingTailProfile oReg = CRegistryManager.Singleton.RegEndingTailProfile;
            oReg.SaveProfileInfo(strImage, strProfileName);
            oReg.SetCurrentIndex(oReg.GetProfile().IndexOf(strProfileName));
            RefreshEndingTailProfile(true);
        }

        /// <summary>
        /// the current profile takes another image
        /// </summary>
        public void ModifiyProfile()
        {
            if (cbbxEndingTail == null)
            {
                return;
            }

            string strImage = PickImage();
            if (strImage == null)
            {
                return;
            }

            CRegistryManager.Singleton.RegEndingTailProfile.SaveProfileInfo(strImage, cbbxEndingTail.Content.ToString());
            RefreshEndingTailProfile(true);
        }

        public void RemoveProfile()
        {
            if (cbbxEndingTail == null)
            {
                return;
            }

            CRegistryEndingTailProfile oReg = CRegistryManager.Singleton.RegEndingTailProfile;
            oReg.RemoveEndingTailProfileInfo(cbbxEndingTail.Content.ToString());
            oReg.SetCurrentIndex(0);
            RefreshEndingTailProfile(true);
        }

        /// <summary>
        /// warns while the ending tail is on without an image to show
        /// </summary>
        public void UpdateWarningState()
        {
            bShowWarning = EndingTail && (cbbxEndingTail == null || cbbxEndingTail.Tag == null || !File.Exists(cbbxEndingTail.Tag.ToString()));
        }

        private string PickImage()
        {
            Microsoft.Win32.OpenFileDialog oDialog = new Microsoft.Win32.OpenFileDialog();
            oDialog.Filter = "Image|*.png;*.jpg;*.jpeg;*.bmp";
            return oDialog.ShowDialog() == true ? oDialog.FileName : null;
        }
    }
}
