using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

namespace DesktopWindowCapture
{
    class DwcInfo
    {
        public delegate bool OnCallBackEventHandler(Process process, string strMainTitle, IntPtr hBitmap, int nWindowWidth, int nWindowHeight, bool bIsExit);
        public OnCallBackEventHandler OnCallBackEvent { private get; set; }

        public string strMainTitle = "";
        public string strFileName = "";

        public System.Threading.Thread thread;
        public System.Threading.Thread threadWaitToFind;
        private Process m_process;
        public int FrameRate = 3000;

        public bool bIsStop;
        public bool bSleepWhileSleep;

        private byte[] m_ScreenDataA;
        private byte[] m_ScreenDataB;

        private IntPtr BitmapA = IntPtr.Zero;
        private IntPtr BitmapB = IntPtr.Zero;
        private bool bIsBitmapA = true;

        public int nWindowWidth = 100;
        public int nWindowHeight = 100;

        private int StableCount = 0;

        public bool bAllowWait = true;
        public Process process
        {
            get
            {
                return m_process;
            }
            set
            {
                m_process = value;
                UpdateThread();
            }
        }

        public byte[] ScreenDataA
        {
            get
            {
                return m_ScreenDataA;
            }
            set
            {
                m_ScreenDataA = value;
            }
        }

        public byte[] ScreenDataB
        {
            get
            {
                return m_ScreenDataB;
            }
            set
            {
                m_ScreenDataB = value;
            }
        }

        internal IntPtr CaptureWindow(IntPtr handle, bool bIsBitmapA)
        {

            System.Diagnostics.Debug.WriteLine("[DWC][CaptureWindow]========================== " + bIsBitmapA.ToString());
            try
            {
                //檢查視窗處理常式是否為常式、視窗是否可見且視窗未最小化
                if (!(User32.IsWindow(handle) && User32.IsWindowVisible(handle) && !User32.IsIconic(handle)))
                {
                    System.Diagnostics.Debug.WriteLine("[DWC][IsWindow][IsWindowVisible][IsIconic]  cannot find window.");
                    return IntPtr.Zero;
                }

                System.Diagnostics.Debug.WriteLine("[DWC][A]");

                IntPtr hDestDC = User32.GetWindowDC(handle);

                System.Diagnostics.Debug.WriteLine("[DWC][B]");

                User32.RECT rect = new User32.RECT();
                var val = User32.GetWindowRect(handle, ref rect);   //Get the window dimentions

                System.Diagnostics.Debug.WriteLine("[DWC][C]");

                int x = rect.right - rect.left;
                int y = rect.bottom - rect.top;

                System.Diagnostics.Debug.WriteLine("[DWC][D] nWidth X nHeight = " + x.ToString() + " X " + y.ToString());

                if (nWindowWidth != x || nWindowHeight != y)
                {
                    //視窗大小有發生變化
                    StableCount = 0;
                    nWindowWidth = x;
                    nWindowHeight = y;
                    User32.ReleaseDC(handle, hDestDC);
                    return IntPtr.Zero;
                }
                else
                {
                    if (StableCount < 10)
                    {
                        StableCount++;
                        User32.ReleaseDC(handle, hDestDC);
                        return IntPtr.Zero;
                    }

                }

                System.Diagnostics.Debug.WriteLine("[DWC][E]");

                if (val == IntPtr.Zero || x == 0 || y == 0) { User32.ReleaseDC(handle, hDestDC); return IntPtr.Zero; }

                IntPtr memoryHdc = GetWindowDc(handle, nWindowWidth, nWindowHeight);

                System.Diagnostics.Debug.WriteLine("[DWC][F]");

                if (memoryHdc != IntPtr.Zero)
                {
                    BITMAPINFO bmpInfo = new BITMAPINFO();
                    uint nBitCount = 32;
                    //先檢查ScreenDataA空間是否足夠，不夠就要重新配置
                    //取出視窗的顏色資料
                    long bytes = nWindowWidth * 4 * nWindowHeight;

                    bmpInfo.biPlanes = 1;
                    bmpInfo.biWidth = nWindowWidth;
                    bmpInfo.biHeight = nWindowHeight;
                    bmpInfo.biCompression = 0;

                    bmpInfo.biSize = (uint)Marshal.SizeOf(bmpInfo);
                    bmpInfo.biBitCount = (ushort)nBitCount;
                    bmpInfo.biCompression = (uint)0;
                    bmpInfo.biSizeImage = (uint)bytes;

                    if (bIsBitmapA)
                    {
                        if (ScreenDataA == null || bytes != ScreenDataA.Length)
                        {
                            ScreenDataA = new byte[bytes];
                            Marshal.FreeHGlobal(BitmapA);
                            BitmapA = Marshal.AllocHGlobal((int)bytes);
                            System.Diagnostics.Debug.WriteLine("[DWC][CaptureWindow][ScreenDataA][Resize] = " + bytes.ToString());
                        }

                        if (GDI32.GetDIBits(hDestDC, memoryHdc, 0, (uint)nWindowHeight, ScreenDataA, ref bmpInfo, 0) > 0)
                        {
                            Marshal.Copy(ScreenDataA, 0, BitmapA, ScreenDataA.Length);
                        }

                        System.Diagnostics.Debug.WriteLine("[DWC][CaptureWindow][ScreenDataA][Marshal.Copy] = " + ScreenDataA.Length.ToString());
                    }
                    else
                    {
                        if (ScreenDataB == null || bytes != ScreenDataB.Length)
                        {
                            ScreenDataB = new byte[bytes];
                            Marshal.FreeHGlobal(BitmapB);
                            BitmapB = Marshal.AllocHGlobal((int)bytes);
                            System.Diagnostics.Debug.WriteLine("[DWC][CaptureWindow][ScreenDataB][Resize] = " + bytes.ToString());
                        }

                        if (GDI32.GetDIBits(hDestDC, memoryHdc, 0, (uint)nWindowHeight, ScreenDataB, ref bmpInfo, 0) > 0)
                        {
                            Marshal.Copy(ScreenDataB, 0, BitmapB, ScreenDataB.Length);
                        }

                        System.Diagnostics.Debug.WriteLine("[DWC][CaptureWindow][ScreenDataB][Marshal.Copy] = " + ScreenDataB.Length.ToString());

                    }

                    GDI32.DeleteObject(memoryHdc);
                }

                System.Diagnostics.Debug.WriteLine("[DWC][G]");

                try
                {
                    User32.ReleaseDC(hDestDC, memoryHdc);
                    User32.ReleaseDC(handle, memoryHdc);
                }
                catch
                {
                }

                User32.ReleaseDC(handle, hDestDC);

                System.Diagnostics.Debug.WriteLine("[DWC][H]");
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("[DWC][CaptureWindow][Error] = " + ex.Message);
            }

            if (bIsBitmapA) return BitmapA; else return BitmapB;
        }

