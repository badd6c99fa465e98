/*
 * Models one child element of a scene template. Each child is a picture-in-picture source of one
 * PIP type, such as a capture device, photo, text marquee, webcam, video, web page or desktop
 * capture, and holds its thumbnail image, position, size and per-type settings. Most setters write
 * the new value straight to the registry through CRegistryManager, keyed by the scene index and
 * child index in effect at that moment. Video children poll their playback position on a 500 ms
 * timer. Text-marquee children run a per-frame timer that feeds copies of the marquee's slave info
 * to CControllayer to scroll or flash the text. The constructor builds the image and loads stored
 * settings, Dispose and the finalizer stop both timers, and SaveSceneTemplateChildInfo rewrites
 * the whole stored record.
 */
using DorteRo.UTIL;
using RECentral.REGISTRY;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Threading;
using System.Linq;
using InfoTracker;
using Controllayer;

namespace MODEL
{
    /// <summary>
    /// SceneTemplateChild Object.
    /// </summary>
    public class CSceneTemplateChild : IDisposableBase
    {
#region Member Variable

        /// <summary>
        /// Logical canvas height and width of the template. Position and WidthHeight are expressed
        /// in these units, and the image's maximum size is these values times the app's zoom
        /// factor.
        /// </summary>
        private const int m_nMaxHeight = 60;
        private const int m_nMaxWidth = 120;

        /// <summary>
        /// Set once Dispose has run, so repeated calls return immediately.
        /// </summary>
        private bool m_disposed;
        /// <summary>
        /// Thumbnail shown on the template canvas. It stays null for a PIP type the constructor's
        /// switch does not handle, and that also skips the rest of construction.
        /// </summary>
        private VIEW.USER_CONTROL.SceneTemplateChildImage m_Img;
        private RECentral.PIP_TYPE m_ePIPType;
        /// <summary>
        /// Scene index; together with m_nChildIndex it forms the registry key for every save.
        /// </summary>
        private int m_nSTIndex;
        private bool m_bKeepPosition;
        private int m_nOpacity;
        private string m_strPlaybackTime;
        /// <summary>
        /// Up/down line visibility is kept in memory only; its setters never write to the registry.
        /// </summary>
        private Visibility m_UpLineVisibility = Visibility.Collapsed;
        private Visibility m_DownLineVisibility = Visibility.Collapsed;

        private string m_strDisplayName = string.Empty;
        /// <summary>
        /// Stays -1 until the constructor assigns the real child index.
        /// </summary>
        private int m_nChildIndex = -1;
        /// <summary>
        /// Stored position in template units, without the centering offset that the Position getter
        /// adds.
        /// </summary>
        private Point m_ptPosition = new Point(0, 0);
        /// <summary>
        /// Width and height ratios, held in X and Y, relative to the 120 by 60 template canvas.
        /// </summary>
        private Point m_ptWidthHeight = new Point(0, 0);
        private bool m_bKeepRatio = true;
        private bool m_bIsWebResolutionAuto = true;
        /// <summary>
        /// Web zoom level, persisted as WEB_RESIZELEVEL; starts at 100.
        /// </summary>
        private double m_dCurrentZoomLevel = 100.0; 
        private CPIPPlaybackSetting m_cPlaybackSetting = new CPIPPlaybackSetting();
        private CPIPTextMarqueeInfo m_cTextMarqueeInfo = new CPIPTextMarqueeInfo();
        private CPIPWebInfo m_cWebInfo = new CPIPWebInfo();
        private CPIPDtvInfo m_cDtvInfo = new CPIPDtvInfo();
        private CPIPMirrorClipInfo m_cMirrorClipInfo = new CPIPMirrorClipInfo();
        private string m_strCustomName = string.Empty;
        private string m_strRealDevName = string.Empty;
        /// <summary>
        /// Working slave info for the marquee. The animation setup rewrites its position,
        /// alignment, font and speed, and the flash animation changes its text and transparency on
        /// every tick.
        /// </summary>
        private PIP_SLAVE_INFO m_stUpdateSlaveInfo = new PIP_SLAVE_INFO();
        /// <summary>
        /// Snapshot taken at each StartTextAnimationThread set, before any edits. The preview and
        /// stop paths merge a fully transparent clone of it.
        /// </summary>
        private PIP_SLAVE_INFO m_stOrgUpdateSlaveInfo = new PIP_SLAVE_INFO();
        /// <summary>
        /// Token renewed on every StartTextAnimationThread set. A delayed start creates its timer
        /// only if the token is unchanged after its wait, so any later set cancels a pending start.
        /// </summary>
        private Guid m_guidStartTextAnimation = new Guid();
        /// <summary>
        /// Timer state shared by the setup code and the animation ticks.
        /// </summary>
        private CMarqueeThreadInfo m_cMarqueeThreadInfo = new CMarqueeThreadInfo();
        /// <summary>
        /// Serialises animation ticks, each of which runs on its own new thread.
        /// </summary>
        private object m_objLockTextThread = new object();

        /// <summary>
        /// Per-run counters and geometry for the text animation. StartTextAnimationThread resets
        /// part of it and UpdateTextAnimation advances it.
        /// </summary>
        private class CMarqueeThreadInfo
        {
            /// <summary>
            /// Frames per second of the main device. It is refreshed only in the scrolling setup
            /// and is used to turn times into tick counts and to choose the timer period.
            /// </summary>
            public uint m_unFrameRate = 60;
            /// <summary>
            /// Flash text segments, produced by splitting the marquee on the interval symbol.
            /// </summary>
            public string[] m_strSplitMarquees;
            /// <summary>
            /// Flash tick counter that selects the segment and the phase within its cycle. Setting
            /// UpdateSlaveInfo resets it to 0.
            /// </summary>
            public uint m_unTextUpdateCounter = 0;
            public int m_nTextCount = 0;
            public double m_dMovePixel = 0;
            /// <summary>
            /// Pixels the scrolling text moves per tick; for example, a speed of 120 at 60 fps
            /// gives 2.0.
            /// </summary>
            public double m_dMoveSpeed = 0;
            /// <summary>
            /// Pixels moved since the last copy was launched. When it passes the text width or
            /// height, the next copy starts.
            /// </summary>
            public double m_dTotalMovePixel = 0;
            /// <summary>
            /// Flash phase lengths in ticks, each clamped to at least 1: the hidden gap, the fade
            /// time used for both fade-in and fade-out, and the fully visible time.
            /// </summary>
            public int m_nAnimationIntervalCount = 0;
            public int m_nAnimationAppearCount = 0;
            public int m_nAnimationExistCount = 0;
            public uint m_unTextWidth = 0;
            public uint m_unTextHeight = 0;
            /// <summary>
            /// Index of the next scrolling copy to launch; it wraps to 0 at m_unMarqueeCount.
            /// </summary>
            public uint m_unRepeatMarqueeCount = 0;
            /// <summary>
            /// Warm-up tick count; ticks do nothing until it reaches 30.
            /// </summary>
            public int m_nStartTimeCount = 0;
            /// <summary>
            /// Stream priority last applied to the copies. A change triggers reapplying the new
            /// priority to all copies.
            /// </summary>
            public uint m_unPrePriority = 0;
            /// <summary>
            /// Number of scrolling copies in use, capped at MAX_MARQUEE_COUNT.
            /// </summary>
            public uint m_unMarqueeCount = 0;
            public InfoTracker.RECT m_rectResolution = new InfoTracker.RECT();
            /// <summary>
            /// One slot per scrolling copy. There are 120 slots because the array is sized by
            /// m_nMaxWidth, and the stop path walks all of them.
            /// </summary>
            public PIP_SLAVE_INFO[] m_cTmpSlaveInfo = new PIP_SLAVE_INFO[m_nMaxWidth];
        }

        #region TextAnimation

        /// <summary>
        /// GDI CreateFont returns a font handle. Here it builds a font sized for vertical scrolling
        /// lines.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "CreateFont")]
        static extern IntPtr CreateFont(
                                        int nHeight, 
                                        int nWidth,
                                        int nEscapement,
                                        int nOrientation,
                                        int fnWeight,
                                        uint fdwItalic,
                                        uint fdwUnderline,
                                        uint fdwStrikeOut,
                                        uint fdwCharSet,
                                        uint fdwOutputPrecision,
                                        uint fdwClipPrecision,
                                        uint fdwQuality,
                                        uint fdwPitchAndFamily,
                                        string lpszFace);


        /// <summary>
        /// Setting or GettingStartPlaybackStateChecker
        /// </summary>
        public bool StartPlaybackStateChecker
        {
            // True while the playback polling timer exists.
            get 
            {
                return null != PlaybackStateChecker;
            }
            set
            {
                if (value)
                {
                    if (null == PlaybackStateChecker)
                    {
                        // Creates a timer only if none exists; it fires immediately and then every
                        // 500 ms, so setting true again does nothing.
                        PlaybackStateChecker = new System.Threading.Timer(new TimerCallback(CheckPlaybackState), null, 0, 500);
                    }
                }
                else
                {
                    if (null != PlaybackStateChecker)
                    {
                        // Disposing and clearing the field lets a later true create a fresh timer.
                        PlaybackStateChecker.Dispose();
                        PlaybackStateChecker = null;
                    }
                }
            }
        }

