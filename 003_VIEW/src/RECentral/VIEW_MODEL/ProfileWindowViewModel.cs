using RECentral.REGISTRY;
using VIEWMODELS.VIEWMODEL;

namespace RECentral.VIEW_MODEL
{
    /// <summary>
    /// ProfileWindow (stream quality profile): RemoveQualityProfile deletes the quality profile strQualityProfileName
    /// of the stream profile strProfileName of the device strDeviceDisplayName.
    /// </summary>
    public class ProfileWindowViewModel : ViewModel
    {
        private string m_strDeviceDisplayName;
        public string strDeviceDisplayName
        {
            get { return m_strDeviceDisplayName; }
            set { m_strDeviceDisplayName = value; OnPropertyChanged("strDeviceDisplayName"); }
        }

        private string m_strProfileName;
        public string strProfileName
        {
            get { return m_strProfileName; }
            set { m_strProfileName = value; OnPropertyChanged("strProfileName"); }
        }

        private string m_strQualityProfileName;
        public string strQualityProfileName
        {
            get { return m_strQualityProfileName; }
            set { m_strQualityProfileName = value; OnPropertyChanged("strQualityProfileName"); }
        }

        public bool RemoveQualityProfile()
        {
            if (string.IsNullOrEmpty(strProfileName) || string.IsNullOrEmpty(strQualityProfileName))
            {
                return false;
            }
            return CRegistryManager.Singleton.RegProfileInfo.RemoveProfileInfo(strDeviceDisplayName, strProfileName,
                CRegistryProfile.CATEGORY.STREAMQUALITY, strQualityProfileName);
        }
    }
}
