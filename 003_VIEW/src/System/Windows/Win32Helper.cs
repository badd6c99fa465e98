/*
 * Provides small window-geometry helpers over the native API: rectangle conversion,
 * point-in-window tests, a Z-order walk that finds the deepest visible window under a point, a
 * move that skips no-op moves, and a WM_GETMINMAXINFO handler. WindowFromPoint scans top-level
 * windows and hands the first hit to InnerWindowFromPoint, which recurses through child windows.
 * Both rely on IsPtInWindow, which reads the window rectangle and defers to IsPtInRect.
 */
using System;
using System.Windows;
using System.Drawing;
using System.Runtime.InteropServices;

namespace System.Windows
{
    class Win32Helper
    {
        /// <summary>
        /// Turns edge coordinates into origin plus size, e.g. Left 10, Right 110 gives Width 100.
        /// </summary>
        public static Rectangle ToRectangle(Win32Api.RECT rect)
        {
            Rectangle rc = new Rectangle();
            rc.X = rect.Left;
            rc.Width = rect.Right - rect.Left;
            rc.Y = rect.Top;
            rc.Height = rect.Bottom - rect.Top;
            return rc;       
        }

        /****************************************************************************
        *  PUBLIC STATIC bool IsPtInRect(Win32Api.RECT rect,Win32Api.POINT pt)
        * 
        *  PARAMETERS: 
        *      rect - window rectangle
        *      pt - mouse position
        *  RETURN
        *      true - Is in rectangle
        *      false - is not in rectangle
        *  Calculates whether point is within rectangle
        *  
        ****************************************************************************/

        public static bool IsPtInRect(Win32Api.RECT rect, Win32Api.POINT pt)
        {
            // All four edges count as inside, so a point exactly on Right or Bottom returns true.
            if (pt.X >= rect.Left && pt.X <= rect.Right && pt.Y >= rect.Top && pt.Y <= rect.Bottom)
                return true;
            else
                return false;
        }

        /****************************************************************************
        *  PUBLIC STATIC bool IsPtInWindow(IntPtr hwnd, Win32Api.POINT pt)
        * 
        *  PARAMETERS: 
        *      hwnd - window hwnd
        *      pt - mouse position
        *  RETURN
        *      true - Is in window
        *      false - is not in window
        *  Calculates whether point is within window
        *  
        ****************************************************************************/

        public static bool IsPtInWindow(IntPtr hwnd, Win32Api.POINT pt)
        {
            Win32Api.RECT newRect = new Win32Api.RECT();
            // The return value of GetWindowRect is ignored; if the call fails, the
            // zero-initialised rectangle is tested.
            Win32Api.GetWindowRect(hwnd, ref newRect);

            return IsPtInRect(newRect, pt);
        }

        /********************************************************************
         * PUBLIC STATIC IntPtr WindowFromPoint(IntPtr hwndEcept, Win32Api.POINT pt)
         * PARAMETERS
         *  hwndExcept - window hwnd
         *  pt - mouse position
         * RETURN
         *  IntPtr
         *
         * This function retrieves a handle to the window that contains the specified point.
         * 
         *******************************************************************/
        public static IntPtr WindowFromPoint(IntPtr hwndExcept, Win32Api.POINT pt)
        {

            // Walks top-level windows from the top of the Z-order downward, so the first visible
            // window containing the point wins.
            IntPtr currentHwnd = IntPtr.Zero;

            do
            {
                if (currentHwnd == IntPtr.Zero)
                {
                    currentHwnd = Win32Api.GetTopWindow(IntPtr.Zero);
                }
                else
                {
                    currentHwnd = Win32Api.GetWindow(currentHwnd, Win32Api.GetWindowConstants.GW_HWNDNEXT);
                }

                if (currentHwnd == IntPtr.Zero)
                {
                    break;
                }

                // Inside a do-while, continue jumps to the loop condition, and the non-zero handle
                // lets the walk go on to the next sibling.
                if (currentHwnd == hwndExcept)
                {
                    // skip
                    continue;
                }

                if (Win32Api.IsWindowVisible(currentHwnd))
                {
                    if (IsPtInWindow(currentHwnd, pt))
                    {
                        // Once a top-level hit is found, the search descends into its children
                        // instead of scanning further siblings.
                        return InnerWindowFromPoint(currentHwnd, pt);
                    }
                }
            }
            while (currentHwnd != IntPtr.Zero);

            return IntPtr.Zero;
        }