        /// <summary>
        /// Counts the first polling calls. Position is read only once this exceeds 3, which is from
        /// the fifth call on, about 2 seconds after start at 500 ms per call.
        /// </summary>
        int CheckPlaybackStateTime = 0;
        /// <summary>
        /// Timer callback on a thread-pool thread. After the warm-up it reads the media position
        /// for DisplayName and stores it as LastPlaybackTime; on every call it asks the control
        /// layer to check playback state.
        /// </summary>
        void CheckPlaybackState(object o)
        {
            if (CheckPlaybackStateTime > 3)
            {
                double dCurrentTimeStamp = 0;
                double dLatestTimeStamp = 0;
                if (Controllayer.CControllayer.Singleton.GetMediaPosition(DisplayName, ref dCurrentTimeStamp, ref dLatestTimeStamp, false))
                {
                    // Fractional seconds are truncated before formatting, so 125.7 becomes
                    // 00:02:05. The LastPlaybackTime setter then writes that string to the
                    // registry on each poll.
                    string CurrentTime = TimeSpan.FromSeconds((int)dCurrentTimeStamp).ToString();
                    LastPlaybackTime = CurrentTime;
                }
            }
            else 
            {
                CheckPlaybackStateTime++;
            }

            // Runs on every tick, including the warm-up ticks.
            Controllayer.CControllayer.Singleton.CheckPlaybackState(DisplayName, true, false);
        }

        /// <summary>
        /// Polling timer; null means polling is off.
        /// </summary>
        System.Threading.Timer PlaybackStateChecker = null;

        public Controllayer.PIP_SLAVE_INFO UpdateSlaveInfo
        {
            set
            {
                m_stUpdateSlaveInfo = value;
                // Resetting the flash counter makes new text start from its first segment and
                // phase.
                m_cMarqueeThreadInfo.m_unTextUpdateCounter = 0;
            }
            get
            {
                return m_stUpdateSlaveInfo;
            }
        }

