/*
 * A WPF button control that opens a context menu from which the user picks an item by index. The
 * menu's look comes from a ControlTemplate resource chosen by MenuType and IsSingleMode, and
 * changing either property through its setter swaps the template on the button's existing menu.
 * Clicking the main button toggles that menu, or builds a new one when the button has none. When
 * an item button is clicked, the control raises SelectionChanged with the menu type and the item's
 * Tag as an index, then closes the menu.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace VIEW.USER_CONTROL
{
    /// <summary>
    /// Tells subscribers which kind of menu fired and which item, read from the item button's Tag,
    /// was picked.
    /// </summary>
    public class SelectionChangedArgs : EventArgs
    {
        public SELECTION_TYPE eSelectionType { get; set; }
        public int nSelectedIndex { get; set; }
    }

    /// <summary>
    /// Interaction logic for PipSelectionMenu.xaml
    /// </summary>
    public partial class PipSelectionMenu : UserControl
    {
        public static readonly DependencyProperty IsSingleModeProperty = DependencyProperty.Register("IsSingleMode", typeof(bool), typeof(PipSelectionMenu), new PropertyMetadata(false));
        public static readonly DependencyProperty MenuTypeProperty = DependencyProperty.Register("MenuType", typeof(SELECTION_TYPE), typeof(PipSelectionMenu), new PropertyMetadata(SELECTION_TYPE.TYPE_SOURCE));
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(PipSelectionMenu), new PropertyMetadata(0));

        /// <summary>
        /// This private delegate backs the public SelectionChanged event, and OnItemSelected
        /// invokes it.
        /// </summary>
        private event EventHandler<SelectionChangedArgs> OnSelectionChanged;
        public bool IsSingleMode
        {
            get
            {
                return (bool)GetValue(IsSingleModeProperty);
            }
            set
            {
                SetValue(IsSingleModeProperty, value);

                // The template is swapped only when this setter runs; a SetValue call or a binding
                // on the dependency property skips it.
                ChangeMenuTemplate();
            }
        }

        public SELECTION_TYPE MenuType
        {
            get { return (SELECTION_TYPE)GetValue(MenuTypeProperty); }
            set
            {
                SetValue(MenuTypeProperty, value);

                ChangeMenuTemplate();
            }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public event EventHandler<SelectionChangedArgs> SelectionChanged
        {
            add { OnSelectionChanged += value; }
            remove { OnSelectionChanged -= value; }
        }

        public PipSelectionMenu()
        {
            InitializeComponent();

            // Setting the DataContext to the control itself lets the XAML bind directly to these
            // dependency properties.
            DataContext = this;
        }

        /// <summary>
        /// This only changes a menu already attached to btnMain; a menu built in OnButtonClick
        /// takes its template when it is created.
        /// </summary>
        private void ChangeMenuTemplate()
        {
            ContextMenu contextMenu = btnMain.ContextMenu;
            if (contextMenu == null)
                return;

            contextMenu.Template = GetMenuTemplate();
        }

        /// <summary>
        /// The resource key is built from the two properties; for example, TYPE_SCENE with
        /// IsSingleMode set gives "SceneSelectionTemplate_Single", and any other type gives
        /// "SourceSelection…". The result is null if the key is missing or the resource is not a
        /// ControlTemplate.
        /// </summary>
        private ControlTemplate GetMenuTemplate()
        {
            string sSingleMode = string.Empty;
            if (IsSingleMode)
                sSingleMode = "_Single";

            string sResName = string.Empty;
            if (MenuType == SELECTION_TYPE.TYPE_SCENE)
                sResName = "SceneSelectionTemplate";
            else
                sResName = "SourceSelectionTemplate";

            return TryFindResource(sResName + sSingleMode) as ControlTemplate;
        }

        private void OnItemSelected(object sender, RoutedEventArgs e)
        {
            HCControlLibrary.HCButton btnSender = (HCControlLibrary.HCButton)sender;
            if (btnSender == null)
                return;

            SelectionChangedArgs args = new SelectionChangedArgs();
            args.eSelectionType = MenuType;
            // The index comes from the Tag that the template assigns to each item button.
            args.nSelectedIndex = Convert.ToInt32(btnSender.Tag);

            // Subscribers are notified before the menu closes.
            if (OnSelectionChanged != null)
                OnSelectionChanged(this, args);

            if (cm != null)
                cm.IsOpen = false;
        }

        /// <summary>
        /// This holds the menu from the latest click so OnItemSelected can close it.
        /// </summary>
        System.Windows.Controls.ContextMenu cm = null;
        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            cm = btnMain.ContextMenu;

            // The menu built here is kept only in cm, so the next click finds no ContextMenu on
            // btnMain and builds a new one.
            if (cm == null)
            {
                cm = new ContextMenu();
                cm.PlacementTarget = this.btnMain;
                // The menu opens to the right of the button, moved 11 px down and 11 px left.
                cm.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
                cm.VerticalOffset = 11;
                cm.HorizontalOffset = -11;
                cm.StaysOpen = false;
                cm.Template = GetMenuTemplate();
            }

            // This toggles the menu: it opens if hidden and closes if already showing.
            cm.IsOpen = !cm.IsVisible;
        }
    }
}