        /// <summary>
        /// Scans the children of hwnd in Z-order and recurses into the first visible child that
        /// contains the point, so the deepest match is returned.
        /// </summary>
        public static IntPtr InnerWindowFromPoint(IntPtr hwnd, Win32Api.POINT pt)
        {
            IntPtr currentHwnd = IntPtr.Zero;

            do
            {
                if (currentHwnd == IntPtr.Zero)
                {
                    currentHwnd = Win32Api.GetTopWindow(hwnd);
                }
                else
                {
                    currentHwnd = Win32Api.GetWindow(currentHwnd, Win32Api.GetWindowConstants.GW_HWNDNEXT);
                }


                if (Win32Api.IsWindowVisible(currentHwnd) && IsPtInWindow(currentHwnd, pt))
                {
                    if (currentHwnd != hwnd)
                    {
                        return InnerWindowFromPoint(currentHwnd, pt);
                    }
                    return currentHwnd;
                }
            }
            while (currentHwnd != IntPtr.Zero);

            // When no child contains the point, the parent itself is the answer.
            return hwnd;
        }

        public static IntPtr  ToHwnd(Window wnd)
        {
            System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(wnd);
            return helper.Handle;
        }

        /// <summary>
        /// Wrap Win32Api.MoveWindow, don't move window that don't need to be moved.
        /// </summary>
        /// <param name="wnd"></param>
        /// <param name="rect"></param>
        /// <param name="bRepaint"></param>
        /// <returns></returns>
        public static bool CheckMoveWindow(Window wnd, Win32Api.RECT rect, bool bRepaint)
        {
            // Reads the current window rectangle and returns true without calling MoveWindow when
            // all four edges already match.
            Win32Api.RECT rcCurrent = new Win32Api.RECT();

            System.IntPtr hwnd = Win32Helper.ToHwnd(wnd);
            Win32Api.GetWindowRect(hwnd, ref rcCurrent);
            if (rect.Left == rcCurrent.Left && rect.Top == rcCurrent.Top && rect.Right == rcCurrent.Right && rect.Bottom == rcCurrent.Bottom)
            {
                return true;
            }
            // Converts edges to size, e.g. rect (100,50)-(900,650) moves to 100,50 with size
            // 800x600.
            return Win32Api.MoveWindow(hwnd, rect.Left, rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top, bRepaint);
        }

        /// <summary>
        /// Rewrites the MINMAXINFO passed in lParam so that a maximized window fills the work area
        /// of its nearest monitor rather than the whole monitor.
        /// </summary>
        public static void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            Win32Api.MINMAXINFO mmi = (Win32Api.MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(Win32Api.MINMAXINFO));

            // Get the right monitor for the window size and position
            int System_Info_MONITOR_DEFAULTTONEAREST = 2;
            IntPtr monitor = Win32Api.MonitorFromWindow(hwnd, System_Info_MONITOR_DEFAULTTONEAREST);


            // If no monitor is found, the structure is written back unchanged.
            if (monitor != IntPtr.Zero)
            {
                Win32Api.MONITORINFO monitorInfo = new Win32Api.MONITORINFO();
                Win32Api.GetMonitorInfo(monitor, monitorInfo);
                Win32Api.RECT rcWorkArea = monitorInfo.rcWork;
                Win32Api.RECT rcMonitorArea = monitorInfo.rcMonitor;

                // Positions are relative to the monitor origin; e.g. monitor (1920,0)-(3840,1080)
                // with work area (1920,0)-(3840,1040) gives position (0,0) and size 1920x1040.
                mmi.ptMaxPosition.X = Math.Abs(rcWorkArea.Left - rcMonitorArea.Left);
                mmi.ptMaxPosition.Y = Math.Abs(rcWorkArea.Top - rcMonitorArea.Top);
                mmi.ptMaxSize.X = Math.Abs(rcWorkArea.Right - rcWorkArea.Left);
                mmi.ptMaxSize.Y = Math.Abs(rcWorkArea.Bottom - rcWorkArea.Top);
            }

            // Copies the edited structure back into the caller's buffer, which is how the new
            // limits take effect.
            Marshal.StructureToPtr(mmi, lParam, true);
        }
    }
}