        /// <summary>
        /// Setting or Getting Start TextAnimation Thread
        /// </summary>
        public bool StartTextAnimationThread
        {
            set
            {
                // Renewing the token first cancels any delayed start still waiting from an earlier
                // set.
                m_guidStartTextAnimation = System.Guid.NewGuid();
                // Snapshot of the slave info before this run edits it, used for the transparent
                // preview and restore merges.
                m_stOrgUpdateSlaveInfo = (Controllayer.PIP_SLAVE_INFO)m_stUpdateSlaveInfo.Clone();

                if (value == true)
                {
                    // Recursive stop that tears down any running timer and hides its copies, so
                    // the new run starts clean. That inner set also renews the token and the
                    // snapshot again.
                    StartTextAnimationThread = false;

                    // Nothing starts for null or empty marquee text, though the stop above has
                    // already taken effect.
                    if (m_stUpdateSlaveInfo.stTextMarqueeInfo.bstrMarquee != null && m_stUpdateSlaveInfo.stTextMarqueeInfo.bstrMarquee.Length > 0)
                    {
                        // Resets the warm-up, the flash counter and the scroll distance for the
                        // new run.
                        m_cMarqueeThreadInfo.m_nStartTimeCount = 0;
                        m_cMarqueeThreadInfo.m_unTextUpdateCounter = 0;
                        m_cMarqueeThreadInfo.m_dTotalMovePixel = 0;
                        m_cMarqueeThreadInfo.m_dMovePixel = 0;
                        if (m_cTextMarqueeInfo.dwAnimationType == (uint)TEXTMARQUEE_ANIMATIONTYPE.SCROLLING)
                        {
                            // Resolution and frame rate come from the main device's current
                            // settings.
                            m_cMarqueeThreadInfo.m_rectResolution = RECentral.CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().GetCurDeviceResolution();
                            m_cMarqueeThreadInfo.m_unFrameRate = (uint)RECentral.CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().GetCurDeviceFrameRate();

                            m_stUpdateSlaveInfo.stTextMarqueeInfo.dwEdgeWeight = 0;

                            if (m_cTextMarqueeInfo.dwDirection == (uint)TEXTMARQUEE_SCROLLING_DIRECTION.LEFT_TO_RIGHT ||
                                m_cTextMarqueeInfo.dwDirection == (uint)TEXTMARQUEE_SCROLLING_DIRECTION.RIGHT_TO_LEFT)
                            {
                                // Measures the text in its current font. The resulting width paces
                                // the copies and shifts the start position.
                                CControllayer.Singleton.GetTextFontSize(m_stUpdateSlaveInfo.stTextMarqueeInfo.lphFont, m_stUpdateSlaveInfo.stTextMarqueeInfo.bstrMarquee, ref m_cMarqueeThreadInfo.m_unTextWidth, ref m_cMarqueeThreadInfo.m_unTextHeight);

                                if (m_cTextMarqueeInfo.dwDirection == (uint)TEXTMARQUEE_SCROLLING_DIRECTION.LEFT_TO_RIGHT)
                                {
                                    // If the display rect starts left of the screen edge, X shifts
                                    // right by the overhang; for example, Left = -30 adds 30.
                                    if (m_stUpdateSlaveInfo.stTextMarqueeInfo.rcDisplayRect.Left < 0)
                                    {
                                        m_stUpdateSlaveInfo.stTextMarqueeInfo.dwXPos += (uint)(-m_stUpdateSlaveInfo.stTextMarqueeInfo.rcDisplayRect.Left);
                                    }
                                    // Anchors the text at its left edge, then nudges X by the
                                    // scroll offset constant.
                                    m_stUpdateSlaveInfo.stTextMarqueeInfo.dwHorizontalAlign = (uint)TEXTMARQUEE_HORIZONTAL_ALIGNTYPE.LEFT;
                                    m_stUpdateSlaveInfo.stTextMarqueeInfo.dwXPos += PIP_DEFINE.MARQUEE_SCROLLING_OFFSET_X;
                                    m_stUpdateSlaveInfo.stTextMarqueeInfo.dwDirection = 1;  // case PIP_DEFINE.TEXTMARQUEE::RIGHT_TO_LEFT:
                                }
                                else if (m_cTextMarqueeInfo.dwDirection == (uint)TEXTMARQUEE_SCROLLING_DIRECTION.RIGHT_TO_LEFT)
                                {
                                    // Mirror of the left case: X is pulled back by the amount the
                                    // rect extends past the resolution's right edge.
                                    if (m_stUpdateSlaveInfo.stTextMarqueeInfo.rcDisplayRect.Right > m_cMarqueeThreadInfo.m_rectResolution.Right)
                                    {
                                        m_stUpdateSlaveInfo.stTextMarqueeInfo.dwXPos -= (uint)(m_stUpdateSlaveInfo.stTextMarqueeInfo.rcDisplayRect.Right - m_cMarqueeThreadInfo.m_rectResolution.Right);
                                    }
                                    m_stUpdateSlaveInfo.stTextMarqueeInfo.dwHorizontalAlign = (uint)TEXTMARQUEE_HORIZONTAL_ALIGNTYPE.RIGHT;
                                    m_stUpdateSlaveInfo.stTextMarqueeInfo.dwXPos += m_cMarqueeThreadInfo.m_unTextWidth - PIP_DEFINE.MARQUEE_SCROLLING_OFFSET_X;
                                    m_stUpdateSlaveInfo.stTextMarqueeInfo.dwDirection = 0;  // case PIP_DEFINE.TEXTMARQUEE::LEFT_TO_RIGHT:
                                }

                                // Copies needed to fill the rect: its width divided by the text
                                // width, plus the offset constant. For example, 1920 / 400 gives 4
                                // plus the offset. A zero text width divides by 100 instead.
                                if (m_cMarqueeThreadInfo.m_unTextWidth == 0)
                                {
                                    m_cMarqueeThreadInfo.m_unMarqueeCount = (uint)((m_stUpdateSlaveInfo.rcRect.Right - m_stUpdateSlaveInfo.rcRect.Left) / 100 + PIP_DEFINE.MARQUEE_SCROLLING_OFFSET_X);
                                }
                                else
                                {
                                    m_cMarqueeThreadInfo.m_unMarqueeCount = (uint)((m_stUpdateSlaveInfo.rcRect.Right - m_stUpdateSlaveInfo.rcRect.Left) / m_cMarqueeThreadInfo.m_unTextWidth + PIP_DEFINE.MARQUEE_SCROLLING_OFFSET_X);
                                }
                            }
                            else if (m_cTextMarqueeInfo.dwDirection == (uint)TEXTMARQUEE_SCROLLING_DIRECTION.UP_TO_DOWN ||
                                     m_cTextMarqueeInfo.dwDirection == (uint)TEXTMARQUEE_SCROLLING_DIRECTION.DOWN_TO_UP)
                            {
                                // Per-line height limit: half the rect height divided by the line
                                // count. A height of 600 with 3 lines gives 300 / 3 = 100.
                                // Convert.ToInt32 rounds a .5 half-height to the nearest even
                                // integer.
                                int unMarqueeHeightLimit = System.Convert.ToInt32(((double)m_stUpdateSlaveInfo.rcRect.Bottom - (double)m_stUpdateSlaveInfo.rcRect.Top) / 2) / (int)TextMarqueeInfo.dwMarqueeLine;
                                // The limit is capped at TEXT_MAX_HEIGHT and then rounded down to
                                // a multiple of TEXT_STEP.
                                if(unMarqueeHeightLimit > PIP_DEFINE.TEXT_MAX_HEIGHT)
                                {
                                    unMarqueeHeightLimit = PIP_DEFINE.TEXT_MAX_HEIGHT;
                                }
                                unMarqueeHeightLimit = unMarqueeHeightLimit - (unMarqueeHeightLimit % PIP_DEFINE.TEXT_STEP);

                                // A negative height asks GDI to match the character height; the
                                // width is passed as half of it.
                                int fontH = -unMarqueeHeightLimit; 
                                int fontW = -(unMarqueeHeightLimit / 2);

                                // Replaces the working font handle with one sized to the line
                                // limit. It uses the marquee's weight, italic, underline,
                                // strike-out flags and face name, and stores the handle as an int.
                                m_stUpdateSlaveInfo.stTextMarqueeInfo.lphFont = (int)CreateFont(fontH,
                                    fontW,
                                    0,
                                    0,
                                    (int)TextMarqueeInfo.dwFontWeight,
                                    System.Convert.ToUInt32(TextMarqueeInfo.bFontItalic),
                                    System.Convert.ToUInt32(TextMarqueeInfo.bFontUnderline),
                                    System.Convert.ToUInt32(TextMarqueeInfo.bFontStrikeOut),
                                    (uint)FONT_CHARSET.DEFAULT,
                                    (uint)FONT_OUTPRECISION.DEFAULT,
                                    (uint)FONT_CLIPPRECISION.DEFAULT,
                                    (uint)FONT_QUALITY_PRECISION.DEFAULT,
                                    (uint)FONT_FAMILY_PITCH.DEFAULT,
                                    TextMarqueeInfo.strFontType);

                                // Re-measures with the new font, so height-based pacing matches
                                // what will be drawn.
                                CControllayer.Singleton.GetTextFontSize(m_stUpdateSlaveInfo.stTextMarqueeInfo.lphFont, m_stUpdateSlaveInfo.stTextMarqueeInfo.bstrMarquee, ref m_cMarqueeThreadInfo.m_unTextWidth, ref m_cMarqueeThreadInfo.m_unTextHeight);

                                if (m_cTextMarqueeInfo.dwDirection == (uint)TEXTMARQUEE_SCROLLING_DIRECTION.UP_TO_DOWN)
                                {
                                    // Shifts Y down by any part of the display rect above the top
                                    // edge.
                                    if (m_stUpdateSlaveInfo.stTextMarqueeInfo.rcDisplayRect.Top < 0)
                                    {
                                        m_stUpdateSlaveInfo.stTextMarqueeInfo.dwYPos += (uint)(-m_stUpdateSlaveInfo.stTextMarqueeInfo.rcDisplayRect.Top);
                                    }
                                    m_stUpdateSlaveInfo.stTextMarqueeInfo.dwVerticalAlign = (uint)TEXTMARQUEE_VERTICAL_ALIGNTYPE.TOP;
                                    m_stUpdateSlaveInfo.stTextMarqueeInfo.dwYPos -= (m_cMarqueeThreadInfo.m_unTextHeight - PIP_DEFINE.MARQUEE_SCROLLING_OFFSET_Y);
                                    m_stUpdateSlaveInfo.stTextMarqueeInfo.dwDirection = 0;  // case PIP_DEFINE.TEXTMARQUEE::LEFT_TO_RIGHT:
                                    m_stUpdateSlaveInfo.stTextMarqueeInfo.dwMoveDirection = (uint)(0x80000000);//MOVE_DIRECTION_DOWN
                                }
                                else if (m_cTextMarqueeInfo.dwDirection == (uint)TEXTMARQUEE_SCROLLING_DIRECTION.DOWN_TO_UP)
                                {
                                    // Pulls Y back by any part of the display rect below the
                                    // resolution's bottom edge.
                                    if (m_stUpdateSlaveInfo.stTextMarqueeInfo.rcDisplayRect.Bottom > m_cMarqueeThreadInfo.m_rectResolution.Bottom)
                                    {
                                        m_stUpdateSlaveInfo.stTextMarqueeInfo.dwYPos -= (uint)(m_stUpdateSlaveInfo.stTextMarqueeInfo.rcDisplayRect.Bottom - m_cMarqueeThreadInfo.m_rectResolution.Bottom);
                                    }
                                    m_stUpdateSlaveInfo.stTextMarqueeInfo.dwVerticalAlign = (uint)TEXTMARQUEE_VERTICAL_ALIGNTYPE.DOWN;
                                    m_stUpdateSlaveInfo.stTextMarqueeInfo.dwYPos += (m_cMarqueeThreadInfo.m_unTextHeight - PIP_DEFINE.MARQUEE_SCROLLING_OFFSET_Y);
                                    m_stUpdateSlaveInfo.stTextMarqueeInfo.dwDirection = 0;  // case PIP_DEFINE.TEXTMARQUEE::LEFT_TO_RIGHT:
                                    m_stUpdateSlaveInfo.stTextMarqueeInfo.dwMoveDirection = (uint)(0x7fffffff);//MOVE_DIRECTION_UP
                                }

                                // Same copy-count rule as the horizontal case, using heights and
                                // dividing by 100 when the text height is zero.
                                if (m_cMarqueeThreadInfo.m_unTextHeight == 0)
                                {
                                    m_cMarqueeThreadInfo.m_unMarqueeCount = (uint)((m_stUpdateSlaveInfo.rcRect.Bottom - m_stUpdateSlaveInfo.rcRect.Top) / 100 + PIP_DEFINE.MARQUEE_SCROLLING_OFFSET_Y);
                                }
                                else
                                {
                                    m_cMarqueeThreadInfo.m_unMarqueeCount = (uint)((m_stUpdateSlaveInfo.rcRect.Bottom - m_stUpdateSlaveInfo.rcRect.Top) / m_cMarqueeThreadInfo.m_unTextHeight + PIP_DEFINE.MARQUEE_SCROLLING_OFFSET_Y);
                                }
                            }

                            if (m_cMarqueeThreadInfo.m_unMarqueeCount > PIP_DEFINE.MAX_MARQUEE_COUNT)
                            {
                                m_cMarqueeThreadInfo.m_unMarqueeCount = PIP_DEFINE.MAX_MARQUEE_COUNT;
                            }

                            // A zero frame rate falls back to SYSTEM_MIN_FRAME_RATE, so neither
                            // division is by zero. The engine speed is also scaled by
                            // MODIFY_SCROLLING_SPEED, while m_dMoveSpeed stays in plain pixels per
                            // tick.
                            if (m_cMarqueeThreadInfo.m_unFrameRate == 0)
                            {
                                m_stUpdateSlaveInfo.stTextMarqueeInfo.dwSpeedByPixels = m_cTextMarqueeInfo.dwSpeedByPixels * PIP_DEFINE.MODIFY_SCROLLING_SPEED / PIP_DEFINE.SYSTEM_MIN_FRAME_RATE;
                                m_cMarqueeThreadInfo.m_dMoveSpeed = (double)m_cTextMarqueeInfo.dwSpeedByPixels / PIP_DEFINE.SYSTEM_MIN_FRAME_RATE;
                            }
                            else
                            {
                                m_stUpdateSlaveInfo.stTextMarqueeInfo.dwSpeedByPixels = m_cTextMarqueeInfo.dwSpeedByPixels * PIP_DEFINE.MODIFY_SCROLLING_SPEED / m_cMarqueeThreadInfo.m_unFrameRate;
                                m_cMarqueeThreadInfo.m_dMoveSpeed = (double)m_cTextMarqueeInfo.dwSpeedByPixels / m_cMarqueeThreadInfo.m_unFrameRate;
                            }
                            m_stUpdateSlaveInfo.stTextMarqueeInfo.dwDuration = 0;

                            // Launching restarts at copy 0.
                            m_cMarqueeThreadInfo.m_unRepeatMarqueeCount = 0;
                            // Rebuilds each copy slot. An existing copy from an earlier run is
                            // first merged with mixing off, then replaced by a fresh clone whose
                            // stream ID is one lower per slot; stream 50 gives copies 49, 48, 47.
                            for (int i = 0; i < (int)m_cMarqueeThreadInfo.m_unMarqueeCount; i++)
                            {
                                if (m_cMarqueeThreadInfo.m_cTmpSlaveInfo[i] != null)
                                {
                                    m_cMarqueeThreadInfo.m_cTmpSlaveInfo[i].bEnableMix = false;
                                    CControllayer.Singleton.MergePIPTextMarquee(m_cMarqueeThreadInfo.m_cTmpSlaveInfo[i], COMMON_DEFINE.DEC_ALL_STREAM_PRIORITY, COMMON_DEFINE.NOT_SAVE_GLOBAL_DATA, COMMON_DEFINE.UPDATE_UG_INFO);
                                }
                                m_cMarqueeThreadInfo.m_cTmpSlaveInfo[i] = (PIP_SLAVE_INFO)m_stUpdateSlaveInfo.Clone();
                                m_cMarqueeThreadInfo.m_cTmpSlaveInfo[i].stTextMarqueeInfo = m_stUpdateSlaveInfo.stTextMarqueeInfo;
                                m_cMarqueeThreadInfo.m_cTmpSlaveInfo[i].unStreamID -= (uint)(i + 1);
                            }
                        }

                        // Flash mode shows the text segments one after another. Each segment fades
                        // in, stays visible, fades out, then stays hidden for the interval.
                        if (m_cTextMarqueeInfo.dwAnimationType == (uint)TEXTMARQUEE_ANIMATIONTYPE.FLASH)
                        {
                            m_stUpdateSlaveInfo.stTextMarqueeInfo.dwEdgeWeight = 0;

                            // split animational marquee text by interval symbol
                            m_cMarqueeThreadInfo.m_strSplitMarquees = m_cTextMarqueeInfo.bstrMarquee.Split(new string[] { m_cTextMarqueeInfo.strAnimationIntervalSymbol }, StringSplitOptions.None);
                            // StringSplitOptions.None keeps empty segments, so "A||B" split on "|"
                            // yields three segments, one of them empty.
                            m_cMarqueeThreadInfo.m_nTextCount = m_cMarqueeThreadInfo.m_strSplitMarquees.Count(); // animational marquee text interval count

                            // Time to ticks is time × frame rate / TIME_PER_SECOND, so a time
                            // equal to TIME_PER_SECOND at 60 fps gives 60 ticks. m_unFrameRate
                            // here holds whatever the last scrolling setup stored, or 60 by
                            // default.
                            m_cMarqueeThreadInfo.m_nAnimationIntervalCount = (int)(m_cTextMarqueeInfo.dwAnimationIntervalTime* m_cMarqueeThreadInfo.m_unFrameRate) / PIP_DEFINE.TIME_PER_SECOND; // the count of transparency 100% animational text
                            // Clamped to 1 so the cycle length used as a divisor in
                            // UpdateTextAnimation is never zero.
                            if (m_cMarqueeThreadInfo.m_nAnimationIntervalCount <= 0)
                            {
                                m_cMarqueeThreadInfo.m_nAnimationIntervalCount = 1;
                            }

                            // The appear count covers both fade-in and fade-out and divides the
                            // transparency formulas directly, so its clamp keeps those divisions
                            // valid.
                            m_cMarqueeThreadInfo.m_nAnimationAppearCount = (int)(m_cTextMarqueeInfo.dwAnimationAppearTime * m_cMarqueeThreadInfo.m_unFrameRate) / PIP_DEFINE.TIME_PER_SECOND; // the count of transparency ascending, descending 0%-99% animational text
                            if (m_cMarqueeThreadInfo.m_nAnimationAppearCount <= 0)
                            {
                                m_cMarqueeThreadInfo.m_nAnimationAppearCount = 1;
                            }

                            m_cMarqueeThreadInfo.m_nAnimationExistCount = (int)(m_cTextMarqueeInfo.dwAnimationExistTime* m_cMarqueeThreadInfo.m_unFrameRate) / PIP_DEFINE.TIME_PER_SECOND; // the count of transparency 0% animational text
                            if (m_cMarqueeThreadInfo.m_nAnimationExistCount <= 0)
                            {
                                m_cMarqueeThreadInfo.m_nAnimationExistCount = 1;
                            }
                        }

                        // A timer is created only if the recursive stop left none. The period is
                        // one frame, TIME_PER_SECOND / frame rate, using the minimum frame rate
                        // when the rate is 0.
                        if (null == TextAnimationThread)
                        {
                            int nTimerSpeed;
                            if (m_cMarqueeThreadInfo.m_unFrameRate == 0)
                            {
                                nTimerSpeed = PIP_DEFINE.TIME_PER_SECOND / PIP_DEFINE.SYSTEM_MIN_FRAME_RATE;
                            }
                            else
                            {
                                nTimerSpeed = PIP_DEFINE.TIME_PER_SECOND / (int)m_cMarqueeThreadInfo.m_unFrameRate;
                            }
                            //set transparent when preview text
                            PIP_SLAVE_INFO stTmpSlaveInfo = (PIP_SLAVE_INFO)m_stOrgUpdateSlaveInfo.Clone();
                            // Transparency 100 is the hidden end of the scale used by the fade
                            // formulas, so the original text stays invisible during the warm-up.
                            stTmpSlaveInfo.stTextMarqueeInfo.dwFontTransparency = 100;
                            CControllayer.Singleton.MergePIPTextMarquee(stTmpSlaveInfo, COMMON_DEFINE.DEC_ALL_STREAM_PRIORITY, COMMON_DEFINE.NOT_SAVE_GLOBAL_DATA, COMMON_DEFINE.UPDATE_UG_INFO);
                            

                            // Captures the token now. The helper thread waits TIME_PER_SECOND and
                            // creates the per-frame timer only if no other set has renewed the
                            // token meanwhile.
                            Guid guidCurrent = m_guidStartTextAnimation;
                            Thread tdGetConnectStatus = new Thread(new ParameterizedThreadStart(o =>{
                                Thread.Sleep(PIP_DEFINE.TIME_PER_SECOND);
                                if (guidCurrent.Equals(m_guidStartTextAnimation))
                                {
                                    TextAnimationThread = new System.Threading.Timer(new TimerCallback(UpdateTextAnimation), null, 0, nTimerSpeed);
                                }
                            }));
                            tdGetConnectStatus.Start();
                        }
                    }
                }
                else
                {
                    // The stop path runs only while a timer exists; otherwise nothing is merged.
                    if (null != TextAnimationThread)
                    {
                        TextAnimationThread.Dispose();
                        TextAnimationThread = null;
                        // Hides all 120 copy slots, passing the full-screen update flag rather
                        // than the one used elsewhere.
                        for (int i = 0; i < m_nMaxWidth; i++)
                        {
                            if (m_cMarqueeThreadInfo.m_cTmpSlaveInfo[i] != null)
                            {
                                m_cMarqueeThreadInfo.m_cTmpSlaveInfo[i].stTextMarqueeInfo.dwFontTransparency = 100;
                                CControllayer.Singleton.MergePIPTextMarquee(m_cMarqueeThreadInfo.m_cTmpSlaveInfo[i], COMMON_DEFINE.DEC_ALL_STREAM_PRIORITY, COMMON_DEFINE.NOT_SAVE_GLOBAL_DATA, COMMON_DEFINE.UPDATE_FULLSCREEN_INFO);
                            }
                        }
                        // Resets the warm-up so the next run waits 30 ticks again.
                        m_cMarqueeThreadInfo.m_nStartTimeCount = 0;

                        //set transparent when preview text
                        PIP_SLAVE_INFO stTmpSlaveInfo = (PIP_SLAVE_INFO)m_stOrgUpdateSlaveInfo.Clone();
                        stTmpSlaveInfo.stTextMarqueeInfo.dwFontTransparency = 100;
                        CControllayer.Singleton.MergePIPTextMarquee(stTmpSlaveInfo, COMMON_DEFINE.DEC_ALL_STREAM_PRIORITY, COMMON_DEFINE.NOT_SAVE_GLOBAL_DATA, COMMON_DEFINE.UPDATE_UG_INFO);
                    }
                }
            }
        }

