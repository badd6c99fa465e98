using System.ComponentModel;

namespace SETTINGPAGE.SELFDEFINE.ITEMS
{
    /// <summary>
    /// A database folder in the settings page's list, with the icon that marks the one in use.
    /// </summary>
    public class DataBaseItem : INotifyPropertyChanged
    {
        private string m_strPath = string.Empty;
        private string m_strImg = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;

        public string strPath
        {
            get { return m_strPath; }
            set { m_strPath = value; OnPropertyChanged("strPath"); }
        }

        public string Img
        {
            get { return m_strImg; }
            set { m_strImg = value; OnPropertyChanged("Img"); }
        }

        private void OnPropertyChanged(string strName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(strName));
        }
    }
}
