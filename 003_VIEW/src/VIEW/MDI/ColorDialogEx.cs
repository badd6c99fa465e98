/*
 * Subclasses the WinForms colour dialog to place it at a caller-given position and trim its size.
 * The hook first lets the base class handle every message. On WM_INITDIALOG it clears one style
 * bit, then moves the dialog to (_x, _y) and shrinks it by 13 by 23 pixels. On the first later
 * message 0x133 it shrinks it once more by the same amounts. RunDialog resets the once-only flag
 * so each showing repeats the whole sequence.
 */
using System;
using System.Windows.Forms;
using System.Windows;


namespace VIEW.MDI
{
    public class ColorDialogEx : ColorDialog
    {
        /// <summary>
        /// Flag sets for SetWindowPos: POS_FLAGS when only moving, WIN_FLAGS for move plus resize,
        /// SIZE_FLAGS for the later resize.
        /// </summary>
        const uint POS_FLAGS = 0x45;
        const uint WIN_FLAGS = 0x44;
        const uint SIZE_FLAGS = 0x46;
        int _x;
        int _y;
        /// <summary>
        /// Becomes true after the first successful resize on message 0x133, so later such messages
        /// do not keep shrinking the dialog.
        /// </summary>
        bool bOnceAjdustEditPanel = false;

        public ColorDialogEx(int x, int y)
        {
            _x = x;
            _y = y;
        }

        protected override IntPtr HookProc(IntPtr hWnd, int msg, IntPtr wparam, IntPtr lparam)
        {
            // The base result is returned unchanged; the code below only repositions the window.
            IntPtr iRet = base.HookProc(hWnd, msg, wparam, lparam);

            if (msg == Win32Api.WM_INITDIALOG)
            {
                int style = Win32Api.GetWindowLong(hWnd, GWL.GWL_STYLE);
                // Clears bit 0x00800000 from the dialog's window style before it is shown.
                style &= ~0x00800000;
                Win32Api.SetWindowLong(hWnd, GWL.GWL_STYLE, style);

                Win32Api.RECT rect = new Win32Api.RECT();
                bool bGetWindow = Win32Api.GetWindowRect(hWnd, ref rect);
                if (bGetWindow)
                {
                    // The new size is derived from the current rectangle, for example a 450 by 330
                    // window becomes 437 by 307.
                    Win32Api.SetWindowPos(
                        hWnd, new IntPtr(0), _x, _y,
                        (rect.Right - rect.Left) - 13, (rect.Bottom - rect.Top) - 23,
                        WIN_FLAGS
                        );
                }
                else
                {
                    // If the rectangle cannot be read, the dialog is only moved, and the zero
                    // width and height are passed alongside POS_FLAGS.
                    Win32Api.SetWindowPos(
                        hWnd, new IntPtr(0), _x, _y, 0, 0,
                        POS_FLAGS);
                }
            }

            // Shrinks the dialog by another 13 by 23 pixels, at most once per RunDialog call and
            // only once the rectangle is read successfully.
            if (msg == 0x133 && bOnceAjdustEditPanel == false)
            {
                Win32Api.RECT rect = new Win32Api.RECT();
                bool bGetWindow = Win32Api.GetWindowRect(hWnd, ref rect);
                if (bGetWindow)
                {
                    Win32Api.SetWindowPos(
                        hWnd, new IntPtr(0), 0, 0, (rect.Right - rect.Left) - 13, (rect.Bottom - rect.Top) - 23,
                        SIZE_FLAGS
                        );
                    bOnceAjdustEditPanel = true;
                }
            }

            return iRet;
        }

        protected override bool RunDialog(IntPtr hwndOwner)
        {
            // Reset before every showing so the second resize happens again for each dialog run.
            bOnceAjdustEditPanel = false;
            return base.RunDialog(hwndOwner);
        }
    }
}