        /// <summary>
        /// Timer callback. Each tick hands its work to a new thread, and the lock makes overlapping
        /// ticks run one at a time against the shared marquee state.
        /// </summary>
        void UpdateTextAnimation(object obj)
        {
            Thread tdGetConnectStatus = new Thread(new ParameterizedThreadStart(o =>
            {
                CAVerDebug.Log("UpdateTextAnimation entry");
                lock (m_objLockTextThread)
                {
                try
                {
                    // wait for sync to text merge to timerline
                    if (m_cMarqueeThreadInfo.m_nStartTimeCount < 30)
                    {
                        // The first 30 ticks only count. Returning here also skips the shared
                        // counter increment and the leave log.
                        m_cMarqueeThreadInfo.m_nStartTimeCount += 1;
                        return;
                    }
                    else if (m_cMarqueeThreadInfo.m_nStartTimeCount == 30)
                    {
                        // On the 31st tick, scrolling records the main stream's priority, launches
                        // copy 0 and gives it that priority.
                        if (m_cTextMarqueeInfo.dwAnimationType == (uint)TEXTMARQUEE_ANIMATIONTYPE.SCROLLING)
                        {
                            CControllayer.Singleton.GetVideoStreamPriority(m_stUpdateSlaveInfo.unStreamID, ref m_cMarqueeThreadInfo.m_unPrePriority);
                            CControllayer.Singleton.MergePIPTextMarquee(m_cMarqueeThreadInfo.m_cTmpSlaveInfo[m_cMarqueeThreadInfo.m_unRepeatMarqueeCount], COMMON_DEFINE.DEC_ALL_STREAM_PRIORITY, COMMON_DEFINE.NOT_SAVE_GLOBAL_DATA, COMMON_DEFINE.UPDATE_UG_INFO);
                            CControllayer.Singleton.SetVideoStreamPriority(m_cMarqueeThreadInfo.m_cTmpSlaveInfo[m_cMarqueeThreadInfo.m_unRepeatMarqueeCount].unStreamID, m_cMarqueeThreadInfo.m_unPrePriority, COMMON_DEFINE.NOT_SAVE_GLOBAL_DATA);
                            m_cMarqueeThreadInfo.m_unRepeatMarqueeCount += 1;
                        }
                        // Moving the count past 30 makes this block run once per run.
                        m_cMarqueeThreadInfo.m_nStartTimeCount += 1;
                    }

                    // On each scrolling tick: read the main stream's priority; once the text has
                    // moved a full width (horizontal) or height (vertical), launch the next copy;
                    // reapply a changed priority to every copy; add m_dMoveSpeed to the distance.
                    // At 2 pixels per tick with 400-pixel text, a copy starts about every 200
                    // ticks.
                    if (m_cTextMarqueeInfo.dwAnimationType == (uint)TEXTMARQUEE_ANIMATIONTYPE.SCROLLING)
                    {
                        uint uint_StreamPriority = 0;
                        CControllayer.Singleton.GetVideoStreamPriority(m_stUpdateSlaveInfo.unStreamID, ref uint_StreamPriority);

                        bool canUpdateTextAniamtion = false;
                        switch (m_cTextMarqueeInfo.dwDirection)
                        {
                            case (uint)TEXTMARQUEE_SCROLLING_DIRECTION.LEFT_TO_RIGHT:
                            case (uint)TEXTMARQUEE_SCROLLING_DIRECTION.RIGHT_TO_LEFT:   //PIP_DEFINE.TEXTMARQUEE::LEFT_TO_RIGHT || PIP_DEFINE.TEXTMARQUEE::RIGHT_TO_LEFT
                                if (m_cMarqueeThreadInfo.m_dTotalMovePixel > m_cMarqueeThreadInfo.m_unTextWidth)
                                {
                                    canUpdateTextAniamtion = true;
                                }

                                break;
                            case (uint)TEXTMARQUEE_SCROLLING_DIRECTION.UP_TO_DOWN:
                            case (uint)TEXTMARQUEE_SCROLLING_DIRECTION.DOWN_TO_UP:  // PIP_DEFINE.TEXTMARQUEE::UP_TO_DOWN || PIP_DEFINE.TEXTMARQUEE::DOWN_TO_UP
                                if (m_cMarqueeThreadInfo.m_dTotalMovePixel > m_cMarqueeThreadInfo.m_unTextHeight)
                                {
                                    canUpdateTextAniamtion = true;
                                }

                                break;
                        }

                        if (canUpdateTextAniamtion)
                        {
                            // After the last copy the index wraps back to 0, so the copies are
                            // reused in a ring.
                            if ((m_cMarqueeThreadInfo.m_unRepeatMarqueeCount >= m_cMarqueeThreadInfo.m_unMarqueeCount))
                            {
                                m_cMarqueeThreadInfo.m_unRepeatMarqueeCount = 0;
                            }

                            CControllayer.Singleton.MergePIPTextMarquee(m_cMarqueeThreadInfo.m_cTmpSlaveInfo[m_cMarqueeThreadInfo.m_unRepeatMarqueeCount], COMMON_DEFINE.DEC_ALL_STREAM_PRIORITY, COMMON_DEFINE.NOT_SAVE_GLOBAL_DATA, COMMON_DEFINE.UPDATE_UG_INFO);
                            CControllayer.Singleton.SetVideoStreamPriority(m_cMarqueeThreadInfo.m_cTmpSlaveInfo[m_cMarqueeThreadInfo.m_unRepeatMarqueeCount].unStreamID, uint_StreamPriority, COMMON_DEFINE.NOT_SAVE_GLOBAL_DATA);

                            m_cMarqueeThreadInfo.m_unRepeatMarqueeCount += 1;
                            // The distance restarts for the next copy.
                            m_cMarqueeThreadInfo.m_dTotalMovePixel = 0;
                        }

                        // if change stream priority in runtime, just forbid per marquee in referenced streams
                        if (m_cMarqueeThreadInfo.m_unPrePriority != uint_StreamPriority)
                        {
                            // Applies the new priority to each existing copy, then records it so
                            // this happens once per change.
                            for (int i = 0; i < (int)m_cMarqueeThreadInfo.m_unMarqueeCount; i++)
                            {
                                if (m_cMarqueeThreadInfo.m_cTmpSlaveInfo[i] != null)
                                {
                                    CControllayer.Singleton.SetVideoStreamPriority(m_cMarqueeThreadInfo.m_cTmpSlaveInfo[i].unStreamID, uint_StreamPriority, COMMON_DEFINE.NOT_SAVE_GLOBAL_DATA);
                                }
                            }
                            m_cMarqueeThreadInfo.m_unPrePriority = uint_StreamPriority;
                        }

                        m_cMarqueeThreadInfo.m_dTotalMovePixel += m_cMarqueeThreadInfo.m_dMoveSpeed;
                    }
                    else if (m_cTextMarqueeInfo.dwAnimationType == (uint)TEXTMARQUEE_ANIMATIONTYPE.FLASH)
                    {
                        // Flash cycle length is L = exist + interval + 2 × appear. The counter
                        // divided by L picks the segment and the remainder is the phase. With
                        // exist 60, interval 30 and appear 15, L = 120, so counter 250 means
                        // segment 2, phase 10.
                        int uint_Count = (int)m_cMarqueeThreadInfo.m_unTextUpdateCounter / (m_cMarqueeThreadInfo.m_nAnimationExistCount + m_cMarqueeThreadInfo.m_nAnimationIntervalCount + (m_cMarqueeThreadInfo.m_nAnimationAppearCount * 2));
                        // Past the last segment, or with no split text, the counter returns to 0
                        // and the cycle starts over.
                        if (m_cMarqueeThreadInfo.m_strSplitMarquees != null && m_cMarqueeThreadInfo.m_nTextCount > uint_Count)
                        {
                            m_stUpdateSlaveInfo.stTextMarqueeInfo.bstrMarquee = m_cMarqueeThreadInfo.m_strSplitMarquees[uint_Count];
                            int uint_TextUpdateCounter = (int)m_cMarqueeThreadInfo.m_unTextUpdateCounter % (m_cMarqueeThreadInfo.m_nAnimationExistCount + m_cMarqueeThreadInfo.m_nAnimationIntervalCount + (m_cMarqueeThreadInfo.m_nAnimationAppearCount * 2));

                            // Fade-in: phase 10 with appear 15 gives 100 - 1000 / 15 = 100 - 66 =
                            // 34, by integer division.
                            if (uint_TextUpdateCounter <= m_cMarqueeThreadInfo.m_nAnimationAppearCount)	//Transparency 100% -> 0%
                            {
                                m_stUpdateSlaveInfo.stTextMarqueeInfo.dwFontTransparency = (uint)(100 - (uint_TextUpdateCounter * 100) / m_cMarqueeThreadInfo.m_nAnimationAppearCount);
                            }
                            else if (uint_TextUpdateCounter <= m_cMarqueeThreadInfo.m_nAnimationExistCount + m_cMarqueeThreadInfo.m_nAnimationAppearCount)
                            {
                                m_stUpdateSlaveInfo.stTextMarqueeInfo.dwFontTransparency = 0;
                            }
                            else if (uint_TextUpdateCounter <= m_cMarqueeThreadInfo.m_nAnimationExistCount + m_cMarqueeThreadInfo.m_nAnimationAppearCount * 2)	//Transparency 0% -> 100%
                            {
                                m_stUpdateSlaveInfo.stTextMarqueeInfo.dwFontTransparency = (uint)((uint_TextUpdateCounter - m_cMarqueeThreadInfo.m_nAnimationAppearCount - m_cMarqueeThreadInfo.m_nAnimationExistCount) * 100) / (uint)m_cMarqueeThreadInfo.m_nAnimationAppearCount;
                            }
                            else if (uint_TextUpdateCounter <= m_cMarqueeThreadInfo.m_nAnimationExistCount + m_cMarqueeThreadInfo.m_nAnimationIntervalCount  + m_cMarqueeThreadInfo.m_nAnimationAppearCount * 2)
                            {
                                m_stUpdateSlaveInfo.stTextMarqueeInfo.dwFontTransparency = 100;
                            }


                            // final text update
                            if (m_cMarqueeThreadInfo.m_unTextUpdateCounter > (m_cMarqueeThreadInfo.m_nTextCount * (m_cMarqueeThreadInfo.m_nAnimationExistCount + m_cMarqueeThreadInfo.m_nAnimationIntervalCount + (m_cMarqueeThreadInfo.m_nAnimationAppearCount * 2))))
                            {
                                m_cMarqueeThreadInfo.m_unTextUpdateCounter = 0;
                            }
                        }
                        else
                        {
                            m_cMarqueeThreadInfo.m_unTextUpdateCounter = 0;
                        }

                        // Merges the working info, with its current segment and transparency, on
                        // every flash tick.
                        CControllayer.Singleton.MergePIPTextMarquee(m_stUpdateSlaveInfo, COMMON_DEFINE.DEC_ALL_STREAM_PRIORITY, COMMON_DEFINE.NOT_SAVE_GLOBAL_DATA, COMMON_DEFINE.UPDATE_UG_INFO);
                    }
                    // Advances for both modes; after a reset this makes the next tick start at 1.
                    m_cMarqueeThreadInfo.m_unTextUpdateCounter++;
                }
                catch (Exception e)
                {
                    // An error in a tick is logged, and the timer keeps firing.
                    CAVerDebug.Log("UpdateTextAnimation fail ,Exception = {0}", e);
                }
                }
                CAVerDebug.Log("UpdateTextAnimation leave");
            }));
            tdGetConnectStatus.Start();
        }

