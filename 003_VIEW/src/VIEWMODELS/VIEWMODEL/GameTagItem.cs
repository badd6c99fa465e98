using System.Collections.ObjectModel;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// A node of the management page's game-tag tree: All files (Level 0), a game or Uncategorized (1), a sub tag (2);
    /// Parent is the name of the node above.
    /// </summary>
    public class GameTagItem : ViewModel
    {
        private string m_Name;
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; OnPropertyChanged("Name"); }
        }

        private string m_Parent;
        public string Parent
        {
            get { return m_Parent; }
            set { m_Parent = value; OnPropertyChanged("Parent"); }
        }

        private int m_Level;
        public int Level
        {
            get { return m_Level; }
            set { m_Level = value; OnPropertyChanged("Level"); }
        }

        // open, so that a game or sub tag can be chosen from the code (the page selects the remembered tag)
        private bool m_IsExpanded = true;
        public bool IsExpanded
        {
            get { return m_IsExpanded; }
            set { m_IsExpanded = value; OnPropertyChanged("IsExpanded"); }
        }

        private bool m_IsSelected;
        public bool IsSelected
        {
            get { return m_IsSelected; }
            set { m_IsSelected = value; OnPropertyChanged("IsSelected"); }
        }

        public ObservableCollection<GameTagItem> Items { get; } = new ObservableCollection<GameTagItem>();
    }
}
