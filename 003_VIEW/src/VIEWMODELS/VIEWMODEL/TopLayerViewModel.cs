/*
 * Exposes bindable UI state that combines values stored here with live status of the main device
 * read through CRecMain.Singleton.DeviceManager. The stored properties (mode, mute, stream
 * service, link flag, modal flag) raise a notification whenever assigned. The status properties
 * keep no state and query the device manager on every read, so bindings see a change only when
 * RefreshUI raises PropertyChanged for them, and callers choose a REFRESH_UI_ACTION to limit which
 * ones are re-read.
 */
using RECentral;
using Controllayer;
using System.Windows;

namespace VIEWMODELS.VIEWMODEL
{
    class TopLayerViewModel : ViewModel
    {
        private UI_MODE m_eMode = RECentral.UI_MODE.Capture;
        public RECentral.UI_MODE eUiMode
        {
            get { return m_eMode; }
            set { m_eMode = value; OnPropertyChanged("eUiMode"); }
        }
        public System.Windows.Input.RoutedCommand ButtonClickCommand { get; set; }

        public GRAPH_INFO_STATE GraphInfoState
        {
            get
            {
                return CRecMain.Singleton.DeviceManager.GetMainGraphInfoState();
            }
        }

        /// <summary>
        /// Visible in every device state except streaming, where it stays visible only for a
        /// single-stream dump: streaming with dump on and one stream gives true, while streaming
        /// with dump off or with multistream gives false.
        /// </summary>
        public bool bShowTimeonStream
        {
            get
            {
                bool bShow = true;
                DeviceState eDeviceState = CRecMain.Singleton.DeviceManager.GetMainDeviceState();
                bool bStreamDump = CRecMain.Singleton.DeviceManager.GetStreamDump();
                bool bMultistream = CRecMain.Singleton.DeviceManager.IsMultiStream();

                switch (eDeviceState)
                {
                    case DeviceState.DeviceStateStreaming:
                        if (!bStreamDump || bMultistream)
                            bShow = false;
                        break;
                }

                return bShow;
            }
        }

        bool m_bIsUnMute = false;
        public bool bIsUnMute
        {
            get { return m_bIsUnMute; }
            set { m_bIsUnMute = value; OnPropertyChanged("bIsUnMute"); }
        }

        public DeviceState DeviceState
        {
            get
            {
                return CRecMain.Singleton.DeviceManager.GetMainDeviceState();
            }
        }

        public bool bIsRecording
        {
            get
            {
                bool bRecording = false;
                // With no main device view model this reports false; bIsStreaming and
                // eBtnAnimation fall back the same way, to false and PREVIEW.
                DeviceInfoViewModel viewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (viewModel != null)
                    bRecording = viewModel.IsRecording;

                return bRecording;
            }
        }

        public bool bIsStreaming
        {
            get
            {
                bool bStreaming = false;
                DeviceInfoViewModel viewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (viewModel != null)
                    bStreaming = viewModel.IsStreaming;

                return bStreaming;
            }
        }
        string m_strStreamService = string.Empty;
        public string strStreamService
        {
            get { return m_strStreamService; }
            set { m_strStreamService = value; OnPropertyChanged("strStreamService"); }
        }
        bool m_bHttpLink = true;
        public bool bHttpLink
        {
            get { return m_bHttpLink; }
            set { m_bHttpLink = value; OnPropertyChanged("bHttpLink"); }
        }

        /// <summary>
        /// The default UNKNOWN matches no case, so a call without an argument raises nothing.
        /// </summary>
        public void RefreshUI(REFRESH_UI_ACTION _refreshUI = REFRESH_UI_ACTION.UNKNOWN)
        {
            switch (_refreshUI)
            {
                case REFRESH_UI_ACTION.REFRESH_ALL:
						OnPropertyChanged("DeviceState");
						OnPropertyChanged("GraphInfoState");
						OnPropertyChanged("bIsRecording");
						OnPropertyChanged("bIsStreaming");
						OnPropertyChanged("eBtnAnimation");
						OnPropertyChanged("bLockRecBtn");
						OnPropertyChanged("bShowTimeonStream");
						break;
				// Stream and device-state refreshes also re-raise bShowTimeonStream because its
				// result depends on both the device state and the streaming setup; a record
				// refresh leaves it alone.
				case REFRESH_UI_ACTION.REFRESH_STREAM:
						OnPropertyChanged("bIsStreaming");
						OnPropertyChanged("bShowTimeonStream");
						break;
				case REFRESH_UI_ACTION.REFRESH_RECORD:
						OnPropertyChanged("bIsRecording");
						break;
				case REFRESH_UI_ACTION.REFRESH_GRAPH_INFO:
						OnPropertyChanged("GraphInfoState");
						break;
				case REFRESH_UI_ACTION.REFRESH_DEVICE_STATE:
						OnPropertyChanged("DeviceState");
						OnPropertyChanged("bShowTimeonStream");
						break;
				case REFRESH_UI_ACTION.REFRESH_ANIMATION_BUTTON:
					OnPropertyChanged("eBtnAnimation");
					break;
            }
        }

        /// <summary>
        /// The getter reads another view model's flag; the setter ignores the assigned value and
        /// only raises the notification, so any assignment serves as a request to re-read it.
        /// </summary>
        public bool bIsShowExportProgressBar
        {
            get { return CRecMain.Singleton.vmLiveEditExportProgressBar.bIsShowExportProgressBar; }
            set { OnPropertyChanged("bIsShowExportProgressBar"); }
        }

		bool m_bIsDoModal = false;
		public bool bIsDoModal
        {
			get { return m_bIsDoModal; }
			set { m_bIsDoModal = value; OnPropertyChanged("bIsDoModal"); }
        }

        public AnimationButton eBtnAnimation
        {
            get
            {
                AnimationButton eBtnAnimation = AnimationButton.PREVIEW;

                DeviceInfoViewModel viewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (viewModel != null)
                    eBtnAnimation = viewModel.eBtnAnimation;

                return eBtnAnimation;
            }
        }
    }
}