        /// <summary>
        /// Delete TextMarquee
        /// </summary>
        public void DeleteTextMarquee()
        {
            // Stops the animation first, so the timer no longer fires while the text is removed.
            StartTextAnimationThread = false;

            m_stUpdateSlaveInfo.bEnableMix = false;
            // Unlike the animation merges, this one passes SAVE_GLOBAL_DATA.
            CControllayer.Singleton.MergePIPTextMarquee(m_stUpdateSlaveInfo, COMMON_DEFINE.DEC_ALL_STREAM_PRIORITY, COMMON_DEFINE.SAVE_GLOBAL_DATA, COMMON_DEFINE.UPDATE_UG_INFO);
        }

        /// <summary>
        /// Per-frame animation timer; null when no animation is running.
        /// </summary>
        System.Threading.Timer TextAnimationThread = null;

        #endregion

        private bool m_bIsSourceHidden = false;

        /// <summary>
        /// Member Image.
        /// </summary>
        public VIEW.USER_CONTROL.SceneTemplateChildImage Image
        {
            get
            {
                return m_Img;
            }
        }
        /// <summary>
        /// Getting SceneTemplateChild Image Type.
        /// </summary>
        public RECentral.PIP_TYPE PIPType
        {
            get
            {
                return m_ePIPType;
            }
        }

        

