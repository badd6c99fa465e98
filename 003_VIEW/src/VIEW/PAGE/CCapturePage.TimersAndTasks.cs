/*
 * Part of a WPF capture page: static helpers open a modal guide window owned by the main window
 * and write a registry flag once it closes. Unchecked handlers ask the shared main object to
 * refresh one area of the UI. Two delayed tasks take an unused object argument and block with
 * Thread.Sleep before re-registering an audio callback or re-enabling a control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Windows.Forms;

using System.Timers;

using System.Threading;
using System.Windows.Media.Animation;

using HCControlLibrary;

using RECentral;
using Controllayer;
using RECentral.REGISTRY;
using InfoTracker;
using AverSystemInformation;
using VIEWMODELS.VIEWMODEL;
using VIEW.WINDOW;
using Microsoft.Win32;


namespace VIEW.PAGE
{
    /// <summary>
    /// Interaction logic for Capture.xaml
    /// </summary>
    public partial class CCapturePage : Page
    {
        /// <summary>
        /// Pairs a display name with a VIDEO_INFO value; being a class, instances are passed by
        /// reference.
        /// </summary>
        private class VideoInfoStruct
        {
            public String strDisplayNmae;
            public VIDEO_INFO Video_Info;
        } 

        private static void WindowElf1_Timer_Tick()
        {
            try
            {
                // A new window is built only when none is stored or the stored one is not active,
                // so an already active window is not opened again.
                if ((CRecMain.Singleton.wElfWindow == null) || (CRecMain.Singleton.wElfWindow != null && CRecMain.Singleton.wElfWindow.IsActive == false))
                {
                    CRecMain.Singleton.wElfWindow = new ElfWindow();
                    CRecMain.Singleton.wElfWindow.Owner = System.Windows.Application.Current.MainWindow;

                    CRecMain.Singleton.wElfWindow.Topmost = true;
                    // ShowDialog blocks until the window closes, so the registry write below runs
                    // only afterwards; any exception is swallowed and leaves the flag unwritten.
                    CRecMain.Singleton.wElfWindow.ShowDialog();
                    CRegistryConfig.Singleton.Write(REG_CONFIG.TIME_GUILD, 1);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same steps as WindowElf1_Timer_Tick, writing the same registry value.
        /// </summary>
        private static void WindowElf2_Timer_Tick()
        {
            try
            {
                if ((CRecMain.Singleton.wElfWindow == null) || (CRecMain.Singleton.wElfWindow != null && CRecMain.Singleton.wElfWindow.IsActive == false))
                {
                    CRecMain.Singleton.wElfWindow = new ElfWindow();
                    CRecMain.Singleton.wElfWindow.Owner = System.Windows.Application.Current.MainWindow;

                    CRecMain.Singleton.wElfWindow.Topmost = true;
                    CRecMain.Singleton.wElfWindow.ShowDialog();
                    CRegistryConfig.Singleton.Write(REG_CONFIG.TIME_GUILD, 1);
                }
            }
            catch (Exception)
            {
            }
        }

        private void btnRecord_Unchecked()
        {
            // IsChecked.Value throws if IsChecked is null, so this relies on the button never
            // being in the indeterminate state.
            if (btnRecord.IsChecked.Value == false)
            {
                CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_RECORD);
            }
        }

        private void btnStream_Unchecked()
        {
            if (btnStream.IsChecked.Value == false)
            {
                CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_STREAM);
            }
        }
        /// <summary>
        /// Refreshes the export area whatever the button's state, as does btnLiveViewing_Unchecked.
        /// </summary>
        private static void btnTimeshift_Unchecked()
        {
            CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_EXPORT);          
        }
        private static void btnLiveViewing_Unchecked()
        {
            CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_EXPORT);
        }
        private static void PIPAudioCallbackTask(object o)
        {
            // Waits one second, then turns the callback off before on, so it ends up freshly
            // registered.
            Thread.Sleep(1000);

            CControllayer.Singleton.SetPIPAudioCallback(false);
            CControllayer.Singleton.SetPIPAudioCallback(true);
        }

        private static void SetIsEnabledCircleTask(object o)
        {
            // Blocks the calling thread for half a second before re-enabling.
            Thread.Sleep(500);
            
            CRecMain.Singleton.SetIsEnabledCircle(true);
        }

        /// <summary>
        /// Values start at 0 and rise by one, so AVM_PRCSTYPE_DDRAW is 7.
        /// </summary>
        private enum ProcType : uint
        {
            AVM_PRCSTYPE_MONITOR = 0,
            AVM_PRCSTYPE_GDI,
            AVM_PRCSTYPE_D3D8,
            AVM_PRCSTYPE_D3D9,
            AVM_PRCSTYPE_D3D10,
            AVM_PRCSTYPE_D3D11,
            AVM_PRCSTYPE_OPENGL,
            AVM_PRCSTYPE_DDRAW
        }
    }
}
