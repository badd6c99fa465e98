using System.Windows;
using System.Windows.Forms;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// SelectWindow (screen/region pick for screen capture) keeps here the screen under the cursor,
    /// the selected screen, the guide lines and the four dimmed margins around the picked region.
    /// </summary>
    public class SelectWindowViewModel : ViewModel
    {
        private Screen m_SelectedScreen;
        public Screen SelectedScreen
        {
            get { return m_SelectedScreen; }
            set { m_SelectedScreen = value; OnPropertyChanged("SelectedScreen"); }
        }

        private Screen m_CurrentScreen;
        public Screen CurrentScreen
        {
            get { return m_CurrentScreen; }
            set { m_CurrentScreen = value; OnPropertyChanged("CurrentScreen"); }
        }

        private Visibility m_NeedVisible;
        public Visibility NeedVisible
        {
            get { return m_NeedVisible; }
            set { m_NeedVisible = value; OnPropertyChanged("NeedVisible"); }
        }

        private int m_nLineX1;
        public int nLineX1
        {
            get { return m_nLineX1; }
            set { m_nLineX1 = value; OnPropertyChanged("nLineX1"); }
        }

        private int m_nLineX2;
        public int nLineX2
        {
            get { return m_nLineX2; }
            set { m_nLineX2 = value; OnPropertyChanged("nLineX2"); }
        }

        private int m_nLineY1;
        public int nLineY1
        {
            get { return m_nLineY1; }
            set { m_nLineY1 = value; OnPropertyChanged("nLineY1"); }
        }

        private int m_nLineY2;
        public int nLineY2
        {
            get { return m_nLineY2; }
            set { m_nLineY2 = value; OnPropertyChanged("nLineY2"); }
        }

        private int m_nCursorLineX1;
        public int nCursorLineX1
        {
            get { return m_nCursorLineX1; }
            set { m_nCursorLineX1 = value; OnPropertyChanged("nCursorLineX1"); }
        }

        private int m_nCursorLineX2;
        public int nCursorLineX2
        {
            get { return m_nCursorLineX2; }
            set { m_nCursorLineX2 = value; OnPropertyChanged("nCursorLineX2"); }
        }

        private int m_nCursorLineY1;
        public int nCursorLineY1
        {
            get { return m_nCursorLineY1; }
            set { m_nCursorLineY1 = value; OnPropertyChanged("nCursorLineY1"); }
        }

        private int m_nCursorLineY2;
        public int nCursorLineY2
        {
            get { return m_nCursorLineY2; }
            set { m_nCursorLineY2 = value; OnPropertyChanged("nCursorLineY2"); }
        }

        private int m_nTopHeight;
        public int nTopHeight
        {
            get { return m_nTopHeight; }
            set { m_nTopHeight = value; OnPropertyChanged("nTopHeight"); }
        }

        private int m_nBottomHeight;
        public int nBottomHeight
        {
            get { return m_nBottomHeight; }
            set { m_nBottomHeight = value; OnPropertyChanged("nBottomHeight"); }
        }

        private int m_nLeftWidth;
        public int nLeftWidth
        {
            get { return m_nLeftWidth; }
            set { m_nLeftWidth = value; OnPropertyChanged("nLeftWidth"); }
        }

        private int m_nRightWidth;
        public int nRightWidth
        {
            get { return m_nRightWidth; }
            set { m_nRightWidth = value; OnPropertyChanged("nRightWidth"); }
        }

        private System.Drawing.Point m_pMouseUpPoint;
        public System.Drawing.Point pMouseUpPoint
        {
            get { return m_pMouseUpPoint; }
            set { m_pMouseUpPoint = value; OnPropertyChanged("pMouseUpPoint"); }
        }

        public System.Drawing.Point m_pMouseDownPoint;
        public System.Drawing.Point pMouseDownPoint
        {
            get { return m_pMouseDownPoint; }
            set { m_pMouseDownPoint = value; OnPropertyChanged("pMouseDownPoint"); }
        }
    }
}