        /// <summary>
        /// Getting or Setting SceneTemplate Index.
        /// </summary>
        public int STIndex
        {
            get
            {
                return m_nSTIndex;
            }
            set
            {
                m_nSTIndex = value;
            }
        }
        /// <summary>
        /// Getting or Setting SceneTemplateChild Index.
        /// </summary>
        public int ChildIndex
        {
            get
            {
                return m_nChildIndex;
            }
            set
            {
                // Equal values return early with no registry write.
                if (m_nChildIndex == value)
                {
                    return;
                }
                m_nChildIndex = value;
                // Saved under the new child index, because the field is assigned first.
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildInfo(m_nSTIndex, m_nChildIndex, SCENETEMPLATEATTRIBUTE.INDEX, value);
            }
        }
        /// <summary>
        /// Getting or Setting SceneTemplateChild DisplayName.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return m_strDisplayName;
            }
            set
            {
                // Same early return. string.Compare treats two nulls as equal and a null as less
                // than any string.
                if (string.Compare(m_strDisplayName, value) == 0)
                {
                    return;
                }
                // Logs the old and new names before the change.
                CAVerDebug.Log("[A] m_strDisplayName: {0}", m_strDisplayName);
                CAVerDebug.Log("[A] value: {0}", value);
                m_strDisplayName = value;
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildInfo(m_nSTIndex, m_nChildIndex, SCENETEMPLATEATTRIBUTE.DISPLAYNAME, value);
            }
        }

        public string CustomName
        {
            get
            {
                return m_strCustomName;
            }
            set
            {
                if (string.Compare(m_strCustomName, value) == 0)
                {
                    return;
                }
                m_strCustomName = value;
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildInfo(m_nSTIndex, m_nChildIndex, SCENETEMPLATEATTRIBUTE.CUSTOMNAME, value);
            }
        }

        public string RealDevName
        {
            get
            {
                return m_strRealDevName;
            }
            set
            {
                if (string.Compare(m_strRealDevName, value) == 0)
                {
                    return;
                }
                m_strRealDevName = value;
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildInfo(m_nSTIndex, m_nChildIndex, SCENETEMPLATEATTRIBUTE.REAL_DEV_NAME, value);
            }
        }

        /// <summary>
        /// Getting or Setting SceneTemplateChild Position.
        /// </summary>
        public Point Position
        {
            // Returns the stored position shifted by the centering offset between the actual area
            // and the container, converted back to template units. With container width 600,
            // actual width 800 and stored X 10, the offset is 100 pixels and 100 × 120 / 600 = 20,
            // so X reads as 30.
            get
            {
                Point rtPoint = new Point(m_ptPosition.X, m_ptPosition.Y);

                Size mdiContainerSize = RECentral.CRecMain.Singleton.ManagerPIP.GetMdiContainerControllerSize();
                Size mdiCurrentActualSize = RECentral.CRecMain.Singleton.getMdiContainerCurrentActualSize();

                if (mdiCurrentActualSize.Width > 0 && mdiCurrentActualSize.Height > 0)
                {
                    // If the container size is unknown but the actual area is known, a PIP-capable
                    // app refreshes the MDI layout and reads the size again.
                    if (mdiContainerSize.Width <= 0 || mdiContainerSize.Height <= 0)
                    {
                        if (RECentral.CRecMain.Singleton.SupportPIP)
                        {
                            RECentral.CRecMain.Singleton.RefreshMDISizeLocation(true);
                            mdiContainerSize = RECentral.CRecMain.Singleton.ManagerPIP.GetMdiContainerControllerSize();
                        }
                    }
                }

                // If any size is zero or negative, the stored value is returned unchanged.
                if (mdiContainerSize.Width > 0 && mdiContainerSize.Height > 0 &&
                    mdiCurrentActualSize.Width > 0 && mdiCurrentActualSize.Height > 0)
                {
                    Point tmpPoint = new Point();
                    tmpPoint.X = rtPoint.X * mdiContainerSize.Width / m_nMaxWidth + (mdiCurrentActualSize.Width - mdiContainerSize.Width) * 0.5;
                    tmpPoint.Y = rtPoint.Y * mdiContainerSize.Height / m_nMaxHeight + (mdiCurrentActualSize.Height - mdiContainerSize.Height) * 0.5;

                    rtPoint.X = tmpPoint.X * ((double)m_nMaxWidth / mdiContainerSize.Width);
                    rtPoint.Y = tmpPoint.Y * ((double)m_nMaxHeight / mdiContainerSize.Height);
                }

                return rtPoint;
            }
            set
            {
                // Inverse of the getter: the same offset is subtracted before storing. Setting X =
                // 30 with the example sizes stores 10, and Position then reads 30 again.
                Size mdiContainerSize = RECentral.CRecMain.Singleton.ManagerPIP.GetMdiContainerControllerSize();
                Size mdiCurrentActualSize = RECentral.CRecMain.Singleton.getMdiContainerCurrentActualSize();

                if (mdiCurrentActualSize.Width > 0 && mdiCurrentActualSize.Height > 0)
                {
                    if (mdiContainerSize.Width <= 0 || mdiContainerSize.Height <= 0)
                    {
                        if (RECentral.CRecMain.Singleton.SupportPIP)
                        {
                            RECentral.CRecMain.Singleton.RefreshMDISizeLocation(true);
                            mdiContainerSize = RECentral.CRecMain.Singleton.ManagerPIP.GetMdiContainerControllerSize();
                        }
                    }
                }

                if (m_Img != null && mdiContainerSize.Width > 0 && mdiContainerSize.Height > 0 && mdiCurrentActualSize.Width > 0 && mdiCurrentActualSize.Height > 0)
                {
                    // Places the image at the canvas point with the offset removed. The resulting
                    // left and top equal the values stored below.
                    double dResolutionWidthOffset = (mdiCurrentActualSize.Width - mdiContainerSize.Width) * 0.5;
                    double dResolutionHeightOffset = (mdiCurrentActualSize.Height - mdiContainerSize.Height) * 0.5;

                    Point trueCanvasPoint = new Point(value.X * (mdiContainerSize.Width / m_nMaxWidth), value.Y * (mdiContainerSize.Height / m_nMaxHeight));
                    Point tmpPoint = new Point((trueCanvasPoint.X - dResolutionWidthOffset) * m_nMaxWidth / mdiContainerSize.Width, (trueCanvasPoint.Y - dResolutionHeightOffset) * m_nMaxHeight / mdiContainerSize.Height);

                    Canvas.SetLeft(m_Img, tmpPoint.X);
                    Canvas.SetTop(m_Img, tmpPoint.Y);
                }

                // Stores and saves the de-offset position, writing TOP before LEFT.
                if (mdiContainerSize.Width > 0 && mdiContainerSize.Height > 0 &&
                    mdiCurrentActualSize.Width > 0 && mdiCurrentActualSize.Height > 0)
                {
                    Point tmpPoint = new Point();
                    tmpPoint.X = value.X * mdiContainerSize.Width / m_nMaxWidth - (mdiCurrentActualSize.Width - mdiContainerSize.Width) * 0.5;
                    tmpPoint.Y = value.Y * mdiContainerSize.Height / m_nMaxHeight - (mdiCurrentActualSize.Height - mdiContainerSize.Height) * 0.5;
                    
                    value.X = tmpPoint.X * ((double)m_nMaxWidth / mdiContainerSize.Width);
                    value.Y = tmpPoint.Y * ((double)m_nMaxHeight / mdiContainerSize.Height);
                    m_ptPosition = value;
                    CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildInfo(m_nSTIndex, m_nChildIndex, SCENETEMPLATEATTRIBUTE.TOP, value.Y);
                    CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildInfo(m_nSTIndex, m_nChildIndex, SCENETEMPLATEATTRIBUTE.LEFT, value.X);
                }
                else
                {
                    // Without usable sizes, the value is stored and saved exactly as given.
                    m_ptPosition = value;
                    CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildInfo(m_nSTIndex, m_nChildIndex, SCENETEMPLATEATTRIBUTE.TOP, value.Y);
                    CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildInfo(m_nSTIndex, m_nChildIndex, SCENETEMPLATEATTRIBUTE.LEFT, value.X);
                }
            }
        }
        /// <summary>
        /// Getting or Setting SceneTemplateChild Width Ratio and Height Ratio.
        /// </summary>
        public Point WidthHeight
        {
            get
            {
                Point rtPoint = new Point(0, 0);
                // Reads as (0, 0) while there is no image, even though the ratio field may hold a
                // value.
                if (null == m_Img)
                {
                    return rtPoint;
                }
                return m_ptWidthHeight;

            }
            set
            {
                m_ptWidthHeight = value;

                if (null != m_Img)
                {
                    // Ratios scale the 120 by 60 canvas, so (0.5, 0.25) gives a 60 by 15 image.
                    m_Img.Width = m_nMaxWidth * value.X;
                    m_Img.Height = m_nMaxHeight * value.Y;
                }

                // Saved even when there is no image.
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildInfo(m_nSTIndex, m_nChildIndex, SCENETEMPLATEATTRIBUTE.WIDTH, value.X);
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildInfo(m_nSTIndex, m_nChildIndex, SCENETEMPLATEATTRIBUTE.HEIGHT, value.Y);
            }
        }
        /// <summary>
        /// Getting or Setting SceneTemplateChild KeepPosition.
        /// </summary>
        public bool KeepPosition
        {
            get
            {
                return m_bKeepPosition;
            }
            set
            {
                // This setter and the flag, opacity and zoom setters below save on every set, with
                // no equality check.
                m_bKeepPosition = value;
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildInfo(m_nSTIndex, m_nChildIndex, SCENETEMPLATEATTRIBUTE.KEEPPOSITION, value);
            }
        }
        /// <summary>
        /// Getting or Setting SceneTemplateChild KeepRatio.
        /// </summary>
        public bool KeepRatio
        {
            get
            {
                return m_bKeepRatio;
            }
            set
            {
                m_bKeepRatio = value;
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildInfo(m_nSTIndex, m_nChildIndex, SCENETEMPLATEATTRIBUTE.KEEPRATIO, value);
            }
        }
        /// <summary>
        /// Getting or Setting SceneTemplateChild Opacity.
        /// </summary>
        public int Opacity
        {
            get
            {
                return m_nOpacity;
            }
            set
            {
                m_nOpacity = value;
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildInfo(m_nSTIndex, m_nChildIndex, SCENETEMPLATEATTRIBUTE.OPACITY, value);
            }
        }

        public bool bIsSourceHidden
        {
            get
            {
                return m_bIsSourceHidden;
            }
            set
            {
                m_bIsSourceHidden = value;
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildInfo(m_nSTIndex, m_nChildIndex, SCENETEMPLATEATTRIBUTE.IS_SOURCE_HIDDEN, value);
            }
        }

        /// <summary>
        /// Getting or Setting SceneTemplateChild UpLineVisibility.
        /// </summary>
        public Visibility UpLineVisibility
        {
            get
            {
                return m_UpLineVisibility;
            }
            set
            {
                m_UpLineVisibility = value;
            }
        }
        /// <summary>
        /// Getting or Setting SceneTemplateChild DownLineVisibility.
        /// </summary>
        public Visibility DownLineVisibility
        {
            get
            {
                return m_DownLineVisibility;
            }
            set
            {
                m_DownLineVisibility = value;
            }
        }

        /// <summary>
        /// Checking If Web Resolution is auto.
        /// </summary>
        public bool bIsWebResolutionAuto
        {
            get
            {
                return m_bIsWebResolutionAuto;
            }
            set
            {
                m_bIsWebResolutionAuto = value;
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildInfo(m_nSTIndex, m_nChildIndex, SCENETEMPLATEATTRIBUTE.WEB_AUTORESIZE, value);
            }
        }

        /// <summary>
        /// Getting or Setting Current Zoom Level.
        /// </summary>
        public double dCurrentZoomLevel
        {
            get
            {
                return m_dCurrentZoomLevel;
            }
            set
            {
                m_dCurrentZoomLevel = value;
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildInfo(m_nSTIndex, m_nChildIndex, SCENETEMPLATEATTRIBUTE.WEB_RESIZELEVEL, value);
            }
        }

        /// <summary>
        /// Getting or Setting Last Playback Time.
        /// </summary>
        public string LastPlaybackTime
        {
            get
            {
                return m_strPlaybackTime;
            }
            set
            {
                // Written to the registry on every set, which includes each poll from
                // CheckPlaybackState.
                m_strPlaybackTime = value;
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildInfo(m_nSTIndex, m_nChildIndex, SCENETEMPLATEATTRIBUTE.PLAYBACK_CURRENT_TIME, value);
            }
        }

        /// <summary>
        /// Getting or Setting PlaybackSetting.
        /// </summary>
        public CPIPPlaybackSetting PlaybackSetting
        {
            get
            {
                return m_cPlaybackSetting;
            }
            set
            {
                m_cPlaybackSetting = value;
                // Saved first, then pushed to the control layer for the current DisplayName.
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildPlaybackSetting(m_nSTIndex, m_nChildIndex, value);
                // A muted setting sends volume 0 instead of its stored volume.
                int nPlaybackVolume = (m_cPlaybackSetting.bIsMute) ? 0 : m_cPlaybackSetting.nPlaybackVol;
                CControllayer.Singleton.SetPlaybackParam(m_strDisplayName, m_cPlaybackSetting.tsStartTime, m_cPlaybackSetting.tsEndTime, m_cPlaybackSetting.nPlaybackModeEndStream, m_cPlaybackSetting.bAutoPlay, m_cPlaybackSetting.bPlayfromStartPoint, m_cPlaybackSetting.bPlayWhenStreaming, nPlaybackVolume);
            }
        }

        /// <summary>
        /// Getting or Setting TextMarqueeInfo.
        /// </summary>
        public CPIPTextMarqueeInfo TextMarqueeInfo
        {
            get
            {
                return m_cTextMarqueeInfo;
            }
            set
            {
                m_cTextMarqueeInfo = value;
                // Animation ticks read dwAnimationType and dwDirection from this object live.
                // Positions, speed and copies are rebuilt only when StartTextAnimationThread is
                // set.
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildTextMarqueeInfo(m_nSTIndex, m_nChildIndex, value);
            }
        }        

        /// <summary>
        /// Getting or Setting WebInfo.
        /// </summary>
        public CPIPWebInfo WebInfo
        {
            get
            {
                return m_cWebInfo;
            }
            set
            {
                // Logs the web size of the info being replaced, before the new one is assigned.
                CAVerDebug.Log("[WebInfo.d WebInfo.h] w:=" + WebInfo.dWebInnerWidth + "    h:=" + WebInfo.dWebInnerHeight);
                m_cWebInfo = value;
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildWebInfo(m_nSTIndex, m_nChildIndex, value);
            }
        }
        /// <summary>
        /// Getting or Setting DtvInfo.
        /// </summary>
        public CPIPDtvInfo DtvInfo
        {
            get
            {
                return m_cDtvInfo;
            }
            set
            {
                m_cDtvInfo = value;
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildDtvInfo(m_nSTIndex, m_nChildIndex, value);
            }
        }
        /// <summary>
        /// Getting or Setting MirrorClipInfo.
        /// </summary>
        public CPIPMirrorClipInfo MirrorClipInfo
        {
            get
            {
                return m_cMirrorClipInfo;
            }
            set
            {
                m_cMirrorClipInfo = value;
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildVideoMirrorClipInfo(m_nSTIndex, m_nChildIndex, value);
            }
        }

