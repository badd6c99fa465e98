/*
 * Keeps this window positioned over a placement element inside its owner window, and turns files
 * dropped on it into scene template children. The constructor shows the window only when the
 * element's host window is visible. It then subscribes to the element's size and visibility events
 * and to the application-wide size/location and UI-mode events. Size and location events all lead
 * to one routine that converts the element's WPF position into screen pixels and moves the native
 * window there. Unloading reloads the system cursors and detaches every handler before clearing
 * the owner, the element and the handle cache.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using RECentral;
using VIEW.USER_CONTROL;

namespace VIEW.WINDOW
{
    public partial class CMDIWindow : Window
    {
        #region Feild
        /// <summary>
        /// Win32 SystemParametersInfo action that reloads the system cursors, plus the flag that
        /// broadcasts the setting change; used on key release and on unload.
        /// </summary>
        private const uint SPI_SETCURSORS = 0x0057;
        private const uint SPIF_SENDCHANGE = 0x02;

        /// <summary>
        /// Native handle cache, filled lazily by GetWindowHandle and reset to zero in UnInitialize.
        /// </summary>
        private IntPtr m_hWindow = IntPtr.Zero;
        private FrameworkElement m_PlacementTarget;

        /// <summary>
        /// Last known size of the placement element in WPF units; refreshed after each successful
        /// move and shifted by OnSizeChanging.
        /// </summary>
        private Size sizeContainer = new Size();
        /// <summary>
        /// Set by OnWindowKeyDown when Alt+F4 arrives, so that OnWindowClosing can tell a keyboard
        /// close from other closes.
        /// </summary>
        private bool bAltF4Pressed;

        /// <summary>
        /// Public flag raised while Alt is held with a key other than F4; cleared on key up, mouse
        /// down and deactivation.
        /// </summary>
        public bool IsSetClip = false;
        #endregion Feild

        #region Function

        /// <summary>
        /// The window gets an owner, shows, subscribes and positions itself only when the element's
        /// host window is already visible; otherwise it stays hidden with no handlers attached.
        /// Show runs before Initialize and the first move so that a native handle exists for
        /// MoveWindow.
        /// </summary>
        public CMDIWindow(FrameworkElement _placementTarget)
        {
            InitializeComponent();

            m_PlacementTarget = _placementTarget;
            Window wnd = Window.GetWindow(m_PlacementTarget);
            if (wnd.IsVisible)
            {
                Owner = wnd;
                Show();
                Initialize();
                OnSizeLocationChanged();
            }
        }

        /// <summary>
        /// WindowInteropHelper gives zero until the native window exists, so a zero result is not
        /// cached and the lookup is retried on the next call.
        /// </summary>
        public IntPtr GetWindowHandle()
        {
            if (IntPtr.Zero == m_hWindow)
            {
                WindowInteropHelper helper = new WindowInteropHelper(this);
                m_hWindow = helper.Handle;
            }

            return m_hWindow;
        }

        /// <summary>
        /// Subscribes first, then records the element's current size as the starting container
        /// size.
        /// </summary>
        private void Initialize()
        {
            RegEvent();
            RegAPEvent();

            sizeContainer.Width = m_PlacementTarget.ActualWidth;
            sizeContainer.Height = m_PlacementTarget.ActualHeight;
        }

        /// <summary>
        /// Handlers are removed before m_PlacementTarget is nulled, because UnRegEvent checks that
        /// field; the reverse order would leave the element's handlers attached.
        /// </summary>
        private void UnInitialize()
        {
            UnRegEvent();
            UnRegAPEvent();

            Owner = null;
            m_PlacementTarget = null;
            m_hWindow = IntPtr.Zero;
        }

        private void RegEvent()
        {
            if (null != m_PlacementTarget)
            {
                m_PlacementTarget.SizeChanged += OnSizeLocationChanged;
                m_PlacementTarget.IsVisibleChanged += Onm_PlacementTargetIsVisibleChanged;
            }
        }

        private void UnRegEvent()
        {
            if (null != m_PlacementTarget)
            {
                m_PlacementTarget.SizeChanged -= OnSizeLocationChanged;
                m_PlacementTarget.IsVisibleChanged -= Onm_PlacementTargetIsVisibleChanged;
            }
        }

        /// <summary>
        /// These subscriptions go through the application singleton, whose delegates keep this
        /// window referenced until UnRegAPEvent runs.
        /// </summary>
        private void RegAPEvent()
        {
            CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.SIZELOCATIONCHANGED_EVENT, OnSizeLocationChanged);
            CRecMain.Singleton.MgrAPEvent.OnUiModeChanged += OnUiModeChanged;
        }

        private void UnRegAPEvent()
        {
            CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.SIZELOCATIONCHANGED_EVENT, OnSizeLocationChanged);
            CRecMain.Singleton.MgrAPEvent.OnUiModeChanged -= OnUiModeChanged;
        }

        public void SetWindowFocus()
        {
            MDIBackground.Focus();
        }

        /// <summary>
        /// Only the standard UI mode shows the window and gives focus to the background; every
        /// other mode collapses it.
        /// </summary>
        private void OnUiModeChanged(object sender, UiModeChangedEventArgs e)
        {
            switch (e.Mode)
            {
                case UI_MODE.STANDARD:
                    {
                        Visibility = Visibility.Visible;
                        SetWindowFocus();
                        break;
                    }
                default:
                    {
                        Visibility = Visibility.Collapsed;
                        break;
                    }
            }
        }

        /// <summary>
        /// Moves the native window exactly over the element. The element's top-left corner is taken
        /// in owner coordinates, and both that point and the size are scaled from
        /// device-independent units to device pixels. The point is then made screen-relative with
        /// ClientToScreen on the owner's handle, and MoveWindow applies the result. At 150%
        /// scaling, an element at (100, 50) sized 400x300 becomes (150, 75) and 600x450 pixels
        /// before the screen offset is added. Any exception, such as one from a null element after
        /// UnInitialize, is dropped and the window stays where it was.
        /// </summary>
        private void OnSizeLocationChanged()
        {
            try
            {
                // actual width and height
                Point location = m_PlacementTarget.TranslatePoint(new Point(), Owner);
                Point size = new Point(m_PlacementTarget.ActualWidth, m_PlacementTarget.ActualHeight);

                HwndSource hWndSource = ((HwndSource)PresentationSource.FromVisual(Owner));
                CompositionTarget hWndTarget = hWndSource.CompositionTarget;

                location = hWndTarget.TransformToDevice.Transform(location);
                size = hWndTarget.TransformToDevice.Transform(size);

                Win32Api.POINT winLocation = new Win32Api.POINT(location);
                Win32Api.ClientToScreen(hWndSource.Handle, ref winLocation);

                Win32Api.POINT winSize = new Win32Api.POINT(size);

                Win32Api.MoveWindow(GetWindowHandle(), winLocation.X, winLocation.Y, winSize.X, winSize.Y, true);

                sizeContainer.Width = m_PlacementTarget.ActualWidth;
                sizeContainer.Height = m_PlacementTarget.ActualHeight;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handler for the application-wide size/location event and for OnSizeChanging; refocuses
        /// before moving.
        /// </summary>
        private void OnSizeLocationChanged(object sender, EventArgs e)
        {
            SetWindowFocus();

            OnSizeLocationChanged();
        }

        /// <summary>
        /// Handler for the element's SizeChanged; it takes the same refocus-then-move path.
        /// </summary>
        private void OnSizeLocationChanged(object sender, SizeChangedEventArgs e)
        {
            SetWindowFocus();

            OnSizeLocationChanged();
        }

        /// <summary>
        /// Adds the deltas to the stored container size, then runs the move, which measures the
        /// element again and rewrites that size from its actual dimensions.
        /// </summary>
        public void OnSizeChanging(double dbHChange, double dbVChange)
        {
            try
            {
                sizeContainer.Width += dbHChange;
                sizeContainer.Height += dbVChange;
                OnSizeLocationChanged(null, null);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Mirrors the element's visibility, so the window hides whenever the element does.
        /// </summary>
        private void Onm_PlacementTargetIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Visibility = (m_PlacementTarget.IsVisible ? Visibility.Visible : Visibility.Collapsed);
        }

        /// <summary>
        /// After Alt+F4 the whole application is asked to close: a false reply cancels this close,
        /// and a true one shuts the application down. When the close is not cancelled, the window
        /// is shrunk to zero size.
        /// </summary>
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            if (bAltF4Pressed)
            {
                bool bShutDown = CRecMain.Singleton.SetApCommand(AP_CMD.CLOSE_AP);
                if (false == bShutDown)
                {
                    e.Cancel = true;
                    return;
                }
                else
                {
                    System.Windows.Application.Current.Shutdown();
                }
            }
            // Set width height 0 for Alt F4 to quit MDI Cloaked Window 
            Width = 0;
            Height = 0;
        }

        /// <summary>
        /// While Alt is held, WPF reports the pressed key in SystemKey rather than Key, which is
        /// why F4 is tested there.
        /// </summary>
        private void OnWindowKeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.F4)
            {
                bAltF4Pressed = true;
            }
            else if (Keyboard.Modifiers == ModifierKeys.Alt)
            {
                IsSetClip = true;
            }
        }

        /// <summary>
        /// Any key release clears the Alt flag and reloads the system cursors.
        /// </summary>
        private void OnWindowKeyUp(object sender, KeyEventArgs e)
        {
            IsSetClip = false;
            Win32Api.SystemParametersInfo(SPI_SETCURSORS, 0, IntPtr.Zero, SPIF_SENDCHANGE);
        }

        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {

        }

        private void OnWindowUnloaded(object sender, RoutedEventArgs e)
        {
            Win32Api.SystemParametersInfo(SPI_SETCURSORS, 0, IntPtr.Zero, SPIF_SENDCHANGE);
            UnInitialize();
        }

        private static string[] ImageExtensions = new[] { ".PNG", ".JPG", ".JPEG", ".BMP" };
        private static string[] VideoExtensions = new[] { ".MP4" };
        /// <summary>
        /// Drop is disabled while the files are processed and re-enabled in finally, which also
        /// runs after the early return. The video limit counts dropped videos plus the video
        /// children already in the active template: 3 dropped with 7 existing gives 10, which
        /// exceeds 9 and rejects the whole drop. Images are not limited.
        /// </summary>
        private void OnWindowDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                this.AllowDrop = false;
                try
                {
                    string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                    int nIamgeCount;
                    int nVideoCount;
                    CheckFileType(files, out nIamgeCount, out nVideoCount);
                    if (nVideoCount + CheckChildCount(PIP_TYPE.MEDIA_VIDEO) > 9)
                    {
                        MessageBox.Show("The count of file is maximum.");
                        return;
                    }

                    // Files are handled one by one; an unsupported extension shows a message for
                    // that file and the loop continues with the rest.
                    foreach (string file in files)
                    {
                        string strExt = System.IO.Path.GetExtension(file);

                        bool bIsImage = Array.Exists(ImageExtensions, (ext) => {
                            return  ext.Equals(strExt, StringComparison.OrdinalIgnoreCase);
                        });
                        bool bIsVideo = Array.Exists(VideoExtensions, (ext) => {
                            return ext.Equals(strExt, StringComparison.OrdinalIgnoreCase);
                        });

                        // The drop point is scaled from container coordinates to a 120 by 60
                        // range: dropping at (400, 150) on an 800 by 300 container gives (60, 30).
                        Point asPointOfContainerSize = e.GetPosition(MDIContainer);
                        Point asPointOfTemplateSize = new Point((double)((double)asPointOfContainerSize.X / (double)MDIContainer.Width) * 120, (double)((double)asPointOfContainerSize.Y / (double)MDIContainer.Height) * 60);
                        if (bIsImage)
                        {
                            CRecMain.Singleton.ManagerPIP.AddSceneTemplateChild(PIP_TYPE.MEDIA_PHOTO, file, "Image", asPointOfTemplateSize, "");
                        }
                        else if (bIsVideo)
                        {
                            CRecMain.Singleton.ManagerPIP.AddSceneTemplateChild(PIP_TYPE.MEDIA_VIDEO, file, "Video", asPointOfTemplateSize, "");
                        }
                        else
                        {
                            MessageBox.Show("The format of this file is not support.");
                        }
                        
                    }

                    // Update MediaDlg(SourceView) after adding media
                    if ((nIamgeCount > 0) || (nVideoCount > 0))
                        CRecMain.Singleton.InvokeIfNecessary(true, (new Action(() =>
                        {
                            CRecMain.Singleton.vmSceneSourceViewModel.UpdateSourceList();
                        })));

                }
                catch (Exception exception)
                {
                    // Any failure is logged and ends the drop; files handled before the failure
                    // are not undone here.
                    InfoTracker.CAVerDebug.Log("OnWindowDrop Exception: {0}", exception);
                }
                finally
                {
                    this.AllowDrop = true;
                }

            }
        }

        /// <summary>
        /// Counts files per category by extension, ignoring case and including the leading dot that
        /// Path.GetExtension returns, so "clip.Mp4" counts as a video. Files matching neither list
        /// are not counted.
        /// </summary>
        private static void CheckFileType(string[] files, out int nIamgeCount, out int nVideoCount)
        {
            nIamgeCount = 0;
            nVideoCount = 0;
            foreach (string file in files)
            {
                string strExt = System.IO.Path.GetExtension(file);

                bool bIsImage = Array.Exists(ImageExtensions, (ext) => {
                    return ext.Equals(strExt, StringComparison.OrdinalIgnoreCase);
                });
                bool bIsVideo = Array.Exists(VideoExtensions, (ext) => {
                    return ext.Equals(strExt, StringComparison.OrdinalIgnoreCase);
                });

                if (bIsImage)
                {
                    nIamgeCount++;
                }
                else if (bIsVideo)
                {
                    nVideoCount++;
                }

            }
        }

        /// <summary>
        /// Counts the children of the given PIP type in the active scene template; returns 0 when
        /// there is no active template.
        /// </summary>
        private int CheckChildCount(PIP_TYPE type)
        {
            int nCount = 0;
            ScenesTemplateREC4 scenesTemplateREC4 = CRecMain.Singleton.ManagerPIP.GetActiveSceneTemplate();

            if (null != scenesTemplateREC4)
            {
                int nPIPChildCount = scenesTemplateREC4.GetSceneTemplateChildCount();
                for (int nIndex = 0; nIndex < nPIPChildCount; ++nIndex)
                {
                    MODEL.CSceneTemplateChild scenesTemplateChild = scenesTemplateREC4.GetSceneTemplateChild(nIndex);
                    if (type == scenesTemplateChild.PIPType)
                        ++nCount;
                }
            }

            return nCount;
        }

        /// <summary>
        /// Clicking returns focus to the background and clears the Alt flag.
        /// </summary>
        private void OnWindowMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            SetWindowFocus();
            IsSetClip = false;
        }

        /// <summary>
        /// Losing activation does the same, so the Alt flag cannot stay raised while another window
        /// is active.
        /// </summary>
        private void OnWindowDeactivated(object sender, EventArgs e)
        {
            SetWindowFocus();
            IsSetClip = false;
        }

        #endregion Function
    }
}