        public static T FromBytes<T>(byte[] buffer)
        {
            var size = Marshal.SizeOf(typeof(T));
            IntPtr ptr = Marshal.AllocHGlobal(size);
            Marshal.Copy(buffer, 0, ptr, size);
            var result = (T)Marshal.PtrToStructure(ptr, typeof(T));
            Marshal.FreeHGlobal(ptr);

            return result;
        }

        private IntPtr GetWindowDc(IntPtr handle, int nWindowWidth, int nWindowHeight)
        {
            IntPtr bmp = IntPtr.Zero;
            try
            {
                IntPtr hWindowDC = User32.GetWindowDC(handle);
                IntPtr hMemDC = User32.GetWindowDC(handle);
                IntPtr safeDC = GDI32.CreateCompatibleDC(hWindowDC);

                bmp = GDI32.CreateCompatibleBitmap(hMemDC, nWindowWidth, nWindowHeight);
                IntPtr PreviousBitMap = GDI32.SelectObject(safeDC, bmp);
                GDI32.BitBlt(safeDC, 0, 0, nWindowWidth, nWindowHeight, hWindowDC, 0, 0, TernaryRasterOperations.SRCCOPY);
                GDI32.SelectObject(safeDC, PreviousBitMap);

                GDI32.DeleteDC(safeDC);
                GDI32.DeleteDC(bmp);                //釋放資源


                User32.ReleaseDC(handle, hWindowDC);
                User32.ReleaseDC(handle, hMemDC);
            }
            catch
            {
            }
            return bmp;
        }

