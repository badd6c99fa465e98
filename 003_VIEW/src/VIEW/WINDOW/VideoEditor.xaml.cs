/*
 * Lets the user pick a start and end time in a recorded video and export that span, either as a
 * straight cut or re-encoded under a chosen transcode mode. The constructor registers a unique
 * device name with the control layer and reads the file's parameters. OnLoaded hosts a WinForms
 * panel for the preview, starts file playback into it, reads the duration and starts the view
 * model's polling. The slider, time-box and run/stop handlers all steer playback through the
 * shared view model, whose m_bPauseUpdateMediaPosition flag decides whether a position change is
 * applied at once or throttled. Export and cancel call the control layer with the same device
 * name, and unloading unregisters it.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Runtime.InteropServices;

using DorteRo;
using Controllayer;
using Controllayer.VideoParam;
using Controllayer.REGISTRY;
using InfoTracker;
using RECentral;
using RECentral.REGISTRY;
using HCControlLibrary;
using VIEWMODELS.VIEWMODEL;
using static RECentral.REGISTRY.CRegistryProfile;
using REGISTRY = Controllayer.REGISTRY;

namespace VIEW.WINDOW
{
    public partial class VideoEditor : Window
    {
        #region Private Members
        /// <summary>
        /// Shared by every handler here and set as the DataContext; it carries the playback state,
        /// the file's VideoParameter and the chosen start and end positions.
        /// </summary>
        private VideoEditorViewModel vm = new VideoEditorViewModel();
        /// <summary>
        /// WinForms panel whose window handle receives the rendered preview; it is created in
        /// OnLoaded and hosted in WFHPreview.
        /// </summary>
        private System.Windows.Forms.Panel PrevPanelWFH;
        private Guid m_guidSliderUpdater;
        /// <summary>
        /// Set when pressing the slider changed a paused playback, so that the release can call
        /// run/pause once more and put it back.
        /// </summary>
        private bool bReRun = false;

        /// <summary>
        /// Last accepted start time; an invalid or out-of-range entry in the start box falls back
        /// to it.
        /// </summary>
        private TimeSpan m_tsPreStartPosition;
        /// <summary>
        /// When the current run of short, incomplete start-box edits began; used for the 10-second
        /// wait in OnStartTimeChanged.
        /// </summary>
        private DateTime m_tEditStart;
        /// <summary>
        /// True when no short edit is pending; the finally block in OnStartTimeChanged writes the
        /// last accepted start back only while this is true.
        /// </summary>
        private bool m_bEditStart = true;
        /// <summary>
        /// Set by OnExportBtnClick so that a partly typed start time is parsed at once instead of
        /// waiting.
        /// </summary>
        private bool m_bForceEditStart = false;

        /// <summary>
        /// End-time counterparts of the start fields above, used the same way by OnEndTimeChanged.
        /// </summary>
        private TimeSpan m_tsPreEndPosition;
        private DateTime m_tEditEnd;
        private bool m_bEditEnd = true;
        private bool m_bForceEditEnd = false;
        #endregion

        #region Constructors
        /// <summary>
        /// Appends a control-layer split token and a new Guid to the file path, so each editor
        /// window registers its own playback device name; OnUnloaded removes it under the same
        /// name.
        /// </summary>
        public VideoEditor(string strDisplayName)
        {
            string strFileName = strDisplayName;
            string strVDName = strDisplayName + ControllayerConstance.VIDEO_FILE_SPLIT + Guid.NewGuid();
            CControllayer.Singleton.RefreshVideoDeviceList(strVDName, true);

            InitializeComponent();
            this.DataContext = vm;
            vm.DisplayName = strVDName;
            // Fills m_VideoParam from the file's media info; the width and height copied below
            // come from it.
            vm.GetFileInfomationByMediaInfo(strFileName, ref vm.m_VideoParam);
            // Splitting on both "\" and "." makes the second-to-last part the bare file name:
            // "C:\rec\clip.mp4" gives ["C:", "rec", "clip", "mp4"], so "clip" becomes the export
            // base name. With no separator at all, the whole string is kept.
            String[] parts = strFileName.Split(new String[] { @"\", "." }, StringSplitOptions.None);
            int nPartsNum = parts.Count();
            if (parts.Count() >= 2)
            {
                vm.strExportFileName = parts[nPartsNum - 2];
            }
            else
            {
                vm.strExportFileName = strFileName;
            }
            vm.nVideoWidth = vm.m_VideoParam.nWidth;
            vm.nVideoHeight = vm.m_VideoParam.nHeight;
        }
        #endregion

        #region Callback of Window Event

        /// <summary>
        /// DragMove moves the window only while the left button is held, which this event ensures.
        /// </summary>
        private void OnMouseLeftButtonDownEvent(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                this.DragMove();
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The factor is the inverse of the device transform: at 150% scaling M11 is 1.5, so
            // the factor is about 0.667. A non-positive matrix value falls back to 1.
            double dpiFactorX = 1;
            double dpiFactorY = 1;
            Matrix m = PresentationSource.FromVisual(System.Windows.Application.Current.MainWindow).CompositionTarget.TransformToDevice;
            dpiFactorX = 1.0 / ((m.M11 > 0) ? m.M11 : 1);
            dpiFactorY = 1.0 / ((m.M22 > 0) ? m.M22 : 1);
            vm.nPrevWidth = gdPreview.ActualWidth;

            // Sizes the preview to the video's aspect ratio at the grid's height: a 1920x1080
            // video in a 360-unit-high grid gives a width of 640. Without dimensions, the grid's
            // own width is kept.
            if (vm.nVideoWidth != 0 && vm.nVideoHeight != 0)
            {
                double dHeight = gdPreview.ActualHeight;
                vm.nPrevWidth = (dHeight * vm.nVideoWidth / vm.nVideoHeight);
            }
            vm.vmVideoSlider = slVideoSliderBar.ViewModel;

            #region Preview part
            PrevPanelWFH = new System.Windows.Forms.Panel();
            // WinForms sizes are in device pixels, so the WPF sizes are divided by the factor: 400
            // units at 150% become 600 pixels.
            int intPrevWidth = (int)(vm.nPrevWidth / dpiFactorX);
            int intPrevHeight = (int)(gdPreview.ActualHeight / dpiFactorY);
            PrevPanelWFH.Size = new System.Drawing.Size(intPrevWidth, intPrevHeight);
            PrevPanelWFH.Dock = DockStyle.Fill;
            WFHPreview.Child = PrevPanelWFH;

            {
                EVR_PARAM eParam = new EVR_PARAM();
                eParam.strDisplayName = vm.DisplayName;
                // Playback renders into the panel's native window handle, so the panel must
                // already be hosted, which happens just above.
                eParam.pVideoWnd = PrevPanelWFH.Handle;
                CControllayer.Singleton.SetPlaybackParam(vm.DisplayName,
                            TimeSpan.FromSeconds(0),
                            TimeSpan.FromSeconds(-1),
                            vm.PlayModeEndStream,
                            true,
                            true,
                            true,
                            50);
                // Playback has to be set up and started before GetMediaPosition below can report a
                // duration.
                CControllayer.Singleton.StartFilePreview(vm.DisplayName, vm.m_VideoParam, eParam);
            }

            // get file duration
            double dMediaPos = 0;
            double dMediaDur = 0;
            // On failure, the duration and positions stay unchanged; on success, the selection
            // spans the whole file.
            bool bRet = CControllayer.Singleton.GetMediaPosition(vm.DisplayName, ref dMediaPos, ref dMediaDur, true);
            if (bRet)
            {
                vm.Duration = dMediaDur;
                vm.MediaEndPosition = TimeSpan.FromSeconds(dMediaDur);
                vm.MediaStartPosition = TimeSpan.FromSeconds(0);
            }
            vm.UpdateRecModeSelection();
            #endregion

            // Polling starts last, after the preview and positions are in place; OnUnloaded and
            // OnCancelBtnClick turn it off.
            vm.StartMediaPositionThread = true;
            vm.StartPlaybackStateChecker = true;
        }
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            vm.StartPlaybackStateChecker = false;
            vm.StartMediaPositionThread = false;
            // Unregisters the unique name that the constructor registered.
            CControllayer.Singleton.RefreshVideoDeviceList(vm.DisplayName, false);
        }

        /// <summary>
        /// Stops polling and the export check timer before asking the control layer to stop any cut
        /// export under this window's name.
        /// </summary>
        private void OnCancelBtnClick(object sender, RoutedEventArgs e)
        {
            vm.StartMediaPositionThread = false;
            vm.StartPlaybackStateChecker = false;

            vm.StopTimer();

            CControllayer.Singleton.StopCutVideoExport(vm.DisplayName);
        }
        #endregion

        #region Media Position Slider Event
        /// <summary>
        /// The first change after a release applies the position at once and sets
        /// m_bPauseUpdateMediaPosition. Further changes while that flag stays set, as during a
        /// drag, go through background threads that drop any update arriving within 200 ms of the
        /// last applied one. OnMediaPosSliderMouseUp clears the flag again.
        /// </summary>
        private void OnMediaPosSliderUpdate(object sender, DorteRo.ValueChangedEvent args)
        {
            if (vm == null || args == null || args.sliderValue == null)
            {
                return;
            }

            // Slider changes are ignored while the view model reports that the file is being
            // reloaded.
            if (vm.m_bReloadVideoFile)
            {
                return;
            }
            Guid guidSliderUpdater = Guid.NewGuid();
            m_guidSliderUpdater = guidSliderUpdater;
            double dCurPos = args.sliderValue.Time.TotalSeconds;

            if (!vm.m_bPauseUpdateMediaPosition)
            {
                vm.CurPos = dCurPos;
                vm.UpdateMediaPosition();
                vm.m_bPauseUpdateMediaPosition = true;
                CAVerDebug.Log("[TestSlider] update media pos");
            }
            else
            {
                // Each thread compares the current time with time_start. If at least 200 ms have
                // passed, it sets CurPos on the UI thread and resets time_start there. Example:
                // for changes at 50, 120 and 260 ms after the last applied one, the first two are
                // dropped and the third is applied.
                var action = new ParameterizedThreadStart((param) =>
                {
                    var time_end = DateTime.Now;
                    CAVerDebug.Log("[TestSlider] diff = {0}", (time_end-time_start).TotalMilliseconds.ToString());
                    if ((time_end - time_start).TotalMilliseconds < 200)
                    {
                        return;
                    }
                    CRecMain.Singleton.InvokeIfNecessary(true, () =>
                    {
                        vm.CurPos = dCurPos;
                        time_start = DateTime.Now;
                        CAVerDebug.Log("[TestSlider] new thread update media pos");
                    });
                });
                new Thread(action) { IsBackground = true }.Start();
            }
        }
        /// <summary>
        /// Time of the last throttled position update applied by OnMediaPosSliderUpdate; it is read
        /// on worker threads and written on the UI thread.
        /// </summary>
        DateTime time_start = DateTime.Now;
        #endregion

        /// <summary>
        /// Opens the rename dialog modally, offset from this window's centre, and returns the typed
        /// name. An empty result yields the suggested name. bCancel reports whether the dialog was
        /// cancelled, so callers must check it before using the name.
        /// </summary>
        public string ShowExportFileNameWindow(string strExportFile, ref bool bCancel)
        {
            RenameSettingWindow renameWindow = new RenameSettingWindow(RenameSettingWindow.RenameType.RENAME_EXPORT_FILE_NAME, strExportFile);

            renameWindow.Left = Left + 270 + Width / 2 - renameWindow.Width / 2;
            renameWindow.Top = Top + 72 + Height / 2 - renameWindow.Height / 2;
            renameWindow.Owner = this;
            renameWindow.Topmost = false;
            renameWindow.Focus();

            string strNewName = (string)renameWindow.ShowDialogEx(ref bCancel);

            if ("" == strNewName)
            {
                strNewName = strExportFile;
            }

            return strNewName;
        }

        /// <summary>
        /// The user's bitrate is used only when the bitrate mode box is set to CBR and a non-zero
        /// value is entered; otherwise the recorded file's bitrate is kept. Profile, level, codec
        /// and bit depth are then adjusted for the SDR/SRC and HDR modes; any other mode leaves
        /// them as copied.
        /// </summary>
        private void UpdateEncodeParamByRecMode(int nRecMode, ref VideoParameter Param)
        {
            if (vm != null && vm.cbbxBitrateMode != null &&
                Convert.ToInt32(vm.cbbxBitrateMode.Tag) == (int)GARVIDEX_RC_MODE.ERCM_CBR &&
                vm.nVideoBitrate != 0)
            {
                Param.nVideoBitrate = Convert.ToInt32(vm.nVideoBitrate);
            }
            else
            {
                Param.nVideoBitrate = vm.m_VideoParam.nVideoBitrate; // recorded file bitrate
            }

            switch (nRecMode)
            {
                case (int)GARVIDEX_TRANSCODE_MODE.ERRC_TRANS_SDR:
                case (int)GARVIDEX_TRANSCODE_MODE.ERRC_TRANS_SRC:
                    // H.265 is kept only when the codec is AAC, the encoder is already H.265 and
                    // HEVC is available. Every other combination is forced to H.264, and AAC is
                    // then swapped for PCM with the base profile. Both paths end in 8-bit depth.
                    if (Param.nCodec == (int)REGISTRY.CONSTANCES.GARVIDEX_ENCODE_AUDIO_CODEC.GARVIDEX_AUDIO_CODEC_AAC && 
                        Param.eEncoder == REGISTRY.CONSTANCES.GARVIDEX_ENCODE_TYPE.GARVIDEX_ENCODE_H265 &&
                        vm.bHasHevc)
                    {
                        Param.eProfile = REGISTRY.CONSTANCES.GARVIDEX_PROFILE_H264_PROFILE.GARVIDEX_PROFILE_H264_HIGH;
                        Param.eLevel = REGISTRY.CONSTANCES.GARVIDEX_PROFILE_H264_LEVEL.GARVIDEX_LEVEL_41;
                    }
                    else
                    {
                        Param.eEncoder = REGISTRY.CONSTANCES.GARVIDEX_ENCODE_TYPE.GARVIDEX_ENCODE_H264;
                        if (Param.nCodec == (int)REGISTRY.CONSTANCES.GARVIDEX_ENCODE_AUDIO_CODEC.GARVIDEX_AUDIO_CODEC_AAC)
                        {
                            Param.nCodec = (int)REGISTRY.CONSTANCES.GARVIDEX_ENCODE_AUDIO_CODEC.GARVIDEX_AUDIO_CODEC_PCM;
                            Param.eProfile = REGISTRY.CONSTANCES.GARVIDEX_PROFILE_H264_PROFILE.GARVIDEX_PROFILE_H264_BASE;
                            Param.eLevel = REGISTRY.CONSTANCES.GARVIDEX_PROFILE_H264_LEVEL.GARVIDEX_LEVEL_41;
                        }
                    }
                    Param.eBitdepth = REGISTRY.CONSTANCES.GARVIDEX_ENCODE_BIT_DEPTH.GARVIDEX_ENCODEBITDEPTH_8;
                    break;
                // HDR always sets AAC, 10-bit depth, the High10 profile and GARVIDEX_LEVEL_41, and
                // leaves the encoder as it was.
                case (int)GARVIDEX_TRANSCODE_MODE.ERRC_TRANS_HDR:
                    Param.nCodec = (int)REGISTRY.CONSTANCES.GARVIDEX_ENCODE_AUDIO_CODEC.GARVIDEX_AUDIO_CODEC_AAC;
                    Param.eBitdepth = REGISTRY.CONSTANCES.GARVIDEX_ENCODE_BIT_DEPTH.GARVIDEX_ENCODEBITDEPTH_10;
                    Param.eProfile = REGISTRY.CONSTANCES.GARVIDEX_PROFILE_H264_PROFILE.GARVIDEX_PROFILE_H264_HIGH10;
                    Param.eLevel = REGISTRY.CONSTANCES.GARVIDEX_PROFILE_H264_LEVEL.GARVIDEX_LEVEL_41;
                    break;
            }
        }
        /// <summary>
        /// Builds the info menu with the InfoStyle resource when the button has none, refreshes its
        /// Tag with the description of the current transcode mode, and toggles it: a visible menu
        /// is closed and a hidden one is opened.
        /// </summary>
        private void OnClickInfoBtn(object sender, RoutedEventArgs args)
        {
            HCButton btn = (HCButton)sender;
            System.Windows.Controls.ContextMenu cm = btn.ContextMenu;
            if (cm == null)
            {
                cm = new System.Windows.Controls.ContextMenu();
                cm.PlacementTarget = btn;
                cm.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
                cm.HorizontalOffset = 5;
                cm.Width = 460;
                cm.StaysOpen = false;
                cm.Style = System.Windows.Application.Current.TryFindResource("InfoStyle") as Style;
            }

            if (vm != null)
            {
                cm.Tag = vm.UpdateRecModeDescription(vm.m_eTransMode, true);
            }

            cm.IsOpen = !cm.IsVisible;
        }

        /// <summary>
        /// If a time box still has focus, the first click only commits its text, forcing the parse
        /// even when it is shorter than eight characters, and moves focus to OK. A second click is
        /// needed to export.
        /// </summary>
        private void OnExportBtnClick(object sender, RoutedEventArgs e)
        {
            if (StartTimeText.IsFocused)
            {
                m_bForceEditStart = true;
                OnStartTimeChanged(StartTimeText, null);
                BtnOK.Focus();
                return;
            }
            else if (EndTimeText.IsFocused)
            {
                m_bForceEditEnd = true;
                OnEndTimeChanged(EndTimeText, null);
                BtnOK.Focus();
                return;
            }

            // The default name is the base name, "_Cut_", a 16-digit timestamp down to hundredths
            // of a second, and ".mp4".
            string strFileName = vm.strExportFileName +
                    "_Cut_" + (string.Format("{0}", DateTime.Now.ToString("yyyyMMddHHmmssff")) + ".mp4");

            bool bCancel = false;
            strFileName = ShowExportFileNameWindow(strFileName, ref bCancel);
            if (bCancel)
            {
                return;
            }

            vm.m_VideoParam.strFileName = strFileName;
            bool bRet = false;
            // Without a mode box, or in original mode, the span is cut without transcoding.
            if (vm.cbbxRecMode == null || Convert.ToInt32(vm.cbbxRecMode.Tag) == (int)GARVIDEX_TRANSCODE_MODE.ERRC_TRANSORIGINAL)
            {
                vm.bTranscode = false;
                bRet = CControllayer.Singleton.StartCutVideoExport(vm.DisplayName,
                    vm.m_VideoParam, vm.MediaStartPosition.TotalSeconds,
                    vm.MediaEndPosition.TotalSeconds, false);
            }
            else
            {
                vm.bTranscode = true;
                CAVerDebug.Log("[TestVideo] mode = {0}", vm.PlaybackMode);
                CAVerDebug.Log("[TestVideo] start = {0}", vm.MediaStartPosition.TotalSeconds);
                // With a start of zero and playback not paused, run/pause is called once before
                // stopping.
                if (vm.MediaStartPosition.TotalSeconds == 0 && 
                    vm.PlaybackMode != PLAY_MODE.PLAY_MODE_PAUSE)
                {
                    CAVerDebug.Log("[TestVideo] workaround");
                    OnMediaRunPauseButtonClick(null, null);
                }
                CAVerDebug.Log("[TestVideo] push stop button");
                // Playback is stopped, and the slider and position are moved to the start before
                // the transcoding export begins. CurPos is set while m_bPauseUpdateMediaPosition
                // is true, and the flag is cleared afterwards.
                OnMediaStopButtonClick(null, null);
                vm.SliderMediaPos = vm.MediaStartPosition.TotalSeconds;
                vm.m_bPauseUpdateMediaPosition = true;
                vm.CurPos = vm.MediaStartPosition.TotalSeconds;
                vm.m_bPauseUpdateMediaPosition = false;
                {
                    // The adjustments from UpdateEncodeParamByRecMode go to a new VideoParameter
                    // filled from m_VideoParam, so the field assignments there leave m_VideoParam
                    // itself unchanged.
                    VideoParameter Param = new VideoParameter();
                    Param.SetValue(vm.m_VideoParam);
                    UpdateEncodeParamByRecMode((int)vm.cbbxRecMode.Tag, ref Param);
                    bRet = CControllayer.Singleton.StartCutVideoExport(vm.DisplayName,
                        Param, vm.MediaStartPosition.TotalSeconds,
                        vm.MediaEndPosition.TotalSeconds, true);
                    if (bRet == false)
                    {
                        vm.bTranscode = false;
                    }
                }
                // Run/pause is called after the export starts, whether or not the start succeeded.
                OnMediaRunPauseButtonClick(null, null);
            }
            // The check timer runs only for an export that started.
            if (bRet)
            {
                vm.StartCheckExportTimer();
            }
        }
        /// <summary>
        /// Pressing the slider on paused playback calls run/pause and sets bReRun, so the release
        /// calls it again.
        /// </summary>
        private void OnMediaPosSliderMouseDown(object sender, MouseButtonEventArgs args)
        {
            if (vm.PlaybackMode == PLAY_MODE.PLAY_MODE_PAUSE)
            {
                OnMediaRunPauseButtonClick(null, null);
                bReRun = true;
            }
        }
        /// <summary>
        /// Clearing m_bPauseUpdateMediaPosition makes the next slider change apply directly rather
        /// than through the throttle.
        /// </summary>
        private void OnMediaPosSliderMouseUp(object sender, MouseButtonEventArgs args)
        {
            if (bReRun)
            {
                OnMediaRunPauseButtonClick(null, null);
                bReRun = false;
            }

            if (vm == null)
            {
                return;
            }
            vm.m_bPauseUpdateMediaPosition = false;
        }
        /// <summary>
        /// Sets the view model's stop request; the export path calls this with null arguments.
        /// </summary>
        private void OnMediaStopButtonClick(object sender, RoutedEventArgs args)
        {
            if (vm == null)
            {
                return;
            }

            vm.SetPlaybackStop = true;
        }
        /// <summary>
        /// The self-assignment goes through the PlaybackMode setter. Every run/pause request in
        /// this window comes here, including the calls with null arguments from the slider and
        /// export code.
        /// </summary>
        private void OnMediaRunPauseButtonClick(object sender, RoutedEventArgs args)
        {
            if (vm == null)
            {
                return;
            }
            
            vm.PlaybackMode = vm.PlaybackMode;
        }

        /// <summary>
        /// Text under eight characters, fewer than "hh:mm:ss" needs, is treated as still being
        /// typed. The first such change records the time and returns, later ones return until 10
        /// seconds have passed, and position updates stay paused meanwhile. Full-length or forced
        /// text is parsed: "00:01:30" gives 90 s, accepted only when it is within the duration and
        /// not after the end position; otherwise the previous start is restored. Whenever
        /// m_bEditStart is true, the finally block sets MediaStartPosition to the last accepted
        /// value, including after a parse error.
        /// </summary>
        private void OnStartTimeChanged(object sender, TextChangedEventArgs args)
        {
            System.Windows.Controls.TextBox tbTextBox = (System.Windows.Controls.TextBox)sender;
            if (vm == null || tbTextBox == null)
            {
                return;
            }
            try
            {
                if (tbTextBox.Text.Length < 8 && !m_bForceEditStart)	// 2018/6/20 WEITE-36 for remove inputting duration not correct
                {
                    vm.m_bPauseUpdateMediaPosition = true;
                    if (m_bEditStart)
                    {
                        m_bEditStart = false;
                        m_tEditStart = DateTime.Now;
						return;
                    }
                    var time_end = DateTime.Now;
                    CAVerDebug.Log("[Time] diff = {0}", (time_end - m_tEditStart).TotalMilliseconds.ToString());
                    if ((time_end - m_tEditStart).TotalMilliseconds < 10 *1000 )
                    {
                        return;
                    }
                }
                // Reaching here ends the pending edit: the force flag is consumed, position
                // updates resume, and m_bEditStart is set so that the finally block applies
                // m_tsPreStartPosition.
                m_bForceEditStart = false;
                vm.m_bPauseUpdateMediaPosition = false;

                m_bEditStart = true;

                TimeSpan tsStartTime = TimeSpan.Parse(tbTextBox.Text.ToString());

                if (tsStartTime > TimeSpan.FromSeconds(vm.Duration) || 
                    tsStartTime > vm.MediaEndPosition)
				{
                    vm.MediaStartPosition = m_tsPreStartPosition;
                }
                else
                {
                    tsStartTime = TimeSpan.FromSeconds(tsStartTime.TotalSeconds);
                    m_tsPreStartPosition = tsStartTime;
                }
            }
            catch(Exception)
            {
                m_bEditStart = true;
            }
            finally
            {
                if (m_bEditStart) 
                {
                    vm.MediaStartPosition = m_tsPreStartPosition;
                }
            }
        }

        /// <summary>
        /// Uses the same scheme as OnStartTimeChanged for the end box, except that it rejects an
        /// end before the current start rather than a start after the end.
        /// </summary>
        private void OnEndTimeChanged(object sender, TextChangedEventArgs args)
        {
            System.Windows.Controls.TextBox tbTextBox = (System.Windows.Controls.TextBox)sender;
            if (vm == null || tbTextBox == null)
            {
                return;
            }
            try
            {
                if (tbTextBox.Text.Length < 8 && !m_bForceEditEnd)	// 2018/6/20 for remove inputting duration not correct
                {
                    vm.m_bPauseUpdateMediaPosition = true;
                    if (m_bEditEnd)
                    {
                        m_bEditEnd = false;
                        m_tEditEnd = DateTime.Now;
                        return;
                    }
                    var time_end = DateTime.Now;
                    CAVerDebug.Log("[Time] diff = {0}", (time_end - m_tEditEnd).TotalMilliseconds.ToString());
                    if ((time_end - m_tEditEnd).TotalMilliseconds < 10 * 1000)
                    {
                        return;
                    }
                }
                m_bForceEditEnd = false;
                vm.m_bPauseUpdateMediaPosition = false;

                m_bEditEnd = true;

                TimeSpan tsEndTime = TimeSpan.Parse(tbTextBox.Text.ToString());

				// Example: with a 60 s duration and the start at 10 s, both "00:00:05" and
				// "00:01:30" are rejected and the previous end is restored.
				if (tsEndTime > TimeSpan.FromSeconds(vm.Duration) ||
                    tsEndTime < vm.MediaStartPosition)
				{
                    vm.MediaEndPosition = m_tsPreEndPosition;
                }
                else
                {
                    tsEndTime = TimeSpan.FromSeconds(tsEndTime.TotalSeconds);
                    m_tsPreEndPosition = tsEndTime;
                }
            }
            catch(Exception)
            {
                m_bEditEnd = true;
            }
            finally
            {
                if (m_bEditEnd) 
                {
                    vm.MediaEndPosition = m_tsPreEndPosition;
                }
            }
        }

    }
}
