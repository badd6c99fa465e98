/*
 * Keeps the picture-in-picture windows of one MdiContainer and caches their overlay view models by
 * source name, so that a reopened source can reuse a view model that no live window is previewing.
 * AddMDIChild checks that cache, builds the MdiChild and appends it, then hands it to
 * ReplaceMDIChild, which sets order, opacity and flags, places it through SetMDIChildRect and
 * turns on its audio item. The two dictionaries share keys: one holds the view model, the other
 * says whether a live child is using it. DeleteMdiChild only clears that flag, while the
 * DeletePipOverlayViewModel methods dispose view models and drop keys. MDIContainer must be
 * assigned before use, and Dispose empties it.
 */
using CefSharp;
using VIEW;
using VIEW.MDI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using VIEWMODELS.VIEWMODEL;


namespace RECentral
{
    //共用的MDI管理物件
    public class CMDIManager : DorteRo.UTIL.IDisposableBase
    {
        #region Member
        /// <summary>
        /// Holds the windows every method works on; most methods do nothing while it is null, and
        /// Dispose sets it back to null after emptying it.
        /// </summary>
        private MdiContainer m_MDIContainer = null;
        private bool m_bDisposed = false;
        public MdiContainer MDIContainer
        {
            get { return m_MDIContainer; }
            set { m_MDIContainer = value; }
        }
        #endregion
        //存放已有的OverlayComponent,同時當跨頁運用時可提升效能,減少不必要的防呆
        public object m_objOverlayComponentlocker = new object();
        /// <summary>
        /// Cache keyed by source string or device display name; the previewing dictionary uses the
        /// same keys, and both are added and removed together. m_objOverlayComponentlocker guards
        /// the scans over this cache, but AddMDIChild and InitAllMdiChild add entries outside the
        /// lock.
        /// </summary>
        private Dictionary<String, CPIPOverlayViewModel> m_ExistOverlayComponents = new Dictionary<string, VIEWMODELS.VIEWMODEL.CPIPOverlayViewModel>();
        /// <summary>
        /// True while a child window uses the cached view model under that key. AddMDIChild will
        /// not hand out a view model whose flag is true, and DeleteMdiChild sets it to false so the
        /// view model can be reused.
        /// </summary>
        private Dictionary<String, Boolean> m_OverlayIsPreviewing = new Dictionary<string, bool>();
        public Dictionary<String, CPIPOverlayViewModel> ExistOverlayComponents { get { return m_ExistOverlayComponents; } }
        public Dictionary<String, Boolean> OverlayIsPreviewing { get { return m_OverlayIsPreviewing; } }
        #region 建構/解構
        public CMDIManager()
            : base()
        {
        }

        /// <summary>
        /// finalize(解構)
        /// </summary>
        ~CMDIManager()
        {
            // Runs from the finalizer, so it passes false and no child window is touched; only an
            // explicit Dispose releases the children.
            Dispose(false);
        }

        /// <summary>
        /// Dispose MDI Manager
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // A second Dispose call returns here, so the children are disposed only once.
            if (m_bDisposed)
                return;
            if (disposing)
            {
                if (m_MDIContainer != null)
                {
                    // Disposes and removes index 0 until the list is empty, so each child is
                    // disposed before it leaves the container and no index shifts under a forward
                    // loop.
                    while (m_MDIContainer.Children.Count > 0)
                    {
                        m_MDIContainer.Children[0].Dispose();
                        m_MDIContainer.Children.RemoveAt(0);
                    }
                    m_MDIContainer = null;
                }
            }