#endregion
       
#region Instanced Methods

        /// <summary>
        /// Constructor of SceneTemplateChild Object.
        /// </summary>
        /// <param name="_ePIPType">the type of given PIP TYPE</param>
        /// <param name="_strDisplayName">the display name to be created</param>
        /// <param name="_strCustomName">the custom name to be created</param>
        /// <param name="_nSTIndex">the index of the scene in scene template</param>
        /// <param name="_nSTChildIdx">the index of the child in scene template</param>
        public CSceneTemplateChild(RECentral.PIP_TYPE _ePIPType, string _strDisplayName, string _strCustomName, int _nSTIndex, int _nSTChildIdx)
        {
			// The switch picks the icon, border and default name for the PIP type and loads that
			// type's stored settings from the registry. The name then goes through
			// CheckSceneTemplateChildName. Only if an image was created are the indices and type
			// assigned, the size limits set and the full record saved.
			string _strName = _strCustomName;
			switch (_ePIPType)
            {
                case RECentral.PIP_TYPE.AVER_DEVICE:
                    m_Img = new VIEW.USER_CONTROL.SceneTemplateChildImage();
                    // Device children get a zero-alpha border and a stretched picture instead of
                    // an 11 by 11 icon.
                    m_Img.BorderBrush = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
                    m_Img.BorderThickness = new Thickness(0); ;
                    m_Img.ImageStretch = System.Windows.Media.Stretch.Fill;

                    m_Img.ImageSource = new Uri("pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/SCENE_TEMPLATE/pip_pic_source.png");
                    // A blank or whitespace custom name falls back to the type's default name.
                    if (string.IsNullOrWhiteSpace(_strName))
                    {
                        _strName = "Device";
                    }
                    break;
                case RECentral.PIP_TYPE.MEDIA_PHOTO:
                    m_Img = new VIEW.USER_CONTROL.SceneTemplateChildImage();
                    m_Img.BorderBrush = new SolidColorBrush(Color.FromArgb(0xff, 0x00, 0x5a, 0x00));
                    m_Img.BorderThickness = new Thickness(1);
                    m_Img.Width = 11;
                    m_Img.Height = 11;
                    m_Img.ImageSource = new Uri("pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/SCENE_TEMPLATE/pip_icon_photo.png");
                    if (string.IsNullOrWhiteSpace(_strName))
                    {
                        _strName = "Photo";
                    }
                    break;
                case RECentral.PIP_TYPE.TEXT_MARQUEE:
                    m_Img = new VIEW.USER_CONTROL.SceneTemplateChildImage();
                    m_Img.BorderBrush = new SolidColorBrush(Color.FromArgb(0xff, 0x96, 0x00, 0x32));
                    m_Img.BorderThickness = new Thickness(1);
                    m_Img.Width = 11;
                    m_Img.Height = 11;
                    m_Img.ImageSource = new Uri("pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/SCENE_TEMPLATE/pip_icon_text.png");
                    // Marquee settings are read from the registry under this scene and child
                    // index.
                    m_cTextMarqueeInfo = CRegistryManager.Singleton.RegSceneTemplate.GetSceneTemplateChildTextMarqueeInfo(_nSTIndex.ToString(), _nSTChildIdx.ToString());
                    if (string.IsNullOrWhiteSpace(_strName))
                    {
                        _strName = "Text";
                    }
                    break;
                case RECentral.PIP_TYPE.WEBCAM:
                    m_Img = new VIEW.USER_CONTROL.SceneTemplateChildImage();
                    m_Img.BorderBrush = new SolidColorBrush(Color.FromArgb(0xff, 0x00, 0x46, 0x8c));
                    m_Img.BorderThickness = new Thickness(1);
                    m_Img.Width = 11;
                    m_Img.Height = 11;
                    m_Img.ImageSource = new Uri("pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/SCENE_TEMPLATE/pip_icon_webcam.png");
                    if (string.IsNullOrWhiteSpace(_strName))
                    {
                        _strName = "WebCam";
                    }
                    break;
                case RECentral.PIP_TYPE.MEDIA_VIDEO:
                    m_Img = new VIEW.USER_CONTROL.SceneTemplateChildImage();
                    m_Img.BorderBrush = new SolidColorBrush(Color.FromArgb(0xff, 0x96, 0x00, 0x32));
                    m_Img.BorderThickness = new Thickness(1);
                    m_Img.Width = 11;
                    m_Img.Height = 11;
                    m_Img.ImageSource = new Uri("pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/SCENE_TEMPLATE/pip_icon_film.png");
                    // The stored playback time is kept as its TimeSpan string, the form
                    // TimeSpan.Parse reads back when saving.
                    m_strPlaybackTime = CRegistryManager.Singleton.RegSceneTemplate.GetSceneTemplateChildInfo(_nSTIndex.ToString(), _nSTChildIdx.ToString()).tsCurrentPlaybackTime.ToString();
                    m_cPlaybackSetting = CRegistryManager.Singleton.RegSceneTemplate.GetSceneTemplateChildPlaybackSetting(_nSTIndex.ToString(), _nSTChildIdx.ToString());
                    // Video children start position polling here.
                    StartPlaybackStateChecker = true;
                    if (string.IsNullOrWhiteSpace(_strName))
                    {
                        _strName = "Video";
                    }
                    break;
                case RECentral.PIP_TYPE.WEB_BROSWER:
                    m_Img = new VIEW.USER_CONTROL.SceneTemplateChildImage();
                    m_Img.BorderBrush = new SolidColorBrush(Color.FromArgb(0xff, 0x96, 0x00, 0x32));
                    m_Img.BorderThickness = new Thickness(1);
                    m_Img.Width = 11;
                    m_Img.Height = 11;
                    m_Img.ImageSource = new Uri("pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/SCENE_TEMPLATE/pip_icon_web.png");
                    m_cWebInfo = CRegistryManager.Singleton.RegSceneTemplate.GetSceneTemplateChildWebInfo(_nSTIndex.ToString(), _nSTChildIdx.ToString());
                    if (string.IsNullOrWhiteSpace(_strName))
                    {
                        _strName = "Web Browser";
                    }
                    break;

                case RECentral.PIP_TYPE.DTV_CAPTURE:
                    m_Img = new VIEW.USER_CONTROL.SceneTemplateChildImage();
                    m_Img.BorderBrush = new SolidColorBrush(Color.FromArgb(0xff, 0x96, 0x00, 0x32));
                    m_Img.BorderThickness = new Thickness(1);
                    m_Img.Width = 11;
                    m_Img.Height = 11;
                    // Desktop capture reuses the web icon.
                    m_Img.ImageSource = new Uri("pack://application:,,,/RESOURCE/IMAGE/CAPTURE_PAGE/SCENE_TEMPLATE/pip_icon_web.png");
                    m_cDtvInfo = CRegistryManager.Singleton.RegSceneTemplate.GetSceneTemplateChildDtvInfo(_nSTIndex.ToString(), _nSTChildIdx.ToString());
                    if (string.IsNullOrWhiteSpace(_strName))
                    {
                        _strName = "Desktop Capture";
                    }
                    break;
            }
            // If looking up the scene template throws, the name is used as is.
            try
            {
                m_strCustomName = RECentral.CRecMain.Singleton.ManagerPIP.SceneTemplateManager.GetSceneTemplate().CheckSceneTemplateChildName(_strName);
            }
            catch (Exception)
            {
                m_strCustomName = _strName;
            }

            // Mirror and clip info is loaded for every type.
            m_cMirrorClipInfo = CRegistryManager.Singleton.RegSceneTemplate.GetSceneTemplateChildVideoMirrorClipInfo(_nSTIndex.ToString(), _nSTChildIdx.ToString());

            // An unhandled PIP type leaves m_Img null. The indices, type and display name then
            // stay at their defaults and nothing is saved.
            if (null != m_Img)
            {
                m_nSTIndex = _nSTIndex;
                m_nChildIndex = _nSTChildIdx;
                m_ePIPType = _ePIPType;
				// Non-video children make sure no polling timer runs.
				if (m_ePIPType != RECentral.PIP_TYPE.MEDIA_VIDEO)
				{
					StartPlaybackStateChecker = false;
				}
                m_strDisplayName = _strDisplayName;
                
                // Image size limits are the canvas size times the app's maximum zoom.
                m_Img.MaxHeight = m_nMaxHeight * RECentral.CRecMain.Singleton.nMaxZoomSize;
                m_Img.MaxWidth = m_nMaxWidth * RECentral.CRecMain.Singleton.nMaxZoomSize;
                // Writes a complete record, replacing any existing one for these indices.
                SaveSceneTemplateChildInfo();
            }
        }

        /// <summary>
        /// Deconstructor of SceneTemplateChild.
        /// </summary>
        ~CSceneTemplateChild()
        {
            // The finalizer stops both timers itself, since Dispose(false) does not.
            StartPlaybackStateChecker = false;
            StartTextAnimationThread = false;
            this.Dispose(false);
        }

        /// <summary>
        /// Dispose the object.
        /// </summary>
        /// <param name="disposing">if true, release managed resources; else, release unmanaged resources</param>
        protected override void Dispose(bool disposing)
        {
            // Repeated calls do nothing.
            if (m_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Managed cleanup stops polling and animation and drops the image reference.
                StartPlaybackStateChecker = false;
                StartTextAnimationThread = false;
                if (null != m_Img)
                {
                    m_Img = null;
                }
            }

            m_disposed = true;
        }

        /// <summary>
        /// Save SceneTemplateChild Information.
        /// </summary>
        public void SaveSceneTemplateChildInfo()
        {
            // The old record is deleted first, so it is rewritten from scratch rather than merged.
            DeleteSceneTemplateChildInfo();

            CRegSceneTemplateChildInfo Info = new CRegSceneTemplateChildInfo();
            Info.DisplayName = m_strDisplayName;
            Info.Index = m_nChildIndex;
            Info.Left = m_ptPosition.X;
            Info.Top = m_ptPosition.Y;
            Info.RatioWidth = m_ptWidthHeight.X;
            Info.RatioHeight = m_ptWidthHeight.Y;
            Info.PIPType = m_ePIPType;
            Info.KeepPosition = m_bKeepPosition;
            Info.KeepRatio = m_bKeepRatio;
            Info.Opacity = m_nOpacity;
            Info.MirrorClipInfo = m_cMirrorClipInfo;
            Info.CustomName = m_strCustomName;
            Info.RealDeviceName = m_strRealDevName;
            // Per-type extras: video converts the playback string back to a TimeSpan, so the
            // string must hold text like 00:02:05. Marquee, web and desktop-capture children save
            // their own settings.
            if (RECentral.PIP_TYPE.MEDIA_VIDEO == m_ePIPType)
            {
                Info.tsCurrentPlaybackTime = TimeSpan.Parse(m_strPlaybackTime);
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildPlaybackSetting(m_nSTIndex, m_nChildIndex, m_cPlaybackSetting);
            }
            if (RECentral.PIP_TYPE.TEXT_MARQUEE == m_ePIPType)
            {
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildTextMarqueeInfo(m_nSTIndex, m_nChildIndex, m_cTextMarqueeInfo);
            }
            if (RECentral.PIP_TYPE.WEB_BROSWER == m_ePIPType)
            {
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildWebInfo(m_nSTIndex, m_nChildIndex, m_cWebInfo);
            }
            if (RECentral.PIP_TYPE.DTV_CAPTURE == m_ePIPType)
            {
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildDtvInfo(m_nSTIndex, m_nChildIndex, m_cDtvInfo);
            }
            // The main record is written last.
            CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildInfo(m_nSTIndex, m_nChildIndex, Info);
        }

        /// <summary>
        /// Delete SceneTemplateChild Information.
        /// </summary>
        public void DeleteSceneTemplateChildInfo()
        {
            // Removes the stored record for the current scene and child index.
            CRegistryManager.Singleton.RegSceneTemplate.DeleteSceneTemplateChildInfo(m_nSTIndex, m_nChildIndex);
        }
#endregion
    }
}
