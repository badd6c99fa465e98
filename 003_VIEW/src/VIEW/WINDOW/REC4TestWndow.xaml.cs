/*
 * Test window for editing scenes and their sources through the CRecMain singleton's scene-source
 * view model and its PIP manager. The constructor binds that view model and gives it both list
 * controls for drag handling. Picking an entry in the PIP selection control either adds a scene
 * template of the chosen type or creates a source of the chosen kind and then refreshes the source
 * list. The delete buttons act on the selected index of the relevant list. Each creator adds a
 * child to the scene template through AddSceneTemplateChild, passing a PIP type, a path or
 * identifier, and a display label.
 */
using HCControlLibrary;
using Microsoft.Win32;
using RECentral;
using System;
using System.Windows;
using System.Windows.Controls;
using VIEW.USER_CONTROL;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.WINDOW
{
    /// <summary>
    /// REC4TestWndow.xaml 的互動邏輯
    /// </summary>
    public partial class REC4TestWndow : Window
    {
        /// <summary>
        /// Read from the singleton when the window is constructed, so this window works on the same
        /// view model instance that the singleton exposes.
        /// </summary>
        public SceneSourceViewModel vm = CRecMain.Singleton.vmSceneSourceViewModel;
        public REC4TestWndow()
        {
            InitializeComponent();
            DataContext = vm;
            vm.SetScenesListToDragControll(ScenesList);
            vm.SetSourceListToDragControll(SourceList);
        }

        private void OnSourceAddClick(object sender, RoutedEventArgs e)
        {
        }

        private void OnSourceDeleteClick(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected; the guard returns before the PIP
            // manager is called.
            if (null == SourceList || SourceList.SelectedIndex < 0)
                return;

            // The list position is passed as the child index, so positions in SourceList must line
            // up with the manager's children.
            CRecMain.Singleton.ManagerPIP.DeleteSceneTemplateChild(SourceList.SelectedIndex);
        }

        private void ScenesList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListView listbox = sender as ListView;
            vm.ListViewSceneTemplateManager.OnSelectedChangedSceneTemplate(listbox);
        }

        private void OnScenesDeleteClick(object sender, RoutedEventArgs e)
        {
            int nIndex = ScenesList.SelectedIndex;
            CRecMain.Singleton.ManagerPIP.DeleteSceneTemplate(nIndex);
        }

        private void OnSourceEditClick(object sender, RoutedEventArgs e)
        {
            vm.oSourceListUnitSelected.EditMdiChild();
        }


        private void PipSourceSelectionChanged(object sender, SelectionChangedArgs e)
        {
            try
            {
                // Take the MDI Templates case for example. 
                // User select a template on the MDI Template list,
                // then select a template in this "PIP source list", like this:

                // 1. SelectedIndex = 0, SelectionValue = 1920
                // 2. SelectedIndex = 1, SelectionValue = 960

                // Next step is to use these data like "SelectedIndex" and "SelectionValue"

                switch (e.eSelectionType)
                {
                    // nSelectedIndex is cast directly to SCENE_TYPE, so the order of entries in
                    // the selection control must match the enum; for example, index 2 becomes the
                    // enum member whose value is 2.
                    case SELECTION_TYPE.TYPE_SCENE:
                        {
                            CRecMain.Singleton.ManagerPIP.AddSceneTemplate((SCENE_TYPE)e.nSelectedIndex);
                            break;
                        }

                    case SELECTION_TYPE.TYPE_SOURCE:
                        {
                            // The same direct cast applies here: the entry's position is read as a
                            // SOURCE_TYPE value.
                            SOURCE_TYPE eSource = (SOURCE_TYPE)e.nSelectedIndex;
                            switch (eSource)
                            {
                                case SOURCE_TYPE.TYPE_DEVICE:
                                    {
                                        // Opens the capture-device selection dialog modally; this
                                        // branch adds no source itself.
                                        DeviceSelectWindow win = new DeviceSelectWindow(DevSelectionType.CapDevice, CRecMain.Singleton.GetResource("LAB_CAPTURE_DEVICE_SELECTION"));
                                        win.ShowDialog();
                                        break;
                                    }

                                case SOURCE_TYPE.TYPE_IMAGE:
                                    // Using File Dialog
                                    CreateImageSource();
                                    break;
                                case SOURCE_TYPE.TYPE_SCREENCAP:
                                    CreateDtvSource();
                                    break;
                                case SOURCE_TYPE.TYPE_TEXT:
                                    // Embedded Source
                                    CreateTextSource();
                                    break;
                                case SOURCE_TYPE.TYPE_VIDEO:
                                    // Using File Dialog
                                    CreateVideoSource();
                                    break;

                                case SOURCE_TYPE.TYPE_WEBPAGE:
                                    CreateWebSource();
                                    break;
                            }

                            // Runs after every source kind, including a cancelled file dialog or a
                            // value no case matches, so the list is always re-read.
                            vm.UpdateSourceList();
                            break;
                        }
                    default:
                        // Any other selection type leaves without refreshing the source list.
                        return;
                }
            }
            catch (Exception e1)
            {

            }
        }

        private void CreateImageSource()
        {
            try
            {
                OpenFileDialog m_OFD = new OpenFileDialog();
                // The filter lists all three extensions in one entry, so the dialog shows jpg, bmp
                // and png files together.
                m_OFD.DefaultExt = ".jpg | .bmp | .png";
                m_OFD.Filter = "Files (*.jpg, *.bmp, *.png)|*.jpg; *.bmp; *.png";
                bool? result = m_OFD.ShowDialog();
                // ShowDialog returns a nullable bool, and only true (a confirmed choice) adds a
                // photo child; a cancel adds nothing.
                if (result == true)
                {
                    string strPath = m_OFD.FileName;

                    CRecMain.Singleton.ManagerPIP.AddSceneTemplateChild(PIP_TYPE.MEDIA_PHOTO, strPath, "Image");
                }
            }
            catch (Exception e) { }
        }

        private void CreateWebSource()
        {
            string strPath = "https://www.vendor.example/";
            // The web source always starts at the fixed address set just above.
            CRecMain.Singleton.ManagerPIP.AddSceneTemplateChild(PIP_TYPE.WEB_BROSWER, strPath, "Web Browser");
        }
        
        private void CreateDtvSource()
        {
            // A new Guid in the identifier gives each desktop capture a distinct name, so adding
            // two captures does not produce two identical identifiers.
            CRecMain.Singleton.ManagerPIP.AddSceneTemplateChild(PIP_TYPE.DTV_CAPTURE, "DTV_OBJ" + "(" + Guid.NewGuid() + ")", "Desktop Capture");
        }

        private void CreateWebCamSource()
        {
            // Opens the webcam selection dialog with the current webcam name, owned by the main
            // window and centered on screen.
            DeviceSelectWindow win = new DeviceSelectWindow(CRecMain.Singleton.DeviceManager.CurWebCamDisplayName , PIP_TYPE.WEBCAM);
            win.Owner = System.Windows.Application.Current.MainWindow;
            win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            win.Focus();

            win.ShowDialog();
            string name = win.DisplayName;
            // An empty or null DisplayName after the dialog means no webcam was chosen, and
            // nothing is added.
            if (!string.IsNullOrEmpty(name))
            {
                CRecMain.Singleton.DeviceManager.ChangeActiveWebCam(name);

                // CurWebCamDisplayName is read after ChangeActiveWebCam, so the child is added
                // under the newly activated webcam.
                CRecMain.Singleton.ManagerPIP.AddSceneTemplateChild(PIP_TYPE.WEBCAM, CRecMain.Singleton.DeviceManager.CurWebCamDisplayName, "WebCam");
            }
        }

        private void CreateDeviceSource()
        {
            string name = CRecMain.Singleton.DeviceManager.CurDevDisplayName;
            // Adds a device child only when a current device name exists.
            if (!string.IsNullOrEmpty(name))
            {
                CRecMain.Singleton.ManagerPIP.AddSceneTemplateChild(PIP_TYPE.AVER_DEVICE, name, "Device");
            }
        }

        private void CreateVideoSource()
        {
            try
            {
                OpenFileDialog m_OFD = new OpenFileDialog();
                m_OFD.DefaultExt = ".mp4";
                m_OFD.Filter = "Files (*.mp4)|*.mp4";
                bool? result = m_OFD.ShowDialog();
                if (result == true)
                {
                    string strPath = m_OFD.FileName;

                    CRecMain.Singleton.ManagerPIP.AddSceneTemplateChild(PIP_TYPE.MEDIA_VIDEO, strPath, "Video");
                }
            }
            catch (Exception e) { }
        }

        private void CreateTextSource()
        {
            // A text source has no file, so a fresh Guid string serves as its unique identifier.
            CRecMain.Singleton.ManagerPIP.AddSceneTemplateChild(PIP_TYPE.TEXT_MARQUEE, Guid.NewGuid().ToString(), "Text");
        }
    }
}