            // Set on both paths, so a later explicit Dispose after finalization does nothing.
            m_bDisposed = true;
        }
        #endregion
        #region Method
        /// <summary>
        /// Finds the first window on the given host whose device has the PW313D bandwidth limit
        /// feature, and drops its resolution from 1920x1080 to 1280x720 if the combo box currently
        /// shows 1920x1080. A null or empty host path returns at once.
        /// </summary>
        public void ResetPw313dDevice(string strHostPath)
        {
            if (string.IsNullOrEmpty(strHostPath))
                return;

            //找到這台已經設為Presenter3位置的設備
            for(int i= 0;i< m_MDIContainer.Children.Count;i++)
            {
                var child = m_MDIContainer.Children[i];
                
                if (child == null)
                    continue;

                // Windows whose device lacks the LIMIT_PW313D_USB_BANDWIDTH feature are skipped.
                if (!Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(child.DeviceDisplayName, Controllayer.CDeviceFeatureParser.DeviceFeature.LIMIT_PW313D_USB_BANDWIDTH))
                    continue;

                var dev = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(child.DeviceDisplayName);
                // Only a device whose host path equals the argument is handled; unknown devices
                // are skipped.
                if (dev == null || strHostPath != dev.DeviceHostPath)
                    continue;

                //已經限制1920*1080則設定成1280*720
                if (dev.MdiViewModel != null && dev.MdiViewModel.cbbxResolution != null && "1920x1080" == dev.MdiViewModel.cbbxResolution.Content.ToString())
                    dev.MdiViewModel.updateResolution("1280x720");

                // Stops at the first matching device, whether or not its resolution was changed,
                // so at most one device is lowered per call.
                break;
            }
        }
        /// <summary>
        /// Returns true when the first flagged device on the host has an input source of 2592x1944,
        /// 2592x1456 or 1920x1080. bLimit1 picks the feature flag: false checks
        /// LIMIT_PW313D_USB_BANDWIDTH, true checks LIMIT_PW313D_USB_BANDWIDTH_IN_SAME_HOST.
        /// </summary>
        public bool CheckPw313dLimit(string strHostPath, bool bLimit1)
        {
            bool bReset = false;

            //找到這台已經設為Presenter3位置的設備
            for (int i = 0; i < m_MDIContainer.Children.Count; i++)
            {
                var child = m_MDIContainer.Children[i];

                if (child == null)
                    continue;

                if (bLimit1 == false && !Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(child.DeviceDisplayName, Controllayer.CDeviceFeatureParser.DeviceFeature.LIMIT_PW313D_USB_BANDWIDTH))
                     continue;

                if (bLimit1 == true && !Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(child.DeviceDisplayName, Controllayer.CDeviceFeatureParser.DeviceFeature.LIMIT_PW313D_USB_BANDWIDTH_IN_SAME_HOST))
                    continue;

                var dev = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(child.DeviceDisplayName);
                // A window without a view model is skipped as well, because the width and height
                // come from it.
                if ( dev == null || strHostPath != dev.DeviceHostPath || child.ViewModel == null )
                    continue;

                var width = child.ViewModel.InputSrcWidth;
                var height = child.ViewModel.InputSrcHeight;

                //檢查1080P 1944P 1456P
                if((width == 2592 && height == 1944) || (width == 2592 && height == 1456) || (width == 1920 && height == 1080) )
                    bReset = true;

                break;
                
                
            }

            return bReset;
        }//partial update for 原解析度出的流量大於後端支援的流量
        /// <summary>
        /// 加入一個MDIChild
        /// </summary>
        /// <param name="_eType">類型(video or image)</param>
        /// <param name="_str">路徑</param>
        /// <param name="_ptPos">位置</param>
        /// <param name="_ptWH">大小</param>
        /// <param name="_bCanResize">是否允許被resize</param>
        /// <param name="_bKeepPosition">是否保持此位置不隨fullscreen的resize而變更</param>
        /// <param name="_bKeepRatio">是否維持ratio</param>
        /// <param name="_nOpacity">透明度</param>
        /// <returns>回傳MDIChild的索引</returns>
        public int AddMDIChild(PIP_TYPE _eType, string _str, Point _ptPos, Point _ptWH, bool _bCanResize, bool _bKeepPosition, bool _bKeepRatio, int _nOpacity,bool isEnding=false,string strDeviceName="")
        {
            // Passing -1 as the order makes the order equal to the new child's index.
            int nRet = AddMDIChild(-1, _eType, _str, _ptPos, _ptWH, _bCanResize, _bKeepPosition, _bKeepRatio, _nOpacity, isEnding,strDeviceName);
            // -1 means no container was set, so nothing is refreshed or initialized.
            if (-1 != nRet && null != MDIContainer)
            {
                MDIContainer.Children[nRet].Refresh = true;
                // Web browser windows are never initialized here even when ready; other types are
                // force-initialized once IsReadyToInitial reports true.
                if (MDIContainer.Children[nRet].IsReadyToInitial() && false == (MDIContainer.Children[nRet].PIPType == PIP_TYPE.WEB_BROSWER))
                    MDIContainer.Children[nRet].Initialize(true);
            }
            return nRet;
        }

