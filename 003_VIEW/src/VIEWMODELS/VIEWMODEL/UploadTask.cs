using MgrControllayer;
using SharedSDKParam = MgrControllayer.SharedSDKParam;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// One file being uploaded to a sharing site, as the upload list (FileUploadManagementViewModel.taskList) shows it.
    /// UploadState holds a SharedSDKParam.FILE_UPLOAD_STATE; Progress (percent) follows CurrentUploadSize against TotalSize.
    /// </summary>
    public class UploadTask : ViewModel
    {
        private string m_FileName;
        public string FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; OnPropertyChanged("FileName"); }
        }

        private SharedSDKParam.GARVIDEX_SHARED_WEB m_SharedWeb;
        public SharedSDKParam.GARVIDEX_SHARED_WEB SharedWeb
        {
            get { return m_SharedWeb; }
            set { m_SharedWeb = value; OnPropertyChanged("SharedWeb"); }
        }

        private SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR m_Error;
        public SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR Error
        {
            get { return m_Error; }
            set { m_Error = value; OnPropertyChanged("Error"); }
        }

        private int m_UploadState;
        public int UploadState
        {
            get { return m_UploadState; }
            set { m_UploadState = value; OnPropertyChanged("UploadState"); }
        }

        private double m_Bitrate;
        public double Bitrate
        {
            get { return m_Bitrate; }
            set { m_Bitrate = value; OnPropertyChanged("Bitrate"); }
        }

        private double m_TotalSize;
        public double TotalSize
        {
            get { return m_TotalSize; }
            set { m_TotalSize = value; OnPropertyChanged("TotalSize"); }
        }

        private int m_Progress;
        public int Progress
        {
            get { return m_Progress; }
            set { m_Progress = value; OnPropertyChanged("Progress"); }
        }

        private double m_CurrentUploadSize;
        public double CurrentUploadSize
        {
            get { return m_CurrentUploadSize; }
            set
            {
                m_CurrentUploadSize = value;
                OnPropertyChanged("CurrentUploadSize");
                if (TotalSize > 0)
                {
                    Progress = (int)(value * 100 / TotalSize);
                }
            }
        }
    }
}
