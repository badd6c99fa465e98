/*
 * Gives the rest of the program one shared object through which it reaches each group of registry
 * settings. Some getters return accessors that this manager creates and holds in fields: device,
 * audio device, scene template, the two streaming services, webcam and ending tail. The other
 * getters hand back those classes' own Singleton instances, so the manager keeps no state for
 * them. The static field builds the one shared manager, and its field initializers build the owned
 * accessors at that moment.
 */
using InfoTracker;
using Microsoft.Win32;

namespace RECentral.REGISTRY
{
    public class CRegistryManager
    {
        /// <summary>
        /// Returns the instance created by the static initializer below; no locking is needed
        /// because the runtime runs that initializer once.
        /// </summary>
        public static CRegistryManager Singleton
        {
            get { return m_registryMgr; }
        }

        /// <summary>
        /// Forwards to the class's own singleton instead of a field, so any manager instance
        /// returns the same profile accessor.
        /// </summary>
        public CRegistryProfile RegProfileInfo
        {
            get { return CRegistryProfile.Singleton; }
        }

        public CRegistryDevice RegDeviceInfo
        {
            get { return m_RegDevInfo; }
        }

        public CRegistryAudioDevice RegAudioDevInfo
        {
            get { return m_RegAudioDevInfo; }
        }

        public CRegistryConfig RegConfig
        {
            get { return CRegistryConfig.Singleton; }
        }

        public CRegistrySettingPage RegSettingPage
        {
            get { return CRegistrySettingPage.Singleton; }
        }

        public CRegistryUploadFileProfile RegUploadFileProfileInfo
        {
            get { return CRegistryUploadFileProfile.Singleton; }
        }

        public RegistrySearchFile RegSearchFile
        {
            get { return RegistrySearchFile.Singleton; }
        }

        public CRegistrySceneTempate RegSceneTemplate
        {
            get { return m_RegSceneTemplate; }
        }

        public CRegistryStreamYoutube RegStreamYoutube
        {
            get { return m_RegStreamYoutube; }
        }

        public CRegistryStreamFacebook RegStreamFacebook
        {
            get { return m_RegStreamFacebook; }
        }

        public CRegistryWebcam RegWebcamInfo
        {
            get { return m_RegWebcamInfo; }
        }

        public CRegistryEndingTailProfile RegEndingTailProfile
        {
            get { return m_RegEndingTailProfile; }
        }
        /// <summary>
        /// Field initializers run inside the constructor, so these accessors are ready before
        /// Singleton first returns; a separately constructed manager would get its own copies of
        /// them.
        /// </summary>
        private CRegistryDevice m_RegDevInfo = new CRegistryDevice();
        private CRegistryAudioDevice m_RegAudioDevInfo = new CRegistryAudioDevice();

        private CRegistrySceneTempate m_RegSceneTemplate = new CRegistrySceneTempate();
        private CRegistryStreamYoutube m_RegStreamYoutube = new CRegistryStreamYoutube();
        private CRegistryStreamFacebook m_RegStreamFacebook = new CRegistryStreamFacebook();
        private CRegistryWebcam m_RegWebcamInfo = new CRegistryWebcam();
        private CRegistryEndingTailProfile m_RegEndingTailProfile = new CRegistryEndingTailProfile();

        /// <summary>
        /// Built once per type load; this is the object every Singleton read returns.
        /// </summary>
        private static CRegistryManager m_registryMgr = new CRegistryManager();
    }
}