        public void UpdateThread()
        {
            if ((thread != null) && (thread.IsAlive))
            {
                thread.Abort();
                thread = null;
            }

            if (m_process != null)
            {
                if ((m_process.MainWindowHandle != null) && (m_process.MainWindowHandle != IntPtr.Zero))
                {
                    thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart((object o) =>
                    {
                        try
                        {
                            ulong nFrameRate = 100000000000 / (ulong)FrameRate;
                            ulong nStartTime = 0;
                            ulong nEndTime = 0;
                            ulong lpFrequency = 0;
                            Kernal32.QueryPerformanceFrequency(ref lpFrequency);

                            while (!bIsStop)
                            {
                                Kernal32.QueryPerformanceCounter(ref nStartTime);
                                if (bSleepWhileSleep)
                                {
                                    System.Threading.Thread.Sleep(500);
                                    bSleepWhileSleep = false;
                                }

                                if (!User32.IsWindow(m_process.MainWindowHandle))
                                {
                                    //此hWind已不存在，因此先找尋是否有新的handle On more chance
                                    var foundGuestInfo = GetLegalProcess(m_process.MainWindowTitle, strFileName);
                                    if (foundGuestInfo != null)
                                    {
                                        m_process = foundGuestInfo;
                                    }
                                    else
                                    {
                                        OnCallBackEvent(process, strMainTitle, IntPtr.Zero, nWindowWidth, nWindowHeight, true); /// 所要找的程式已經遺失，傳絕航叫父層關閉
                                    }
                                    System.Threading.Thread.Sleep(500);
                                }
                                else if (!User32.IsWindowVisible(m_process.MainWindowHandle) || User32.IsIconic(m_process.MainWindowHandle)) 
                                {
                                    OnCallBackEvent(process, strMainTitle, IntPtr.Zero, nWindowWidth, nWindowHeight, false); /// 所要找的程式已經被最小化  
                                    System.Threading.Thread.Sleep(500);
                                }
                                else
                                {
                                    #region 新的CaptureWindow
                                    var hSource = CaptureWindow(m_process.MainWindowHandle, bIsBitmapA);
                                    //hSource not equal(0)就表示需要回推給父層
                                    if (hSource != IntPtr.Zero)
                                    {
                                        OnCallBackEvent(process, strMainTitle, hSource, nWindowWidth, nWindowHeight, false);
                                        bIsBitmapA = !bIsBitmapA;
                                    }
                                    Kernal32.QueryPerformanceCounter(ref nEndTime);
                                    var nOut = (double)(nEndTime - nStartTime) / (double)lpFrequency * 1000;
                                    if (nOut < (nFrameRate / 1000000))
                                    {
                                        System.Threading.Thread.Sleep((int)((nFrameRate / 1000000) - nOut));
                                    }
                                    #endregion 新的CaptureWindow
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                        finally
                        {
                            bIsStop = true;
                        }
                    }));
                    thread.IsBackground = true;
                }
            }
        }

        public Process GetLegalProcess(string MainTitle, string strFileName)
        {
            Process foundGuestInfo = null;
            try
            {
                //取得全部程式
                var guestList = Process.GetProcesses();
                foundGuestInfo = guestList.FirstOrDefault(x => x != null && x.MainWindowHandle != null && x.MainWindowHandle != IntPtr.Zero
                                                            && !string.IsNullOrWhiteSpace(x.MainWindowTitle) && x.MainWindowTitle.Equals(MainTitle)); //找出名字相同
                if (!string.IsNullOrWhiteSpace(strFileName))
                {
                    if ((foundGuestInfo == null) || ((foundGuestInfo != null) && (foundGuestInfo.MainWindowHandle == IntPtr.Zero)))
                    {
                        foundGuestInfo = guestList.FirstOrDefault(x => x != null && x.MainWindowHandle != null && x.MainWindowHandle != IntPtr.Zero
                                                                        && GetProcessPath(x.Id).Equals(strFileName));
                    }

                }
            }
            catch (Exception ex)
            { }

            return foundGuestInfo;
        }

        private string GetProcessPath(int nId)
        {
            string strRet = "";

            try
            {
                using (var searcher = new System.Management.ManagementObjectSearcher("SELECT ProcessId, ExecutablePath, CommandLine FROM Win32_Process"))
                using (var results = searcher.Get())
                {
                    var query = from p in System.Diagnostics.Process.GetProcesses()
                                join mo in results.Cast<System.Management.ManagementObject>()
                                on p.Id equals (int)(uint)mo["ProcessId"]
                                select new
                                {
                                    Process = p,
                                    Path = (string)mo["ExecutablePath"],
                                    CommandLine = (string)mo["CommandLine"],
                                };

                    var foundItem = query.FirstOrDefault(x => x.Process != null && x.Process.Id == nId);
                    if ((foundItem != null) && (!string.IsNullOrWhiteSpace(foundItem.Path)))
                    {
                        strRet = foundItem.Path;
                    }
                }
            }
            catch
            {
            }
            return strRet;
        }
    }
}