        /// <summary>
        /// 加入一個MDIChild
        /// </summary>
        /// <param name="_nOrderIdx">loading時的order</param>
        /// <param name="_eType">類型(video or image)</param>
        /// <param name="_str">路徑</param>
        /// <param name="_ptPos">位置</param>
        /// <param name="_ptWH">大小</param>
        /// <param name="_bCanResize">是否允許被resize</param>
        /// <param name="_bKeepPosition">是否保持此位置不隨fullscreen的resize而變更</param>
        /// <param name="_bKeepRatio">是否維持ratio</param>
        /// <param name="_nOpacity">透明度</param>
        /// <returns>回傳MDIChild的索引</returns>
        public int AddMDIChild(int _nOrderIdx, PIP_TYPE _eType, string _str, Point _ptPos, Point _ptWH, bool _bCanResize, bool _bKeepPosition, bool _bKeepRatio, int _nOpacity,bool IsEnding=false,string strDeviceName="")
        {
            // Stays -1 when no container is set, which callers treat as failure.
            int nRet = -1;
            if (null != m_MDIContainer)
            {//判斷cbbx選中的項目是否會重複，如果是已經存在的，就不用做initialize,否則會遇到播放崩潰的問題。
                CPIPOverlayViewModel viewmodel = null;
                lock (m_objOverlayComponentlocker)
                {
                    foreach (var overlaycomponent in m_ExistOverlayComponents)
                    {
                        try
                        {
                            // Match rule: when _str holds the video split marker past position 0,
                            // an entry matches if _str contains the part of the key before its own
                            // marker; otherwise the whole key must equal _str. A key without the
                            // marker makes Substring throw on index -1, and the catch below moves
                            // on to the next entry.
                            int indexofvideo = _str.IndexOf(Controllayer.ControllayerConstance.VIDEO_FILE_SPLIT);
                            if ((indexofvideo > 0 && _str.Contains(overlaycomponent.Key.Substring(0, overlaycomponent.Key.IndexOf(Controllayer.ControllayerConstance.VIDEO_FILE_SPLIT)))) || _str.Equals(overlaycomponent.Key))
                            {
                                // The lookup uses _str, not the matched key, so a match on the
                                // prefix alone yields a view model only if _str itself is cached.
                                m_ExistOverlayComponents.TryGetValue(_str, out viewmodel);
                                if (viewmodel != null)
                                {
                                    // A cached view model that a live window is previewing is not
                                    // shared; it is dropped and the scan goes on to look for
                                    // another match.
                                    if (m_OverlayIsPreviewing[_str])
                                    {
                                        viewmodel = null;
                                        continue;
                                    }
                                }
                                // The first match whose view model is free, or missing, ends the
                                // scan.
                                break;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                // viewmodel is null when no free cached one was found, and the MdiChild gets it as
                // passed.
                MdiChild mdiChild = new MdiChild(_eType, _str, _bCanResize, viewmodel,strDeviceName);
                // A new source caches the child's view model and marks it as previewing, so the
                // next AddMDIChild for the same source will not reuse it.
                if (!m_ExistOverlayComponents.ContainsKey(_str) && !string.IsNullOrEmpty(_str))
                {
                    m_ExistOverlayComponents.Add(_str, mdiChild.ViewModel);
                    m_OverlayIsPreviewing.Add(_str, true);
                }
                else
                {
                    // An existing key is marked as in use again, because the child just built is
                    // using it.
                    m_OverlayIsPreviewing[_str] = true;
                }
                // For video file sources, playback is reset through the control layer before the
                // window is shown.
                if (_str.Contains(Controllayer.ControllayerConstance.VIDEO_FILE_SPLIT))
                    Controllayer.CControllayer.Singleton.ResetPlaybackAction(_str);

                // An ending clip turns fit-to-size off; any other add turns it on.
                mdiChild.ViewModel.IsPhotoFitSize = !IsEnding;
                // The new child's index is the count before Add, so it becomes the last child.
                nRet = m_MDIContainer.Children.Count;
                m_MDIContainer.Children.Add(mdiChild);
                if (-1 == _nOrderIdx)
                    _nOrderIdx = nRet;
                // Position, size, order, opacity and audio are applied only after the child is in
                // the container, because ReplaceMDIChild works by index.
                ReplaceMDIChild(nRet,
                                _nOrderIdx,
                                _ptPos,
                                _ptWH,
                                _bKeepPosition,
                                _bKeepRatio,
                                _nOpacity);
                //更新PIP Audio的DataContext
                CRecMain.Singleton.ManagerPIP.RefreshMDIAudioDataContext();
            }
            return nRet;
        }

        /// <summary>
        /// 取代原有的MDIChild(該名稱的重複以及metaData的檢查會做)
        /// </summary>
        /// <param name="_Idx">Child的位置</param>
        /// <param name="_nOrderIdx">loading時的order</param>
        /// <param name="_ptPos">位置</param>
        /// <param name="_ptWH">大小</param>
        /// <param name="_bKeepPosition">是否保持此位置不隨fullscreen的resize而變更</param>
        /// <param name="_bKeepRatio">是否維持ratio</param>
        /// <param name="_nOpacity">透明度</param>
        /// <returns>回傳MDIChild的索引</returns>
        public int ReplaceMDIChild(int _Idx,
                                        int _nOrderIdx,
                                        Point _ptPos,
                                        Point _ptWH,
                                        bool _bKeepPosition,
                                        bool _bKeepRatio,
                                        int _nOpacity)
        {
            // Works on an existing index; -1 or a missing container leaves the child untouched and
            // returns the index as given.
            if (-1 != _Idx && null != m_MDIContainer)
            {
                m_MDIContainer.Children[_Idx].OrderIdx = _nOrderIdx;
                m_MDIContainer.Children[_Idx].KeepPosition = _bKeepPosition;
                m_MDIContainer.Children[_Idx].KeepRatio = _bKeepRatio;
                m_MDIContainer.Children[_Idx].WinOpacity = _nOpacity;

                // Size and position come first, and the audio item is then shown for the child.
                SetMDIChildRect(_Idx, _ptPos, _ptWH);
                SetAudioItemControl(_Idx, true);
            }
            return _Idx;
        }

        /// <summary>
        /// 設定遊標位置和wiget大小
        /// </summary>
        /// <param name="_Idx">遊標</param>
        /// <param name="_ptPos">位置</param>
        /// <param name="_ptWH">大小</param>
        private void SetMDIChildRect(int _Idx, Point _ptPos, Point _ptWH)
        {
            if (-1 != _Idx && null != m_MDIContainer)
            {
                double nX, nY;
                Size scMdiContainer = CRecMain.Singleton.ManagerPIP.GetMdiContainerControllerSize(); //取得遊標所在的widget大小

                CRecMain.Singleton.getMdiContainerCurrentActualSize();
#region Width/Height Calculation Code
                // _ptWH is a fraction of the container. Example: a 1200x600 container with _ptWH
                // (0.5, 0.25) gives a 600x150 window.
                nX = scMdiContainer.Width * _ptWH.X;

                nY = scMdiContainer.Height * _ptWH.Y;

                m_MDIContainer.Children[_Idx].Width = nX;//設置遊標寬度
                m_MDIContainer.Children[_Idx].Height = nY;//設置遊標高度
#endregion
                // _ptPos is scaled against the container as X/120 and Y/60 of its size. Example: a
                // 1200x600 container with _ptPos (30, 15) gives a top-left corner of (300, 150).
                double containerProportionWidth = Convert.ToDouble(scMdiContainer.Width * _ptPos.X / 120.0);
                double containerProportionHeight = scMdiContainer.Height * _ptPos.Y / 60.0;
                Point tempPos = new Point(containerProportionWidth, containerProportionHeight);
                //初步處理PIP出界位置
                Rect oPipRect = new Rect();
                oPipRect.X = tempPos.X;
                oPipRect.Y = tempPos.Y;
                oPipRect.Width = nX;
                oPipRect.Height = nY;
                //設置遊標x,y座標傳入利用mdi container裡的InvalidateSize方法調整至螢幕可見範圍
                m_MDIContainer.Children[_Idx].Position = m_MDIContainer.InvalidateSize(oPipRect, true);//設置游標位置

            }
        }

        /// <summary>
        /// 移除MDIChild
        /// </summary>
        public bool DeleteMdiChild(int _nMdiChildIndex)
        {
            bool bRet = false;
            try
            {
                // Audio is switched off while the child is still in the list, because
                // SetAudioItemControl looks the child up by index.
                SetAudioItemControl(_nMdiChildIndex, false);
                m_MDIContainer.Children[_nMdiChildIndex].Dispose();
                // The display name is read from the disposed child before it is removed, and only
                // the previewing flag is cleared. The cached view model stays, so a later
                // AddMDIChild for the same source can reuse it.
                if (m_OverlayIsPreviewing.ContainsKey(m_MDIContainer.Children[_nMdiChildIndex].DeviceDisplayName))
                    m_OverlayIsPreviewing[m_MDIContainer.Children[_nMdiChildIndex].DeviceDisplayName] = false;
                m_MDIContainer.Children.RemoveAt(_nMdiChildIndex);
                bRet = true;
            }
            catch (Exception)
            {
            }
            // Any exception, including a bad index, leaves the result false and is not logged.
            return bRet;
        }

        /// <summary>
        /// Disposes every cached overlay view model and then empties both dictionaries, so no later
        /// AddMDIChild can reuse one.
        /// </summary>
        public void DeleteAllPipOverlayViewModel()
        {
            CPIPOverlayViewModel viewmodel = null;
            lock (m_objOverlayComponentlocker)
            {
                foreach (var overlaycomponent in m_ExistOverlayComponents)
                {
                    viewmodel = null;
                    m_ExistOverlayComponents.TryGetValue(overlaycomponent.Key, out viewmodel);
                    if (viewmodel != null)
                    {
                        viewmodel.Dispose();
                        viewmodel = null;
                    }
                }
            }
            // Clearing happens after the lock is released and after the loop, because clearing
            // during the foreach would invalidate the enumerator.
            m_ExistOverlayComponents.Clear();
            m_OverlayIsPreviewing.Clear();
        }

        /// <summary>
        /// Disposes the cached view model whose key equals the display name of child nChild, and
        /// removes its key from both dictionaries; the child itself stays in the container.
        /// </summary>
        public void DeletePipOverlayViewModel(int nChild)
        {
            CPIPOverlayViewModel viewmodel = null;
            try
            {
                lock (m_objOverlayComponentlocker)
                {
                    foreach (var overlaycomponent in m_ExistOverlayComponents)
                    {
                        if (m_MDIContainer.Children[nChild].DeviceDisplayName.Equals(overlaycomponent.Key))
                        {
                            viewmodel = null;
                            m_ExistOverlayComponents.TryGetValue(overlaycomponent.Key, out viewmodel);
                            if (viewmodel != null)
                            {
                                viewmodel.Dispose();
                                viewmodel = null;
                            }
                            m_ExistOverlayComponents.Remove(overlaycomponent.Key);
                            m_OverlayIsPreviewing.Remove(overlaycomponent.Key);
                            // Removing entries during a foreach invalidates the enumerator, so the
                            // loop must stop right after the removal.
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An invalid index or other failure is logged here instead of being thrown.
                InfoTracker.CAVerDebug.Log("Exception : {0}", e);
            }

        }

        /// <summary>
        /// 設置音訊控制項(聲道顯示/解除顯示)
        /// </summary>
        private void SetAudioItemControl(int _Idx, bool _bAdd)
        {
            // -1 or a missing container does nothing; a child without a view model is skipped as
            // well.
            if (-1 != _Idx && null != m_MDIContainer)
            {
                CPIPOverlayViewModel pipOverlayViewModel = m_MDIContainer.Children[_Idx].ViewModel;
                if (null != pipOverlayViewModel)
                {
                    //Main頁面播放聲道的MDI會顯示於mainviewmodel上，此處做防呆
                    if (CRecMain.Singleton.CheckAudioDeviceIsUsed(pipOverlayViewModel.DeviceDisplayName))
                        return;
                    // true shows the channel item and false removes it; AddMDIChild, through
                    // ReplaceMDIChild, and DeleteMdiChild are the callers.
                    pipOverlayViewModel.SetAudioItemControl(_bAdd);
                }
            }
        }

        /// <summary>
        /// 提供Idx號碼取得mdi子視窗
        /// </summary>
        /// <param name="_nIdx">MDIChild的號碼</param>
        /// <returns>MDIChild視窗</returns>
        public MdiChild GetMdiChild(int _nIdx)
        {
            MdiChild _oRet = null;
            try
            {

                // Indexes outside 0..Count-1 return null rather than throwing.
                if (null != m_MDIContainer && _nIdx < m_MDIContainer.Children.Count && _nIdx >= 0)
                {
                    _oRet = m_MDIContainer.Children[_nIdx];
                }
            }
            catch (ArgumentOutOfRangeException ex)
            {
                InfoTracker.CAVerDebug.Log("GetMdiChild fail, exception = {0}", ex);
                
            }
            return _oRet;
        }

        /// <summary>
        /// 用name取得mdi child窗
        /// </summary>
        /// <param name="_strDisplayName">MDIChild的名稱</param>
        /// <returns>MDIChild視窗</returns>
        public MdiChild GetMdiChild(string _strDisplayName)
        {
            // Matches DeviceDisplayName ignoring case with the invariant culture, and returns the
            // first match or null; the position and ratio lookups below match MdiChildName with a
            // case-sensitive compare.
            if (null != m_MDIContainer && m_MDIContainer.Children != null && m_MDIContainer.Children.Count > 0)
                return m_MDIContainer.Children
                                     .FirstOrDefault(x => x.DeviceDisplayName.Equals(_strDisplayName,StringComparison.InvariantCultureIgnoreCase));
            return null;
        }

        /// <summary>
        /// 取得MDIChild數量
        /// </summary>
        public int GetMdiChildCount()
        {
            int _nRet = 0;
            if (null != m_MDIContainer)
            {
                // With no container the count is 0, so loops driven by this count do nothing.
                _nRet = m_MDIContainer.Children.Count;
            }
            return _nRet;
        }

        /// <summary>
        /// 取得MDIChild座標
        /// </summary>
        /// <param name="_nIdx">MDIChild號碼</param>
        /// <returns>該MDIChild座標</returns>
        public Point GetMdiChildPos(int _nIdx)
        {
            Point _ptRet = new Point(0, 0);
            if (null != m_MDIContainer && _nIdx >= 0 && _nIdx < m_MDIContainer.Children.Count)
            {
                // Returns the stored Position; an index out of range gives (0,0).
                _ptRet = m_MDIContainer.Children[_nIdx].Position;
            }
            return _ptRet;
        }

        /// <summary>
        /// 取得MDIChild目前顯示座標
        /// </summary>
        /// <param name="_strDisplayName">MDIChild名稱</param>
        /// <returns>該MDIChild座標</returns>
        public Point GetMdiChildPos(string _strDisplayName)
        {
            Point ptPos = new Point(0, 0);
           
            // The lookup runs through CRecMain's invoker because TranslatePoint needs the visual
            // tree. ptPos is captured by the lambda, so the returned value is whatever the
            // delegate wrote, or (0,0) if no name matched.
            CRecMain.Singleton.InvokeIfNecessary(true, new Action(() =>
            {
                foreach (var child in m_MDIContainer.Children)
                {
                    if (String.Compare(_strDisplayName, child.MdiChildName) == 0)
                    {
                        // Translating the container's origin into the child's space gives the
                        // child's offset with its sign reversed. Example: a child at (100, 50)
                        // yields (-100, -50), and Abs gives back (100, 50).
                        Point RealPoint = m_MDIContainer.TranslatePoint(new Point(0, 0), child);
                        //x,y都取絕對值,最小值都0
                        ptPos.X = Math.Abs(RealPoint.X);
                        ptPos.Y = Math.Abs(RealPoint.Y);
                        break;
                    }
                }

            }));
            return ptPos;
        }

        /// <summary>
        /// 取得MDIChild(以名稱比對)寬高的比例,如果沒有找到會rturn0,0
        /// </summary>
        public Point GetMdiChildWidthHeightRatio(string _strDisplayName)
        {
            Point ptRet = new Point(0, 0);

            // The first child whose MdiChildName equals the name exactly supplies the ratio; if
            // none matches, (0,0) is returned.
            foreach (MdiChild child in m_MDIContainer.Children)
            {
                if (String.Compare(child.MdiChildName, _strDisplayName) == 0)
                {
                    ptRet = child.GetWidthHeightRatio();
                    break;
                }
            }
            return ptRet;
        }

        /// <summary>
        /// 取得MDIChild(以索引號)寬高的比例,如果沒有找到會rturn0,0
        /// </summary>
        public Point GetMdiChildWidthHeightRatio(int _nIdx)
        {
            Point ptRet = new Point(0, 0);

            // An index outside the list returns (0,0) rather than throwing.
            if (_nIdx >= 0 && _nIdx < m_MDIContainer.Children.Count)
            {
                ptRet = m_MDIContainer.Children[_nIdx].GetWidthHeightRatio();
            }
            return ptRet;
        }

        /// <summary>
        /// Initialize所有的child,有時需要在外面判斷是否要以機能性再次Initalize
        /// </summary>
        public void InitAllMdiChild(bool bForce=false)
        {
            if (null != m_MDIContainer)
            {
                foreach (MdiChild child in m_MDIContainer.Children)
                {
                    if (child != null)
                    {
                        // Focus is taken away from each child before it is initialized; bForce is
                        // passed through to Initialize.
                        child.ForceToLostFocus();
                        child.Initialize(bForce);
                    }
                    // Children not yet cached are added and marked as previewing, so their view
                    // models are not handed to another window.
                    if (!m_ExistOverlayComponents.ContainsKey(child.DeviceDisplayName) && !string.IsNullOrEmpty(child.DeviceDisplayName))
                    {
                        m_ExistOverlayComponents.Add(child.DeviceDisplayName, child.ViewModel);
                        m_OverlayIsPreviewing.Add(child.DeviceDisplayName, true);
                    }
                }
            }
        }

        /// <summary>
        /// 顯示/不顯示所有的MDIChildWindow
        /// </summary>
        public void ShowAllMdiChildWindow(bool _bShow)
        {
            if (null != m_MDIContainer)
            {
                for (int i = 0; i < m_MDIContainer.Children.Count; i++)
                {
                    MdiChild child = m_MDIContainer.Children[i];
                    if (child != null)
                    {
                        // Visibility is changed through CRecMain's invoker, once per child. Hidden
                        // keeps the window's layout space, whereas Collapsed would not.
                        CRecMain.Singleton.InvokeIfNecessary(true, () =>
                        {
                            if (_bShow == true)
                            {
                                child.Visibility = Visibility.Visible;
                            }
                            else
                                child.Visibility = Visibility.Hidden;
                        });

                    }
                }
            }
        }

        /// <summary>
        /// 更新所有Child的位置
        /// </summary>
        public void UpdateAllMdiChildPosition()
        {
            try
            {
                if (null != m_MDIContainer)
                {
                    // Pushes each child's info again; any exception stops the loop and is
                    // swallowed.
                    foreach (MdiChild child in m_MDIContainer.Children)
                    {
                        if (child != null)
                        {
                            child.SetMdiChildInfo();
                        }
                    }
                }
            }
            catch(Exception)
            {

            }
        }
        /// <summary>
        /// 更新所有Child的PIP資訊
        /// </summary>
        public void UpdateAllMdiChildPIPInfo()
        {
            if (null != m_MDIContainer)
            {
                foreach (MdiChild child in m_MDIContainer.Children)
                {
                    if (child != null)
                    {
                        child.SetMdiChildInfo();

                        // Besides SetMdiChildInfo, web browser windows refresh their resolution
                        // and video info by stream ID, and DTV capture windows ask the control
                        // layer for new video info.
                        if (child.PIPType == PIP_TYPE.WEB_BROSWER)
                        {
                            CRecMain.Singleton.webObject.UpdateResolution(child.ViewModel.StreamID);
                            CRecMain.Singleton.webObject.ForceToRefreshAllWebVideoInfo(child.ViewModel.StreamID);
                        }
                        else if (child.PIPType == PIP_TYPE.DTV_CAPTURE)
                        {
                            Controllayer.CControllayer.Singleton.DtvControll.ForceToUpdateVideoInfo(child.ViewModel.StreamID);
                        }
                    }
                }
            }
        }
        public void RefreshAllMdiChildVideo()
        {
        }

        /// <summary>
        /// 自View開/關Action
        /// </summary>
        public void ChangeAllMdiChildAction(bool bAction)
        {
            if (null != m_MDIContainer)
            {
                foreach (MdiChild child in m_MDIContainer.Children)
                {
                    if (child != null)
                    {
                        ParameterizedThreadStart pts = null;
                        // Each child gets its own background thread, so the method returns before
                        // any ChangeAction finishes and the calls may finish in any order.
                        // Background threads do not keep the process alive.
                        pts = new ParameterizedThreadStart((o) => child.ChangeAction(bAction));
                        Thread th = new Thread(pts);
                        th.IsBackground = true;
                        th.Start();
                    }
                }
            }
        }

        /// <summary>
        /// MdiChild順序往後
        /// </summary>
        public bool MdiContainerOrderDown(int _nSelectedIndex)
        {
            bool bRet = false;
            if (null != m_MDIContainer)
            {
                // Needs a next slot. Example: with 4 children, index 2 moves to 3, while index 3
                // returns false.
                if (_nSelectedIndex + 1 < m_MDIContainer.Children.Count)
                {
                    // The moved child's OrderIdx is set to its new index before the list is
                    // reordered.
                    m_MDIContainer.Children[_nSelectedIndex].OrderIdx = _nSelectedIndex + 1;
                    m_MDIContainer.Children.Move(_nSelectedIndex, _nSelectedIndex + 1);
                    bRet = true;
                }
            }

            return bRet;
        }

        public bool MdiContainerOrderUp(int _nSelectedIndex)
        {
            InfoTracker.CAVerDebug.Log("+");
            bool bRet = false;
            if (null != m_MDIContainer)
            {
                // Index 0 is already first, so it returns false.
                if (_nSelectedIndex > 0)
                {
                    m_MDIContainer.Children[_nSelectedIndex].OrderIdx = _nSelectedIndex - 1;
                    m_MDIContainer.Children.Move(_nSelectedIndex, _nSelectedIndex - 1);
                    bRet = true;
                }
            }
            InfoTracker.CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }

        public bool MdiContainerOrderInsert(int _nSelectedIndex, int _nTargetIndex)
        {
            InfoTracker.CAVerDebug.Log("+");
            bool bRet = false;
            if (null != m_MDIContainer)
            {
                // Equal indexes do nothing and return false; other pairs set the moved child's
                // OrderIdx to the target, then move it there.
                if (_nTargetIndex != _nSelectedIndex)
                {
                    m_MDIContainer.Children[_nSelectedIndex].OrderIdx = _nTargetIndex;
                    m_MDIContainer.Children.Move(_nSelectedIndex, _nTargetIndex);
                    bRet = true;
                }
            }
            InfoTracker.CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }

        /// <summary>
        /// Empties the container the way Dispose does, but keeps the container and both overlay
        /// dictionaries.
        /// </summary>
        public void ClearMdiChildAll()
        {
            if (null != m_MDIContainer)
            {
                while (m_MDIContainer.Children.Count > 0)
                {
                    m_MDIContainer.Children[0].Dispose();
                    m_MDIContainer.Children.RemoveAt(0);
                }
            }
        }

        #endregion
    }
}
