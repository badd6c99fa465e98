/*
 * Shows a bordered window the user moves and resizes to choose a screen region or window-control
 * area, with text boxes that show and edit its position and size. The shared pickup view model
 * supplies the starting bounds and mode; Preview writes the final bounds back and sets DoPreview,
 * while Exit clears it. Mouse hover records which edge is under the cursor in _dir, and a press on
 * that edge starts a system resize through WM_SYSCOMMAND. After a drag, resize or key edit,
 * ValidateLocation converts the bounds to device pixels and clamps them onto the current screen.
 * Size, location and focus changes refresh the four boxes.
 */
namespace VIEW.WINDOW
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Interop;
    using VIEWMODELS.VIEWMODEL;
    using DorteRo.UTIL;
	using System.Drawing;

    public partial class PickupWindow : Window
    {
        /// <summary>
        /// Edge or corner the cursor is over. Each non-zero value is sent unchanged as the wParam
        /// of WM_SYSCOMMAND by ResizeWindow. None means the cursor is inside the window, and
        /// OnResize then ignores the press.
        /// </summary>
        public enum ResizeDirection
        {
            None        = 0,
            Left        = 0xF001,
            Right       = 0xF002,
            Top         = 0xF003,
            TopLeft     = 0xF004,
            TopRight    = 0xF005,
            Bottom      = 0xF006,
            BottomLeft  = 0xF007,
            BottomRight = 0xF008
        }

        /// <summary>
        /// Width in window units of the band along each edge that counts as a resize grip. The
        /// literal 4 in the inner-area tests of OnMouseMove and OnResize repeats this value.
        /// </summary>
        private const int m_resizeBorderSize = 4;
        /// <summary>
        /// Evaluates to 192 (96 * 192 / 96). It is enforced in ScreenRegion mode on load, and in
        /// OnSizeChanged while IsNeedCheckMinimun is set.
        /// </summary>
        private const int m_nMinimalWidth = (int)(96 * 192.0 / 96.0);
        /// <summary>
        /// Evaluates to 108 (54 * 108 / 54), the height counterpart of the minimal width.
        /// </summary>
        private const int m_nMinimalHeight = (int)(54 * 108.0 / 54.0);
        private const int WM_SYSCOMMAND = 274;

        /// <summary>
        /// When true, OnSizeChanged pushes any smaller width or height back up to the minimum.
        /// </summary>
        public bool IsNeedCheckMinimun = false;
        /// <summary>
        /// Last edge found by OnMouseMove and read by OnResize. Because it starts as Right, a press
        /// before any hover is treated as a right-edge resize.
        /// </summary>
        private ResizeDirection _dir = ResizeDirection.Right;
        public bool CanResize { get; set; }
        public bool CanDragMove { get; set; }
        public Window ParentWindow { get; set; }
        private PickUpWindowViewModel m_vmPickUpWindow;
        public PickUpSubWindow m_wndSubWindow;
        /// <summary>
        /// Captured in OnLoaded. Until then TryTransformToDevice and TryTransformFromDevice leave
        /// rectangles unchanged.
        /// </summary>
        public PresentationSource MyPresentationSource { get; set; }
        private System.Windows.Point _startPoint;
        /// <summary>
        /// Set in OnSourceInitialized. OnResize does nothing while it is null.
        /// </summary>
        private HwndSource hwndSource;

        /// <summary>
        /// Resize and drag stay off until a caller enables them. The view model is read before
        /// InitializeComponent so the mode checks below can hide panels.
        /// </summary>
        public PickupWindow()
        {
            CanResize = false;
            CanDragMove = false;
            m_vmPickUpWindow = RECentral.CRecMain.Singleton.GetViewModelManager().vmPickUpWindow;
            InitializeComponent();

            // ScreenRegion mode hides the input panel, and WindowsControl mode hides the control
            // panel. Only WindowsControl mode creates the sub window, whose Preview button is
            // routed to BtnClickPreview. Any other mode leaves both panels visible and
            // m_wndSubWindow null.
            if (PickUpWindowViewModel.PickUpModes.ScreenRegion == m_vmPickUpWindow.PickUpMode)
            {
                InputControlPanel.Visibility = Visibility.Collapsed;
            }
            else if (PickUpWindowViewModel.PickUpModes.WindowsControl == m_vmPickUpWindow.PickUpMode)
            {
                ControlPanel.Visibility = Visibility.Collapsed;
                m_wndSubWindow = new PickUpSubWindow();
                m_wndSubWindow.btnPreview.Click += new RoutedEventHandler(BtnClickPreview);
            }
            this.Loaded += new RoutedEventHandler(OnLoaded);
        }

        /// <summary>
        /// Bounds come from the view model and pass through RevertToX/RevertToY before being
        /// applied. BtnClickPreview writes them back with ToDpiX/ToDpiY, so the two must stay
        /// inverse.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            MyPresentationSource = PresentationSource.FromVisual(WindowStroke);
            Rect MyPickupRect = new Rect(m_vmPickUpWindow.nLeft, m_vmPickUpWindow.nTop, m_vmPickUpWindow.nWidth, m_vmPickUpWindow.nHeight);
            this.Left = DpiTransfer.RevertToX(MyPickupRect.X, this);
            this.Top = DpiTransfer.RevertToY (MyPickupRect.Y, this);
            this.Width = DpiTransfer.RevertToX(MyPickupRect.Width, this);
            this.Height = DpiTransfer.RevertToY(MyPickupRect.Height, this);

            // Only ScreenRegion mode gets the minimum size and the on-screen clamp when the window
            // opens.
            if (PickUpWindowViewModel.PickUpModes.ScreenRegion == m_vmPickUpWindow.PickUpMode)
            {
                if (this.Width < m_nMinimalWidth) this.Width = m_nMinimalWidth;
                if (this.Height < m_nMinimalHeight) this.Height = m_nMinimalHeight;
                ValidateLocation();
            }
        }

        /// <summary>
        /// Restores the parent window, clears DoPreview so no preview follows, and closes the sub
        /// window and this window.
        /// </summary>
        private void BtnClickExit(object sender, RoutedEventArgs e)
        {
            if (null != ParentWindow)
            {
                ParentWindow.Show();
                ParentWindow.WindowState = WindowState.Normal;
            }
            m_vmPickUpWindow.DoPreview = false;
            if (null != m_wndSubWindow)
            {
                m_wndSubWindow.Close();
            }
            this.Close();
        }

        /// <summary>
        /// With the left button down this is a drag: DragMove blocks until the button is released,
        /// so ValidateLocation clamps the final position. Otherwise it only hit-tests the 4-unit
        /// border to record _dir and pick a cursor.
        /// </summary>
        private void OnMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                if (!CanDragMove)
                    return;

                DragMove();
                ValidateLocation();
            }
            else
            {
                if (!CanResize)
                    return;

                System.Windows.Input.Cursor resizeCursor = null;
                System.Windows.Point point = e.GetPosition(this);

                // Left and right edges are tested before top and bottom, so corners win. For
                // example, point (2, 2) gives TopLeft, and (2, 50) on a 200-high window gives
                // Left.
                if (point.X < m_resizeBorderSize)
                {
                    if (point.Y < m_resizeBorderSize)
                    {
                        _dir = ResizeDirection.TopLeft;
						resizeCursor = System.Windows.Input.Cursors.SizeNWSE;
                    }
                    else if (point.Y > this.Height - m_resizeBorderSize)
                    {
                        _dir = ResizeDirection.BottomLeft;
						resizeCursor = System.Windows.Input.Cursors.SizeNESW;
                    }
                    else
                    {
                        _dir = ResizeDirection.Left;
						resizeCursor = System.Windows.Input.Cursors.SizeWE;
                    }
                }
                else if (point.X > this.Width - m_resizeBorderSize)
                {
                    if (point.Y < m_resizeBorderSize)
                    {
                        _dir = ResizeDirection.TopRight;
						resizeCursor = System.Windows.Input.Cursors.SizeNESW;
                    }
                    else if (point.Y > this.Height - m_resizeBorderSize)
                    {
                        _dir = ResizeDirection.BottomRight;
						resizeCursor = System.Windows.Input.Cursors.SizeNWSE;
                    }
                    else
                    {
                        _dir = ResizeDirection.Right;
						resizeCursor = System.Windows.Input.Cursors.SizeWE;
                    }
                }
                else if (point.Y < m_resizeBorderSize)
                {
                    _dir = ResizeDirection.Top;
					resizeCursor = System.Windows.Input.Cursors.SizeNS;
                }
                else if (point.Y > this.Height - m_resizeBorderSize)
                {
                    _dir = ResizeDirection.Bottom;
					resizeCursor = System.Windows.Input.Cursors.SizeNS;
                }
                else
                {
                    // Strictly inside the border the cursor becomes a hand. A point exactly on the
                    // band limit, such as X == 4, fails both tests, so the cursor is cleared
                    // instead.
                    _dir = ResizeDirection.None;
                    if (point.X > 4 && point.X < this.Width - m_resizeBorderSize &&
                        point.Y > 4 && point.Y < this.Height - m_resizeBorderSize)
                    {
						resizeCursor = System.Windows.Input.Cursors.Hand;
                    }
                    else
					{
                        resizeCursor = null;
                    }
                }
                // The cursor is only assigned when it changes, which avoids resetting it on every
                // mouse move.
                if (this.Cursor != resizeCursor)
                {
                    this.Cursor = resizeCursor;
                }
            }
        }

        private void OnLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// SendMessage does not return until the window procedure has handled the command, so the
        /// caller's ValidateLocation runs after the resize.
        /// </summary>
        private void ResizeWindow(HwndSource hwndSource, ResizeDirection direction)
        {
            SendMessage(hwndSource.Handle, WM_SYSCOMMAND, new IntPtr((int)direction), IntPtr.Zero);
        }

        /// <summary>
        /// A resize needs resizing enabled, a recorded edge, a press outside the inner area and a
        /// native handle. A press in the middle returns early.
        /// </summary>
        private void OnResize(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            InfoTracker.CAVerDebug.Log("");
            if (!CanResize)
                return;

            if (ResizeDirection.None == _dir)
                return;

            System.Windows.Point point = e.GetPosition(this);
            if (point.X > 4 && point.X < this.Width - m_resizeBorderSize &&
                point.Y > 4 && point.Y < this.Height - m_resizeBorderSize)
            {
                return;
            }

            if (null != hwndSource)
            {
                InfoTracker.CAVerDebug.Log("start resize window");
                ResizeWindow(hwndSource, _dir);
                ValidateLocation();
            }
        }

        private void OnMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (null != this.Cursor)
            {
                this.Cursor = null;
            }
        }

        /// <summary>
        /// Stores the native source once the window handle exists, for ResizeWindow.
        /// </summary>
        private void OnSourceInitialized(object sender, EventArgs e)
        {
            hwndSource = PresentationSource.FromVisual((Visual)sender) as HwndSource;
        }

        /// <summary>
        /// Writes the current bounds back to the view model, converted with ToDpiX/ToDpiY and
        /// truncated to int, then sets DoPreview. The sub window is closed and nulled so it is not
        /// closed twice.
        /// </summary>
        private void BtnClickPreview(object sender, RoutedEventArgs e)
        {
            if (null != ParentWindow)
            {
                ParentWindow.Show();
                ParentWindow.WindowState = WindowState.Normal;
            }
            
            m_vmPickUpWindow.nLeft  = (int)DpiTransfer.ToDpiX(this.Left, this);
			m_vmPickUpWindow.nTop   = (int)DpiTransfer.ToDpiY(this.Top, this);
			m_vmPickUpWindow.nWidth = (int)DpiTransfer.ToDpiX(this.Width, this);
            m_vmPickUpWindow.nHeight = (int)DpiTransfer.ToDpiY(this.Height, this);
            m_vmPickUpWindow.DoPreview = true;
            if (null != m_wndSubWindow)
            {
                m_wndSubWindow.Close();
                m_wndSubWindow = null;
            }
            this.Close();          
        }

        /// <summary>
        /// Hides labels as the window gets shorter. For example, with a control panel 60 high and
        /// tbRegion 20 high, a height of 50 hides only tbRegion, and a height of 40 hides both.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            InfoTracker.CAVerDebug.Log("+ width: {0}, height: {1}, ActualWidth: {2}, ActualHeight: {3}"
                          , this.Width, this.Height, this.ActualWidth, this.ActualHeight);

            if (this.Height < ControlPanel.Height)
            {
                tbRegion.Visibility = Visibility.Collapsed;
            }
            else
            {
                tbRegion.Visibility = Visibility.Visible;
            }

            if (this.Height <= (ControlPanel.Height - tbRegion.Height))
            {
                tbPosition.Visibility = Visibility.Collapsed;
            }
            else
            {
                tbPosition.Visibility = Visibility.Visible;
            }

            // Raising Width or Height here triggers SizeChanged again. The second pass finds both
            // values at or above the minimum, so the loop stops.
            if (IsNeedCheckMinimun)
            {
                if (this.Width < m_nMinimalWidth) this.Width = m_nMinimalWidth;
                if (this.Height < m_nMinimalHeight) this.Height = m_nMinimalHeight;
            }

            // The stroke is sized to the window's Width and Height so the border follows every
            // resize.
            WindowStroke.Width = this.Width;
            WindowStroke.Height = this.Height;

            RefreshTextBox();
        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            RefreshTextBox();
        }

        /// <summary>
        /// Clamps the window onto the screen it overlaps. The WPF bounds are truncated to int,
        /// scaled to device pixels, compared with that screen's bounds, and applied only if
        /// something changed.
        /// </summary>
        private void ValidateLocation()
        {
            InfoTracker.CAVerDebug.Log("+");
            InfoTracker.CAVerDebug.Log("Left: {0}, Top: {1}, width: {2}, height: {3}, ActualWidth: {4}, ActualHeight: {5}",
                                        Left, Top, this.Width, this.Height, this.ActualWidth, this.ActualHeight);
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle();
            rect.X      = (int)this.Left;
            rect.Width  = (int)this.Width;
            rect.Y      = (int)this.Top;
            rect.Height = (int)this.Height;
            
            TryTransformToDevice(ref rect);
            Screen scr = Screen.FromRectangle(rect);
            Rectangle desktopRect = scr.Bounds;
            Rectangle oldRect = rect;

            // The size is clamped before the position, so an oversized window first shrinks to the
            // screen. For example, on a screen spanning 0 to 1920, X = 1800 with width 300 becomes
            // X = min(max(0, 1800), 1620) = 1620.
            rect.Width  = Math.Min(rect.Width, desktopRect.Width);
            rect.X      = Math.Min(Math.Max(desktopRect.Left, rect.Left), desktopRect.Left + desktopRect.Width - rect.Width);
            rect.Height = Math.Min(rect.Height, desktopRect.Height);
            rect.Y      = Math.Min(Math.Max(desktopRect.Top, rect.Top), desktopRect.Top + desktopRect.Height - rect.Height);

            // The rectangle is in device pixels here and is passed unchanged to MoveWindow. If the
            // clamp changed nothing, no move happens.
            if (oldRect != rect)
            {
                InfoTracker.CAVerDebug.Log("oldRect.x: {0}, oldRect.y: {1}, oldRect.width: {2}, oldRect.height: {3}"
                                           , oldRect.X, oldRect.Y, oldRect.Width, oldRect.Height);
                InfoTracker.CAVerDebug.Log("rect.x: {0}, rect.y: {1}, rect.width: {2}, rect.height: {3}"
                                           , rect.X, rect.Y, rect.Width, rect.Height);

                WindowInteropHelper MyWindowInteropHelper = new WindowInteropHelper(this);
                System.Windows.Win32Api.MoveWindow(MyWindowInteropHelper.Handle, rect.X, rect.Y, rect.Width, rect.Height, false);
                InfoTracker.CAVerDebug.Log("After move Left: {0}, Top: {1}, width: {2}, height: {3}, ActualWidth: {4}, ActualHeight: {5}", 
                    Left, Top, this.Width, this.Height, this.ActualWidth, this.ActualHeight);
            }
            InfoTracker.CAVerDebug.Log("-");
        }

        /// <summary>
        /// Scales a WPF-unit rectangle to device pixels using the window's composition target, when
        /// the source has been captured.
        /// </summary>
        public void TryTransformToDevice(ref System.Drawing.Rectangle rect)
        {
            if(null != MyPresentationSource)
            {
                Matrix matrix = MyPresentationSource.CompositionTarget.TransformToDevice;
                Transform(matrix, ref rect);
            }
        }

        /// <summary>
        /// Inverse of TryTransformToDevice, from device pixels back to WPF units.
        /// </summary>
        public void TryTransformFromDevice(ref System.Drawing.Rectangle rect)
        {
            if (null != MyPresentationSource)
            {
                Matrix matrix = MyPresentationSource.CompositionTarget.TransformFromDevice;
                Transform(matrix, ref rect);
            }
        }

        /// <summary>
        /// Position and size are passed as two Vectors. Matrix.Transform on vectors ignores the
        /// matrix offset, so only scale and skew apply. For example, a 1.5 scale turns (100, 50,
        /// 200, 100) into (150, 75, 300, 150).
        /// </summary>
        public static void Transform(Matrix matrix, ref System.Drawing.Rectangle rect)
        {
            Vector[] vectors = new Vector[2];
            vectors[0] = new Vector { X = rect.X, Y = rect.Y };
            vectors[1] = new Vector { X = rect.Width, Y = rect.Height };

            matrix.Transform(vectors);

            // Math.Round uses round-half-to-even, so 100.5 becomes 100 and 101.5 becomes 102.
            rect.X = (Int32)Math.Round(vectors[0].X, 0);
            rect.Y = (Int32)Math.Round(vectors[0].Y);
            rect.Width = (Int32)Math.Round(vectors[1].X);
            rect.Height = (Int32)Math.Round(vectors[1].Y);

            InfoTracker.CAVerDebug.Log("x: {0}, y: {1}, width: {2}, height: {3}", rect.X, rect.Y, rect.Width, rect.Height);
        }


        /// <summary>
        /// 文字輸入Width
        /// </summary>
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Only the focused box applies its text. This keeps the Text writes in RefreshTextBox,
            // made while no box is focused, from feeding back into the window. On a parse failure
            // the box is rewritten from the window value and nothing changes.
            if (null != SelectedWidth&& SelectedWidth.IsFocused)
            {
                int value = 0;
                try
                {
                    value = Convert.ToInt32(SelectedWidth.Text);
                }
                catch (Exception)
                {
                    SelectedWidth.Text = Convert.ToString(this.Width);
                    return;
                }
                this.Width = DpiTransfer.RevertToX(value, this);
            }
            else if (null != SelectedHeight && SelectedHeight.IsFocused)
            {
                int value = 0;
                try
                {
                    value = Convert.ToInt32(SelectedHeight.Text);
                }
                catch (Exception)
                {
                    SelectedHeight.Text = Convert.ToString(this.Height);
                    return;
                }
                this.Height = DpiTransfer.RevertToY(value, this);
            }
            else if (null != SelectedX && SelectedX.IsFocused)
            {
                int value = 0;
                try
                {
                    value = Convert.ToInt32(SelectedX.Text);
                }
                catch (Exception)
                {
                    SelectedX.Text = Convert.ToString(this.Left);
                    return;
                }
                this.Left = DpiTransfer.RevertToX(value, this);
            }
            else if (null != SelectedY && SelectedY.IsFocused)
            {
                int value = 0;
                try
                {
                    value = Convert.ToInt32(SelectedY.Text);
                }
                catch (Exception)
                {
                    SelectedY.Text = Convert.ToString(this.Top);
                    return;
                }
                this.Top = DpiTransfer.RevertToY(value, this);
            }
        }

        /// <summary>
        /// 上下鍵控制 Preview Width, Height, Position X, Y
        /// </summary>
        private void OnPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Return, Up, Down and digit keys on the main row or keypad get through. Any
            // other key returns before ValidateLocation.
            if (System.Windows.Input.Key.Return != e.Key &&
                System.Windows.Input.Key.Down != e.Key &&
                System.Windows.Input.Key.Up != e.Key &&
                //數字按鍵
                ((int)System.Windows.Input.Key.D0 > (int)e.Key || (int)System.Windows.Input.Key.D9 < (int)e.Key) &&
                ((int)System.Windows.Input.Key.NumPad0 > (int)e.Key || (int)System.Windows.Input.Key.NumPad9 < (int)e.Key))
            {
                return;
            }

            // This runs before the key's character is inserted, so the parsed text is the box's
            // previous value. For example, "300" with Up sets width 301. Digit keys match no case
            // and only trigger the clamp below.
            if (SelectedWidth.IsFocused)
            {                
                int value = 0;
                try
                {
                    value = Convert.ToInt32(SelectedWidth.Text);
                }
                catch (Exception)
                {
                    this.RefreshTextBox();
                    return;
                }

                switch (e.Key)
                {
                    case System.Windows.Input.Key.Down:
                        {
                            value--;
                            this.Width = DpiTransfer.RevertToX(value, this);
                            break;
                        }

                    case System.Windows.Input.Key.Up:
                        {
                            value++;
                            this.Width = DpiTransfer.RevertToX(value, this);
                            break;
                        }

                    case System.Windows.Input.Key.Return:
                        {
                            this.Width = DpiTransfer.RevertToX(value, this);
                            break;
                        }
                }
            }
            else if (SelectedHeight.IsFocused)
            {
                int value = 0;
                try
                {
                    value = Convert.ToInt32(SelectedHeight.Text);
                }
                catch (Exception)
                {
                    this.RefreshTextBox();
                    return;
                }

                switch (e.Key)
                {
                    case System.Windows.Input.Key.Down:
                        {
                            value--;
                            this.Height = DpiTransfer.RevertToY(value, this);
                            break;
                        }

                    case System.Windows.Input.Key.Up:
                        {
                            value++;
                            this.Height = DpiTransfer.RevertToY(value, this);
                            break;
                        }

                    case System.Windows.Input.Key.Return:
                        {
                            this.Height = DpiTransfer.RevertToY(value, this);
                            break;
                        }
                }
            }
            else if (SelectedX.IsFocused)
            {
                int value = 0;
                try
                {
                    value = Convert.ToInt32(SelectedX.Text);
                }
                catch (Exception)
                {
                    this.RefreshTextBox();
                    return;
                }

                switch (e.Key)
                {
                    case System.Windows.Input.Key.Down:
                        {
                            value--;
                            this.Left = DpiTransfer.RevertToX(value, this);
                            break;
                        }

                    case System.Windows.Input.Key.Up:
                        {
                            value++;
                            this.Left = DpiTransfer.RevertToX(value, this);
                            break;
                        }

                    case System.Windows.Input.Key.Return:
                        {
                            this.Left = DpiTransfer.RevertToX(value, this);
                            break;
                        }
                }
            }
            else if (SelectedY.IsFocused)
            {
                int value = 0;
                try
                {
                    value = Convert.ToInt32(SelectedY.Text);
                }
                catch (Exception)
                {
                    this.RefreshTextBox();
                    return;
                }

                switch (e.Key)
                {
                    case System.Windows.Input.Key.Down:
                        {
                            value--;
                            this.Top = DpiTransfer.RevertToY(value, this);
                            break;
                        }

                    case System.Windows.Input.Key.Up:
                        {
                            value++;
                            this.Top = DpiTransfer.RevertToY(value, this);
                            break;
                        }

                    case System.Windows.Input.Key.Return:
                        {
                            this.Top = DpiTransfer.RevertToY(value, this);
                            break;
                        }
                }
            }
            // Runs after every accepted key so typed or stepped values cannot leave the window off
            // screen.
            ValidateLocation();
        }
        
		
        /// <summary>
        /// Keeps the position boxes in step when the window moves by dragging, resizing or
        /// clamping.
        /// </summary>
        private void OnLocationChanged(object sender, EventArgs e)
        {
            InfoTracker.CAVerDebug.Log("+");
            this.RefreshTextBox();
            InfoTracker.CAVerDebug.Log("-");
        }

        /// <summary>
        /// Shows the window bounds after ToDpiX/ToDpiY, truncated toward zero by the int cast. Each
        /// Text write raises TextChanged, which applies the value back only to a focused box.
        /// </summary>
        private void RefreshTextBox()
        {
            if (null != SelectedWidth)
            {
                double selectedWidth = this.Width;
                SelectedWidth.Text = Convert.ToString((int)DpiTransfer.ToDpiX(selectedWidth, this));
            }
            if (null != SelectedHeight)
            {
                double selectedHeight = this.Height;
                SelectedHeight.Text = Convert.ToString((int)DpiTransfer.ToDpiY(selectedHeight, this));
            }
            if (null != SelectedX)
            {
                double selectedX = this.Left;
                SelectedX.Text = Convert.ToString((int)DpiTransfer.ToDpiX(selectedX, this));
            }
            if (null != SelectedY)
            {
                double selectedY = this.Top;
                SelectedY.Text = Convert.ToString((int)DpiTransfer.ToDpiY(selectedY, this));
            }
        }

		/// <summary>
		/// Synchronous user32 message send, used only by ResizeWindow.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
    }
}
