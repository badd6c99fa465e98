/*
 * Shows one chosen root folder as a tree of its non-hidden, non-system subfolders and reports
 * folder changes to listeners. Roots are added as DirectoryInfoViewModel entries to a
 * DirectoryCollectionViewModel kept in the control's resources. When the combo box selection adds
 * an entry, the tree is cleared and rebuilt eagerly, with GetItem and ExploreDirectories calling
 * each other down the whole subtree. Selecting a tree item pushes its full path onto a history
 * stack and raises OnChangeDirectoryEvent on a thread-pool thread; root changes are raised the
 * same way, and both share one lock. Public methods that touch tree items do so inside
 * CRecMain.Singleton.InvokeIfNecessary and find items with depth-first searches on an exact
 * FullName match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using System.Threading;
using System.Windows;
using System.Windows.Controls;

using VIEWMODELS.VIEWMODEL;
using RECentral;
using InfoTracker;

namespace VIEW.USER_CONTROL
{
    /// <summary>
    /// Interaction logic for DirectoryTreeView.xaml
    /// </summary>
    public partial class DirectoryTreeView : UserControl
    {
        #region Constructors

            public DirectoryTreeView ()
            {
                this.InitializeComponent();
            }

        #endregion Constructors

        #region Methods

            /// <summary>
            /// Counts the entries in the root collection, returning 0 rather than throwing when the
            /// resource view model or its collection is missing.
            /// </summary>
            public int GetDirectoryCount ()
            {
                int iRet = 0;
                if ( vmDirectoryCollections != null &&
                     vmDirectoryCollections.DirectoryCollection != null )
                {
                    iRet = vmDirectoryCollections.DirectoryCollection.Count;
                }
                return iRet;
            }

            /// <summary>
            /// Reads the path from the selected item's Tag, which GetItem and NewDirectory set to
            /// the item's DirectoryInfo; an empty string means nothing is selected or the Tag holds
            /// something else.
            /// </summary>
            public string GetCurrentDirectory ()
            {
                string strRet = "";
                if ( treeView.SelectedItem != null )
                {
                    HCControlLibrary.HCTreeItem TreeItem = treeView.SelectedItem as HCControlLibrary.HCTreeItem;
                    if ( TreeItem != null )
                    {
                        DirectoryInfo info = TreeItem.Tag as DirectoryInfo;
                        if ( info != null )
                        {
                            strRet = info.FullName;
                        }
                    }
                }
                return strRet;
            }

            /// <summary>
            /// Searches each top-level item depth-first for an exact FullName match, so case and
            /// trailing separators must agree; SearchDirectory expands every ancestor of the match
            /// so it is visible. When nothing matches, the first non-null top-level item is
            /// selected instead and true is still returned, so true does not mean strDir was found.
            /// History and events follow from the selection change, not from this method itself.
            /// </summary>
            public bool SetCurrentDirectory ( string strDir )
            {
                bool bRet = false;

                CRecMain.Singleton.InvokeIfNecessary( true, () =>
                                                                {
                                                                    foreach ( HCControlLibrary.HCTreeItem Item in treeView.Items )
                                                                    {
                                                                        if ( Item != null )
                                                                        {
                                                                            bRet = SearchDirectory( Item, strDir );
                                                                            if ( bRet )
                                                                            {
                                                                                break;
                                                                            }
                                                                        }
                                                                    }
                                                        
                                                                    if ( !bRet )
                                                                    {
                                                                        foreach ( HCControlLibrary.HCTreeItem Item in treeView.Items )
                                                                        {
                                                                            if ( Item != null )
                                                                            {
                                                                                // The chained assignment sets IsSelected and stores
                                                                                // true in bRet in one step.
                                                                                bRet = Item.IsSelected = true;
                                                                                break;
                                                                            }
                                                                        }
                                                                    }
                                                                } );

                return bRet;
            }

            /// <summary>
            /// The top of m_stackHistory is the current folder, so two pops are needed: the first
            /// discards it and the second yields the folder before it. For example, with history A,
            /// B, C (C on top), C and B are popped and B is selected again, and selecting it pushes
            /// B back, leaving A, B. At least two entries are required, so a lone current folder is
            /// never popped.
            /// </summary>
            public bool SetPreviousDirectory ()
            {
                bool bRet = false;
                if (
                        m_stackHistory != null 
                    &&  m_stackHistory.Count() > 1 
                   )
                {
                    //First pop to remove the current directory.
                    m_stackHistory.Pop();
                    SetCurrentDirectory( m_stackHistory.Pop() );
                }
                return bRet;
            }

            /// <summary>
            /// Gives the number of folders SetPreviousDirectory can step back through, not counting
            /// the current one; an empty history gives -1.
            /// </summary>
            public int GetHistoryCount ()
            {
                return m_stackHistory.Count () - 1;
            }

            public string GetCurrentRoot ()
            {
                return null;
            }

            /// <summary>
            /// Finds the root entry whose strPath equals strRoot exactly and makes it SelectedVm.
            /// Null, empty or unknown paths change nothing.
            /// </summary>
            public bool SetCurrentRoot ( string strRoot )
            {
                bool bRet = false;

                if (
                        strRoot != null
                    &&  !strRoot.Equals( string.Empty )
                    &&  vmDirectoryCollections != null
                   )
                {
                    foreach ( var vCurr in vmDirectoryCollections.DirectoryCollection )
                    {
                        if ( vCurr.strPath.Equals( strRoot ) )
                        {
                            vmDirectoryCollections.SelectedVm = vCurr;
                            break;
                        }
                    }
                    
                }
                return bRet;
            }

            /// <summary>
            /// Adds an entry to the root collection only when the folder exists; the tree itself is
            /// built later, when the entry is selected. No duplicate check is made, so the same
            /// path can be added more than once.
            /// </summary>
            public bool AddRoot ( String strPath )
            {
                CAVerDebug.Log( "+ path={0}", strPath  );
                bool bRet = false;

                if ( Directory.Exists( strPath ) )
                {
                    var dInfo = new DirectoryInfo( strPath );
                    if ( dInfo != null )
                    {
                        DirectoryInfoViewModel vNew = new DirectoryInfoViewModel();
                        vNew.DirectoryInfo = dInfo;
                        vmDirectoryCollections.DirectoryCollection.Add( vNew );

                        bRet = true;
                    }
                }

                CAVerDebug.Log( "- Return={0}", bRet );
                return bRet;
            }

            /// <summary>
            /// Finds the first item, depth-first, whose FullName equals strDir and removes it from
            /// its parent item, taking its whole subtree with it. A match whose Parent is not an
            /// HCTreeItem is left in place, and the search moves on to the next top-level item.
            /// </summary>
            public bool RemoveDirectory ( string strDir )
            {
                CAVerDebug.Log( "+ Dir={0}", strDir );
                bool bRet = false;

                CRecMain.Singleton.InvokeIfNecessary( true, () =>
                                                                {

                                                                    HCControlLibrary.HCTreeItem Found = null;
                                                                    foreach ( HCControlLibrary.HCTreeItem Curr in treeView.Items )
                                                                    {
                                                                        Found = FindDirectoryItem( strDir, Curr );
                                                                        if ( Found != null )
                                                                        {
                                                                            HCControlLibrary.HCTreeItem Owner = Found.Parent as HCControlLibrary.HCTreeItem;
                                                                            if ( Owner != null && Owner.Items.Contains( Found ) )
                                                                            {
                                                                                Owner.Items.Remove( Found );
                                                                                bRet = true;
                                                                                break;
                                                                            }
                                                                        }
                                                                    }
                                                                } );

                CAVerDebug.Log( "- Return={0}", bRet  );
                return bRet;
            }

            /// <summary>
            /// Adds a single item for strDir under the item of its parent folder. Hidden or system
            /// folders are skipped, as in ExploreDirectories. Unlike GetItem, the new item is not
            /// explored, so subfolders it already has are not shown.
            /// </summary>
            public bool NewDirectory ( string strDir )
            {
                CAVerDebug.Log( "+ Dir={0}", strDir );
                bool bRet = false;

                // GetParent returns null for a drive or share root, which has no parent item to
                // attach to, so nothing is added.
                DirectoryInfo parent = Directory.GetParent( strDir );
                if ( parent != null )
                {
                    CRecMain.Singleton.InvokeIfNecessary( true,  () =>
                                                                    {
                                                                        HCControlLibrary.HCTreeItem FoundParent = null;
                                                                        foreach ( HCControlLibrary.HCTreeItem Curr in treeView.Items )
                                                                        {
                                                                            FoundParent = FindDirectoryItem( parent.FullName, Curr );
                                                                            if ( FoundParent != null )
                                                                            {
                                                                                DirectoryInfo info = new DirectoryInfo( strDir );
                                                                                if ( info != null )
                                                                                {
                                                                                    bool bHidden = ( info.Attributes & FileAttributes.Hidden ) == FileAttributes.Hidden;
                                                                                    bool bSystem = ( info.Attributes & FileAttributes.System ) == FileAttributes.System;

                                                                                    if ( bHidden || bSystem )
                                                                                    {
                                                                                        // Leaving the loop here returns false and keeps the
                                                                                        // tree in line with ExploreDirectories, which never
                                                                                        // shows hidden or system folders.
                                                                                        break;
                                                                                    }

                                                                                    HCControlLibrary.HCTreeItem itemChild =
                                                                                        new HCControlLibrary.HCTreeItem ()
                                                                                        {
                                                                                            Header = info.Name,
                                                                                            DataContext = info,
                                                                                            Tag = info,
                                                                                            Foreground = this.Foreground
                                                                                        };
                                                                                    FoundParent.Items.Add( itemChild );
                                                                                    bRet = true;
                                                                                    break;
                                                                                }
                                                                            }
                                                                        }
                                                                    } );
                }

                CAVerDebug.Log( "- Return={0}", bRet );
                return bRet;
            }

            /// <summary>
            /// Replaces the whole tree with one root item. GetItem reads every reachable subfolder
            /// before returning, so a large folder tree is read in full on the calling thread. The
            /// root gets the ItemMenu context menu if that resource is found and null otherwise.
            /// OnChangeRootEvent is posted only after the root has been added.
            /// </summary>
            private void AddTreeRoot ( DirectoryInfo directory )
            {
                if ( directory != null )
                {
                    treeView.Items.Clear();

                    HCControlLibrary.HCTreeItem itemRoot = GetItem( directory );
                    if ( itemRoot != null )
                    {
                        itemRoot.IconType = HCControlLibrary.HCTreeItem.TREE_ITEM_TYPE.ROOT;
                        itemRoot.ContextMenu = TryFindResource("ItemMenu") as ContextMenu;
                        treeView.Items.Add( itemRoot );

                        PostChangeRoot( directory );
                    }
                }
            }

            /// <summary>
            /// Sets both Tag and DataContext to the folder because GetCurrentDirectory reads Tag,
            /// while the searches and the selection handler read DataContext. Exploring here is
            /// what makes GetItem and ExploreDirectories recurse through the whole tree.
            /// </summary>
            private HCControlLibrary.HCTreeItem GetItem ( DirectoryInfo directory )
            {
                HCControlLibrary.HCTreeItem item =
                    new HCControlLibrary.HCTreeItem ()
                    {
                        Header = directory.Name,
                        DataContext = directory,
                        Tag = directory,
                        Foreground = this.Foreground
                    };

                ExploreDirectories( item );
                return item;
            }

            /// <summary>
            /// Resolves the folder from the Tag. A DriveInfo gives its root folder, a FileInfo its
            /// containing folder, and any other Tag leaves the item without children.
            /// </summary>
            private void ExploreDirectories ( HCControlLibrary.HCTreeItem item )
            {
                DirectoryInfo directory = null;

                if ( item.Tag is DirectoryInfo )
                {
                    directory = (DirectoryInfo)item.Tag;
                }
                else if ( item.Tag is DriveInfo )
                {
                    directory = ( (DriveInfo)item.Tag ).RootDirectory;
                }
                else if ( item.Tag is FileInfo )
                {
                    directory = ( (FileInfo)item.Tag ).Directory;
                }

                if ( !ReferenceEquals ( directory, null ) )
                {
                    DirectoryInfo[] subDirs;
                    // A folder that cannot be listed for lack of rights is shown with no children
                    // instead of aborting the whole build. Other IO exceptions are not caught here
                    // and propagate.
                    try
                    {
                        subDirs = directory.GetDirectories();
                    }
                    catch ( UnauthorizedAccessException )
                    {
                        subDirs = new DirectoryInfo[ 0 ];
                    }
                    foreach ( DirectoryInfo subDir in subDirs )
                    {
                        bool bHidden = ( subDir.Attributes & FileAttributes.Hidden ) == FileAttributes.Hidden;
                        bool bSystem = ( subDir.Attributes & FileAttributes.System ) == FileAttributes.System;

                        // A hidden or system subfolder is skipped together with everything below
                        // it.
                        if ( !bHidden && !bSystem )
                        {
                            item.Items.Add( GetItem( subDir ) );
                        }
                    }
                }
            }

            /// <summary>
            /// A new root starts a new history, since paths in the old tree can no longer be
            /// selected. Each added DirectoryInfoViewModel rebuilds the tree, and because
            /// AddTreeRoot clears it first, only the last one remains.
            /// </summary>
            private void OnComboBoxSelectionChangedEvent ( object sender, SelectionChangedEventArgs e )
            {
                if ( e != null )
                {
                    if ( m_stackHistory != null )
                    {
                        m_stackHistory.Clear();
                    }

                    foreach ( object o in e.AddedItems )
                    {
                        var v = ( o as DirectoryInfoViewModel );
                        if ( v != null )
                        {
                            AddTreeRoot( v.DirectoryInfo );
                        }
                    }
                }
            }

            /// <summary>
            /// A null NewValue, as when the selection is cleared, is ignored. Otherwise the path is
            /// pushed before the event is posted, so GetHistoryCount already counts it by the time
            /// handlers run.
            /// </summary>
            private void OnTreeItemSelectedChanged ( object sender, RoutedPropertyChangedEventArgs<object> e )
            {
                if ( e != null )
                {
                    HCControlLibrary.HCTreeItem item = e.NewValue as HCControlLibrary.HCTreeItem;
                    if ( item != null )
                    {
                        var info = item.DataContext as DirectoryInfo;

                        if ( m_stackHistory != null )
                        {
                            m_stackHistory.Push( info.FullName );
                        }

                        if ( info != null )
                        {
                            PostChangeDirectory( info );
                        }

                    }
                }

            }

            /// <summary>
            /// Raises OnChangeRootEvent on a thread-pool thread, so handlers run off the UI thread
            /// and must marshal any UI work themselves. PostChangeDirectory takes the same
            /// m_objPostLock, so handlers of both events run one at a time. The order in which
            /// queued posts run is left to the thread pool.
            /// </summary>
            private void PostChangeRoot ( DirectoryInfo dInfo )
            {
                if ( this.OnChangeRootEvent != null )
                {
                    ThreadPool.QueueUserWorkItem(
                            o =>
                                {
                                    lock ( m_objPostLock )
                                    {
                                        DirectoryArgs dArgs = new DirectoryArgs( dInfo );
                                        OnChangeRootEvent( this, dArgs );
                                    }
                                } );
                }
            }

            /// <summary>
            /// Works like PostChangeRoot, for OnChangeDirectoryEvent; a quick run of selections
            /// queues one post per selection, each with its own DirectoryArgs.
            /// </summary>
            private void PostChangeDirectory ( DirectoryInfo dInfo )
            {
                if ( this.OnChangeDirectoryEvent != null )
                {
                    ThreadPool.QueueUserWorkItem(
                            o =>
                                {
                                    lock ( m_objPostLock )
                                    {
                                        DirectoryArgs dArgs = new DirectoryArgs( dInfo );
                                        OnChangeDirectoryEvent( this, dArgs );
                                    }
                                } );
                }
            }

            /// <summary>
            /// Runs a depth-first pre-order search that selects the first item whose DirectoryInfo
            /// FullName equals strDir, then sets IsExpanded on every ancestor as the recursion
            /// unwinds. For example, with root C:\A holding B, which holds D, asking for C:\A\B\D
            /// selects D and expands B and C:\A.
            /// </summary>
            private bool SearchDirectory ( HCControlLibrary.HCTreeItem Parent, string strDir )
            {
                bool bRet = false;
                if ( Parent != null )
                {
                    var info = Parent.DataContext as DirectoryInfo;
                    if ( info != null && info.FullName.Equals( strDir ) )
                    {
                        Parent.IsSelected = true;
                        bRet = true;
                    }
                    else
                    {
                        foreach ( HCControlLibrary.HCTreeItem Curr in Parent.Items )
                        {
                            if ( Curr != null && SearchDirectory( Curr, strDir ) )
                            {
                                Parent.IsExpanded = true;
                                bRet = true;
                                break;
                            }
                        }
                    }
                }

                return bRet;
            }

            /// <summary>
            /// Uses the same depth-first match as SearchDirectory but only returns the item,
            /// changing neither selection nor expansion. Returns null when no item matches.
            /// </summary>
            private HCControlLibrary.HCTreeItem FindDirectoryItem ( string strDir, HCControlLibrary.HCTreeItem Parent )
            {
                HCControlLibrary.HCTreeItem itemRet = null;
                if ( Parent != null )
                {
                    var info = Parent.DataContext as DirectoryInfo;
                    if ( info != null && info.FullName.Equals( strDir ) )
                    {
                        itemRet = Parent;
                    }
                    else
                    {
                        foreach ( HCControlLibrary.HCTreeItem Curr in Parent.Items )
                        {
                            if ( Curr != null )
                            {
                                itemRet = FindDirectoryItem( strDir, Curr );
                                if ( itemRet != null )
                                {
                                    break;
                                }
                            }
                        }
                    }
                }

                return itemRet;
            }

        #endregion Methods

        #region Delegates and Events

            public delegate void ChangeRootEventHandler ( object sender, DirectoryArgs e );
            public delegate void ChangeDirectoryEventHandler ( object sender, DirectoryArgs e );

            public event ChangeRootEventHandler OnChangeRootEvent;
            public event ChangeDirectoryEventHandler OnChangeDirectoryEvent;

        #endregion Delegates and Events

        #region Properties

            /// <summary>
            /// Looked up by key in the control's resources on every call; null when the resource is
            /// missing or of another type.
            /// </summary>
            internal DirectoryCollectionViewModel vmDirectoryCollections
            {
                get
                {
                    return this.Resources[ "DirectoryCollectionViewModelDataSource" ] as DirectoryCollectionViewModel;
                }
            }

        #endregion Properties

        #region Fields

            /// <summary>
            /// Shared by PostChangeRoot and PostChangeDirectory so that event handlers from this
            /// control never overlap.
            /// </summary>
            object m_objPostLock = new object();
            /// <summary>
            /// Paths of selected items, newest on top; cleared whenever the root changes.
            /// </summary>
            System.Collections.Generic.Stack<string> m_stackHistory = new System.Collections.Generic.Stack<string>();

        #endregion
    }

    #region DirectoryArgs
    /// <summary>
    /// Carries the folder that became the root, or the newly selected directory, to handlers of
    /// OnChangeRootEvent and OnChangeDirectoryEvent. The folder is fixed at construction.
    /// </summary>
    public class DirectoryArgs : EventArgs
    {
        #region Constructors

            public DirectoryArgs ( DirectoryInfo info )
            {
                dInfo = info;
            }

        #endregion Constructors

        #region Propoerties

            public DirectoryInfo Info
            {
                get
                {
                    return dInfo;
                }
            }

        #endregion Properties

        #region Fields

            DirectoryInfo dInfo;

        #endregion Fields
    }
    #endregion DirectoryArgs

    #region DirectoryInfoViewModel
    /// <summary>
    /// Wraps one root folder for the root collection; strPath is the value SetCurrentRoot compares
    /// against.
    /// </summary>
    class DirectoryInfoViewModel : ViewModel
    {
        #region Constructors
        public DirectoryInfoViewModel ()
        {
        }
        #endregion

        #region Properties
        public DirectoryInfo  DirectoryInfo
        {
            get
            {
                return m_info;
            }
            set
            {
                m_info = value;
                // strPath is derived from m_info, so replacing the folder passes strPath to
                // OnPropertyChanged rather than DirectoryInfo.
                OnPropertyChanged( "strPath" );
            }
        }

        /// <summary>
        /// Reads through m_info, so DirectoryInfo must be set first.
        /// </summary>
        public string strPath
        {
            get
            {
                return m_info.FullName;
            }
        }
        #endregion Propoerties

        #region Fields
        private DirectoryInfo m_info;
        #endregion Fields
    }
    #endregion
    #region DirectoryCollectionViewModel
    /// <summary>
    /// Holds the list of root entries and the selected one; the control reaches it through the
    /// resource key used in vmDirectoryCollections.
    /// </summary>
    class DirectoryCollectionViewModel : ViewModel
    {
        #region Constructors
            public DirectoryCollectionViewModel ()
            {
            }
        #endregion Constructors

        #region Properties

            public System.Collections.ObjectModel.ObservableCollection<DirectoryInfoViewModel> DirectoryCollection
            {
                get { return m_listDirectories; }
                set
                {
                    // ObservableCollection does not override Equals, so this compares references,
                    // and assigning the same instance sends no notification.
                    if ( m_listDirectories.Equals( value ) )
                    {
                        return ;
                    }
                    m_listDirectories = value;
                    OnPropertyChanged( "DirectoryCollection" );
                }
            }

            public DirectoryInfoViewModel SelectedVm
            {
                get
                {
                    return m_SelectedVm;
                }
                set
                {
                    // Setting the current value again sends nothing, but while m_SelectedVm is
                    // null every assignment notifies, even an assignment of null.
                    if ( null != m_SelectedVm && m_SelectedVm.Equals( value ) )
                    {
                        return;
                    }
                    m_SelectedVm = value;
                    OnPropertyChanged( "SelectedVm" );
                }
            }

        #endregion Propoerties

        #region Fields

        private DirectoryInfoViewModel m_SelectedVm;
        /// <summary>
        /// Created empty so that AddRoot and GetDirectoryCount work without any setup.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection <DirectoryInfoViewModel> m_listDirectories = new System.Collections.ObjectModel.ObservableCollection<DirectoryInfoViewModel>();

        #endregion
    }
    #endregion
}
