/*
 * Stores and loads scene templates and their child sources in the current user's registry through
 * RegistryAdapter. The layout has three levels: values directly under m_path hold the active
 * template and the enable flag, each template is a subkey named by its index, and each child is a
 * subkey of its template named by the child index. Save and delete methods take integer indexes
 * and build paths with string.Format, while the child getters take key names as strings, the same
 * decimal text GetSceneTemplateList and GetSceneTemplateChildList return. A typical load lists the
 * templates, lists each template's children, then calls the per-child getters. Writes pass the
 * SCENETEMPLATEATTRIBUTE value itself, while reads pass its GetDescription() text as the value
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using InfoTracker;
using System.Windows;
using Controllayer;
using System.Globalization;

namespace RECentral.REGISTRY
{
    /// <summary>
    /// Every method rebuilds its key path from m_path and resolves it against m_category, and no
    /// other state is kept between calls. The only ordering rule is that a read finds a value only
    /// after something has written it under the same path.
    /// </summary>
    public class CRegistrySceneTempate
    {
        /// <summary>
        /// Root key of all scene data, relative to m_category. Template keys sit directly under it
        /// and child keys one level deeper, so the paths built below look like m_path\3 for
        /// template 3 and m_path\3\0 for its child 0.
        /// </summary>
        protected const string m_path = @"SOFTWARE\DorteRo\RECentral 3\Scene";
        /// <summary>
        /// Hive that every path is resolved against, here the current user's registry. It is
        /// protected and not readonly, so a derived class can point the same layout at another
        /// hive.
        /// </summary>
        protected RegistryKey m_category = Registry.CurrentUser;
        #region SceneTemplate Root
        /// <summary>
        /// Get SceneTemplate list
        /// </summary>
        /// <returns>SceneTemplate's information object</returns>
        public List<string> GetSceneTemplateList()
        {
            // Builds the list by copying the subkey names of m_path. The returned strings are the
            // decimal index text the index-based savers create, so they can be passed straight to
            // the child getters as _strSTName.
            List<string> list = new List<string>();
            string[] cfgKeys = null;

            cfgKeys = RegistryAdapter.ListSubKey(m_category, m_path);
            // A null subkey array yields an empty list rather than null. The numeric sort needs
            // every subkey name to parse as an Int32; names 0, 10, 2 come out as 0, 2, 10, where
            // plain string ordering would keep 0, 10, 2.
            if (cfgKeys != null)
            {
                foreach (string strName in cfgKeys)
                {
                    list.Add(strName);
                }
                //sort SceneTemplate by Index
                list.Sort((x, y) => Convert.ToInt32(x).CompareTo(Convert.ToInt32(y)));
            }
            return list;
        }

        /// <summary>
        /// Get SceneTemplate List count
        /// </summary>
        /// <returns>SceneTemplate list count</returns>
        public int GetSceneTemplateListCount()
        {
            // -1 is returned when ListSubKey gives null, which keeps that case apart from an empty
            // array, which gives 0.
            int nCount = -1;
            string[] cfgKeys = null;

            cfgKeys = RegistryAdapter.ListSubKey(m_category, m_path);
            if (cfgKeys != null)
            {
                // No names are parsed here, unlike GetSceneTemplateList, so this count includes
                // every subkey, numeric name or not.
                nCount = cfgKeys.Count();
            }
            return nCount;
        }

        /// <summary>
        /// Get Active SceneTemplate Root
        /// </summary>
        /// <returns>"SceneTemplate Root" is exist or not</returns>
        public bool CheckSceneTemplateRootIsExist()
        {
            // Existence is judged only by the active-template value under m_path reading back as a
            // non-null string. The key itself and its template subkeys play no part in the result.
            bool isExist = false;
            string strActiveST;
            //Get SceneTemplate key.
            strActiveST = RegistryAdapter.Read<string>(m_category, m_path, SCENETEMPLATEATTRIBUTE.ACTIVESCENETEMPLATE.GetDescription());
            if (strActiveST != null)
            {
                isExist = true;
            }
            return isExist;
        }
        /// <summary>
        /// Get Active SceneTemplate's information
        /// </summary>
        /// <returns>SceneTemplate's information object</returns>
        public CRegSceneTemplateRootInfo GetSceneTemplateRootInfo()
        {
            // Fills the root info from the two values kept directly under m_path. The active
            // template name is copied as read, with no check or default.
            CRegSceneTemplateRootInfo rootInfo = new CRegSceneTemplateRootInfo();
            //The active SceneTemplate key.
            string activeSceneTemplate = RegistryAdapter.Read<string>(m_category, m_path, SCENETEMPLATEATTRIBUTE.ACTIVESCENETEMPLATE.GetDescription());
            rootInfo.ActiveSceneTemplate = activeSceneTemplate;
            //Is SceneTemplate enabled
            int? isEnabledScene= RegistryAdapter.Read<int?>(m_category, m_path, SCENETEMPLATEATTRIBUTE.ENABLESCENETEMPLATE.GetDescription());
            // A null read of the enable flag defaults to enabled. Otherwise any nonzero stored
            // integer means true: 0 gives false, and 1 or 5 both give true.
            if (isEnabledScene == null)
            {
                rootInfo.EnableSceneTemplate = true;
            }
            else
            {
                rootInfo.EnableSceneTemplate = Convert.ToBoolean((int)isEnabledScene);
            }
            
            return rootInfo;
        }
        /// <summary>
        /// Save SceneTemplate root information
        /// </summary>
        /// <param name="_info">SceneTemplate's information object</param>
        public void SaveSceneTemplateRootInfo(CRegSceneTemplateRootInfo _info)
        {
            //Active SceneTemplate
            RegistryAdapter.Write(m_category, m_path, SCENETEMPLATEATTRIBUTE.ACTIVESCENETEMPLATE, _info.ActiveSceneTemplate);
            // The enable flag is handed to Write as a bool here, while the attribute overload
            // below converts it with Convert.ToInt32 first and GetSceneTemplateRootInfo reads it
            // back as int?. How a bool is stored is left to RegistryAdapter.Write.
            RegistryAdapter.Write(m_category, m_path, SCENETEMPLATEATTRIBUTE.ENABLESCENETEMPLATE, _info.EnableSceneTemplate);
        }
        /// <summary>
        /// Save SceneTemplate root information
        /// </summary>
        /// <param name="_eAttribute">SceneTemplate's information attribute enum </param>
        /// <param name="_objValue">Value</param>
        public void SaveSceneTemplateRootInfo(SCENETEMPLATEATTRIBUTE _eAttribute, object _objValue)
        {
            // Writes one root value, converting it to the type that value is kept as: the active
            // template as a string, the enable flag as an int (true becomes 1). Any other
            // attribute reaches the default branch and nothing is written, with no error raised.
            switch (_eAttribute)
            {
                case SCENETEMPLATEATTRIBUTE.ACTIVESCENETEMPLATE:
                    RegistryAdapter.Write(m_category, m_path, _eAttribute, Convert.ToString(_objValue));
                    break;
                case SCENETEMPLATEATTRIBUTE.ENABLESCENETEMPLATE:
                    RegistryAdapter.Write(m_category, m_path, _eAttribute, Convert.ToInt32(_objValue));
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region SceneTemplate Information
        /// <summary>
        /// Get SceneTemplate by index.
        /// </summary>
        /// <param name="_nSTIndex">SceneTemplate index</param>
        /// <returns>SceneTemplate's information object</returns>
        public CRegSceneTemplateInfo GetSceneTemplateInfo(int _nSTIndex)
        {
            // Reads from the template key m_path\index, so index 3 reads m_path\3. Only name,
            // index, active child and last resolution are filled in; other fields keep whatever a
            // new CRegSceneTemplateInfo holds.
            CRegSceneTemplateInfo stInfo = new CRegSceneTemplateInfo();
            //The specified SceneTemplate key.
            string strST = string.Format(@"{0}\{1}", m_path, _nSTIndex.ToString());
            stInfo.STName = RegistryAdapter.Read<string>(m_category, strST, SCENETEMPLATEATTRIBUTE.SCENETEMPLATENAME.GetDescription());
            // STIndex is a value stored inside the key and is separate from the key name built
            // from _nSTIndex. SaveSceneTemplateInfo writes the two from different inputs, so they
            // match only if the caller keeps them equal.
            stInfo.STIndex = RegistryAdapter.Read<int>(m_category, strST, SCENETEMPLATEATTRIBUTE.SCENETEMPLATEINDEX.GetDescription());
            stInfo.STActiveChild = RegistryAdapter.Read<int>(m_category, strST, SCENETEMPLATEATTRIBUTE.SCENETEMPLATEACTIVECHILD.GetDescription());
            stInfo.STLastResolution = RegistryAdapter.Read<string>(m_category, strST, SCENETEMPLATEATTRIBUTE.SCENETEMPLASTRESOLUTION.GetDescription());
            return stInfo;
        }
        /// <summary>
        /// Get SceneTemplate by index.
        /// </summary>
        /// <param name="_nSTIndex">SceneTemplate index</param>
        /// <returns>SceneTemplate's attribute value</returns>
        public object GetSceneTemplateInfo(int _nSTIndex, SCENETEMPLATEATTRIBUTE _eAttribute)
        {
            //The specified SceneTemplate key.
            string strST = string.Format(@"{0}\{1}", m_path, _nSTIndex.ToString());
            // Reads any attribute as a string whatever its kind and returns it boxed as object, so
            // a caller that wants a number must convert the result itself.
            return RegistryAdapter.Read<string>(m_category, strST, _eAttribute.GetDescription());
        }        
        /// <summary>
        /// Save SceneTemplate by index.
        /// </summary>
        /// <param name="_nSTIndex">SceneTemplate index</param>
        /// <param name="_stInfo">SceneTemplate's information object</param>
        public void SaveSceneTemplateInfo(int _nSTIndex, CRegSceneTemplateInfo _stInfo)
        {
            // A negative template index returns before any key is touched.
            if (_nSTIndex < 0)
            {
                return;
            }
            // Each of the seven values is a separate Write call and nothing groups them, so a
            // throw from one call leaves the values before it already written.
            string strST = string.Format(@"{0}\{1}", m_path, _nSTIndex);
            
            RegistryAdapter.Write(m_category, strST, SCENETEMPLATEATTRIBUTE.SCENETEMPLATENAME, _stInfo.STName);
            RegistryAdapter.Write(m_category, strST, SCENETEMPLATEATTRIBUTE.SCENETEMPLATEINDEX, _stInfo.STIndex);
            RegistryAdapter.Write(m_category, strST, SCENETEMPLATEATTRIBUTE.SCENETEMPLATEACTIVECHILD, _stInfo.STActiveChild);
            RegistryAdapter.Write(m_category, strST, SCENETEMPLATEATTRIBUTE.SCENETEMPLASTRESOLUTION, _stInfo.STLastResolution);
            RegistryAdapter.Write(m_category, strST, SCENETEMPLATEATTRIBUTE.SCENETEMPLETEHOTKEY, _stInfo.strHotkey);
            RegistryAdapter.Write(m_category, strST, SCENETEMPLATEATTRIBUTE.SCENETEMPLETEHOTKEYMODIFIER, _stInfo.strHotkeyModifier);
            RegistryAdapter.Write(m_category, strST, SCENETEMPLATEATTRIBUTE.SCENETEMPLETEHOTKEYVALUE, _stInfo.strHotkeyValue);
        }
        /// <summary>
        /// Save SceneTemplate by index.
        /// </summary>
        /// <param name="_nSTIndex">SceneTemplate index</param>
        /// <param name="_eAttribute">SceneTemplate's information attribute enum</param>
        /// <param name="_objValue">value</param>
        public void SaveSceneTemplateInfo(int _nSTIndex, SCENETEMPLATEATTRIBUTE _eAttribute, object _objValue)
        {
            // Single-value save for a template key; a negative index returns early, as in the
            // object overload.
            if (_nSTIndex < 0)
            {
                return;
            }
            string strST = string.Format(@"{0}\{1}", m_path, _nSTIndex);            
            // Hotkey, hotkey value, hotkey modifier, name and last resolution are written through
            // Convert.ToString, and index and active child through Convert.ToInt32, so "2" or 2.0
            // both store 2. Any other attribute, including the child-level ones, is skipped
            // without writing.
            switch (_eAttribute)
            {
                case SCENETEMPLATEATTRIBUTE.SCENETEMPLETEHOTKEY:
                case SCENETEMPLATEATTRIBUTE.SCENETEMPLETEHOTKEYVALUE:
                case SCENETEMPLATEATTRIBUTE.SCENETEMPLETEHOTKEYMODIFIER:
                case SCENETEMPLATEATTRIBUTE.SCENETEMPLATENAME:
                case SCENETEMPLATEATTRIBUTE.SCENETEMPLASTRESOLUTION:
                    RegistryAdapter.Write(m_category, strST, _eAttribute, Convert.ToString(_objValue));
                    break;
                case SCENETEMPLATEATTRIBUTE.SCENETEMPLATEINDEX:
                case SCENETEMPLATEATTRIBUTE.SCENETEMPLATEACTIVECHILD:
                    RegistryAdapter.Write(m_category, strST, _eAttribute, Convert.ToInt32(_objValue));
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Delete SceneTemplate by index.
        /// And SceneTemplate's ChildInformation also be deleted.
        /// </summary>
        /// <param name="_nSTIndex">SceneTemplate index</param>
        public void DeleteSceneTemplateInfo(int _nSTIndex)
        {
            // Negative indexes are ignored. The whole key at m_path\index is passed to DeleteTree.
            // RemoveSceneTemplate does the same by name but catches and logs exceptions, while any
            // exception here reaches the caller.
            if (_nSTIndex < 0)
            {
                return;
            }
            string strST = string.Format(@"{0}\{1}", m_path, _nSTIndex);
            RegistryAdapter.DeleteTree(m_category, strST);
        }
        #endregion



        #region SceneTemplate Child Information
        /// <summary>
        /// Save SceneTemplate child information.
        /// </summary>
        /// <param name="_nSTIndex">SceneTemplate index</param>
        /// <param name="_nChildIndex">Child's index</param>
        /// <param name="_childInfo">SceneTemplate child's information object</param>
        public void SaveSceneTemplateChildInfo(int _nSTIndex, int _nChildIndex, CRegSceneTemplateChildInfo _childInfo)
        {
            // Only the template index is checked, so callers must pass a valid child index
            // themselves.
            if (_nSTIndex < 0)
            {
                return;
            }

            // Child keys sit one level under the template key: template 3, child 0 gives
            // m_path\3\0.
            string strSTChild = string.Format(@"{0}\{1}\{2}", m_path, _nSTIndex, _nChildIndex);

            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.WIDTH, _childInfo.RatioWidth);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.HEIGHT, _childInfo.RatioHeight);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.TOP, _childInfo.Top);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.LEFT, _childInfo.Left);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.INDEX, _childInfo.Index);
            // PIPType is stored as its integer value, matching the cast back to PIP_TYPE in
            // GetSceneTemplateChildInfo.
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.PIPTYPE, Convert.ToInt32(_childInfo.PIPType));
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.DISPLAYNAME, _childInfo.DisplayName);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.KEEPPOSITION, _childInfo.KeepPosition);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.KEEPRATIO, _childInfo.KeepRatio);
            // Opacity is stored inverted, as 100 minus the value: an opacity of 80 is written as
            // 20, and GetSceneTemplateChildInfo subtracts again so 20 reads back as 80. The
            // attribute overload applies the same inversion, so every write of this value must go
            // through one of the two methods.
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.OPACITY, (100-_childInfo.Opacity));
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.IS_SOURCE_HIDDEN, _childInfo.bIsSourceHidden);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.CUSTOMNAME, _childInfo.CustomName);
            // The playback position is handed to Write as a TimeSpan, while
            // GetSceneTemplateChildInfo reads it as a string and parses it with TimeSpan.Parse.
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.PLAYBACK_CURRENT_TIME, _childInfo.tsCurrentPlaybackTime);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.REAL_DEV_NAME, _childInfo.RealDeviceName);
            // Mirror and clip values go into the same child key. That method repeats the template
            // index check, which always passes here because of the guard above.
            SaveSceneTemplateChildVideoMirrorClipInfo(_nSTIndex, _nChildIndex, _childInfo.MirrorClipInfo);
        }
        /// <summary>
        /// Save SceneTemplate child video mirror/clip information object.
        /// </summary>
        /// <param name="_nSTIndex">SceneTemplate index</param>
        /// <param name="_nChildIndex">Child's index</param>
        /// <param name="MirrorClipInfo">Video mirror/clip information object</param>
        public void SaveSceneTemplateChildVideoMirrorClipInfo(int _nSTIndex, int _nChildIndex, CPIPMirrorClipInfo MirrorClipInfo)
        {
            if (_nSTIndex < 0)
            {
                return;
            }
            // Uses the same child key that GetSceneTemplateChildVideoMirrorClipInfo reads. The
            // mirror status is stored as its integer value, and the four clip edges as given.
            string strSTChild = string.Format(@"{0}\{1}\{2}", m_path, _nSTIndex, _nChildIndex);

            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.VIDEO_MIRROR_STATUS, Convert.ToInt32(MirrorClipInfo.eStatus));
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.CLIP_RIGHT, MirrorClipInfo.nClipRight);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.CLIP_TOP, MirrorClipInfo.nClipTop);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.CLIP_LEFT, MirrorClipInfo.nClipLeft);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.CLIP_BOTTOM, MirrorClipInfo.nClipBottom);
        }
        /// <summary>
        /// Save SceneTemplate child playback setting object.
        /// </summary>
        /// <param name="_nSTIndex">SceneTemplate index</param>
        /// <param name="_nChildIndex">Child's index</param>
        /// <param name="_cPlaybackSetting">Playback setting object</param>
        public void SaveSceneTemplateChildPlaybackSetting(int _nSTIndex, int _nChildIndex, CPIPPlaybackSetting _cPlaybackSetting)
        {
            // This method does not return early on a negative template index, so callers must
            // supply a non-negative one.
            string strSTChild = string.Format(@"{0}\{1}\{2}", m_path, _nSTIndex, _nChildIndex);

            // Start and end times are written as TimeSpan.ToString text, so 1 minute 30 seconds
            // becomes "00:01:30", which TimeSpan.Parse in GetSceneTemplateChildPlaybackSetting
            // turns back into the same value.
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.PLAYBACK_STARTTIME, _cPlaybackSetting.tsStartTime.ToString());
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.PLAYBACK_ENDTIME, _cPlaybackSetting.tsEndTime.ToString());
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.PLAYBACK_MODE_ENDSTREAM, _cPlaybackSetting.nPlaybackModeEndStream);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.PLAYBACK_MODE_AUTO, _cPlaybackSetting.bAutoPlay);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.PLAYBACK_FROM_START_POINT, _cPlaybackSetting.bPlayfromStartPoint);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.PLAYBACK_STREAMING, _cPlaybackSetting.bPlayWhenStreaming);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.PLAYBACK_VOL, _cPlaybackSetting.nPlaybackVol);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.PLAYBACK_MUTE, _cPlaybackSetting.bIsMute);
        }
        /// <summary>
        /// Advanced Setting: Save Text Marquee Info
        /// </summary>
        /// <param name="_nSTIndex">SceneTemplate index</param>
        /// <param name="_nChildIndex">Child's index</param>
        /// <param name="_cTextInfo">Text Marquee Info</param>
        public void SaveSceneTemplateChildTextMarqueeInfo(int _nSTIndex, int _nChildIndex, CPIPTextMarqueeInfo _cTextInfo)
        {
            // Writes every text setting into the child key exactly as held on the object. The
            // reader turns each numeric setting back from a string read with Convert.ToUInt32, so
            // the stored form must read back as decimal text.
            string strSTChild = string.Format(@"{0}\{1}\{2}", m_path, _nSTIndex, _nChildIndex);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.TEXT_FONT_ITALIC, _cTextInfo.bFontItalic);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.TEXT_FONT_STRIKEOUT, _cTextInfo.bFontStrikeOut);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.TEXT_UNDERLINE, _cTextInfo.bFontUnderline);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.TEXT_CONTENT, _cTextInfo.bstrMarquee);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.TEXT_APPEARTIME, _cTextInfo.dwAnimationAppearTime);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.TEXT_EXISTTIME, _cTextInfo.dwAnimationExistTime);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.TEXT_INTERVALTIME, _cTextInfo.dwAnimationIntervalTime);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.TEXT_ANIMATION_TYPE, _cTextInfo.dwAnimationType);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.TEXT_BKCOLOR, _cTextInfo.dwBKColor);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.TEXT_DIRECTION, _cTextInfo.dwDirection);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.TEXT_EDGECOLOR, _cTextInfo.dwEdgeColor);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.TEXT_EDGE_WEIGHT, _cTextInfo.dwEdgeWeight);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.TEXT_FONTCOLOR, _cTextInfo.dwFontColor);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.TEXT_FONT_TRANSPARENCY, _cTextInfo.dwFontTransparency);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.TEXT_FONT_WEIGHT, _cTextInfo.dwFontWeight);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.TEXT_HORIZONTAL_ALIGN, _cTextInfo.dwHorizontalAlign);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.TEXT_MARQUEE_LINE, _cTextInfo.dwMarqueeLine);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.TEXT_SPEED, _cTextInfo.dwSpeedByPixels);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.TEXT_STARTTIME, _cTextInfo.dwStartTime);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.TEXT_BK_TRANSPARENCY, _cTextInfo.dwTransparency);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.TEXT_VERTICAL_ALIGN, _cTextInfo.dwVerticalAlign);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.TEXT_INTERVAL_SYMBOL, _cTextInfo.strAnimationIntervalSymbol);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.TEXT_FONTTYPE, _cTextInfo.strFontType);
        }
        /// <summary>
        /// Advanced Setting: Save Web Info
        /// </summary>
        /// <param name="_nSTIndex">SceneTemplate index</param>
        /// <param name="_nChildIndex">Child's index</param>
        /// <param name="_cWebInfo">Web Info</param>
        public void SaveSceneTemplateChildWebInfo(int _nSTIndex, int _nChildIndex, CPIPWebInfo _cWebInfo)
        {
            // Writes URL, CSS, the custom-CSS flag and the four size values. The auto-resize flag
            // and resize level are not written here; they reach the key only through the attribute
            // overload of SaveSceneTemplateChildInfo.
            string strSTChild = string.Format(@"{0}\{1}\{2}", m_path, _nSTIndex, _nChildIndex);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.WEB_WEBURL, _cWebInfo.WebUrl);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.WEB_CSS, _cWebInfo.CSS);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.WEB_WEBCUSTOM, _cWebInfo.bIsCustomCSS);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.WEB_INNERHEIGHT, _cWebInfo.dWebInnerHeight);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.WEB_INNERWIDTH, _cWebInfo.dWebInnerWidth);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.WEB_APResolutionHeight, _cWebInfo.dAPResolutionHeight);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.WEB_APResolutionWidth, _cWebInfo.dAPResolutionWidth);
        }
        /// <summary>
        /// Advanced Setting: Save Desktop/AP Info
        /// </summary>
        /// <param name="_nSTIndex">SceneTemplate index</param>
        /// <param name="_nChildIndex">Child's index</param>
        /// <param name="_cDtvInfo">Desktop/Window App Sharing object</param>
        public void SaveSceneTemplateChildDtvInfo(int _nSTIndex, int _nChildIndex, CPIPDtvInfo _cDtvInfo)
        {
            // The X and Y of the two ratio points are written as four separate values, which
            // GetSceneTemplateChildDtvInfo reads back as invariant-culture doubles. The window
            // title, file path and process name come from ApplicationInfo.
            string strSTChild = string.Format(@"{0}\{1}\{2}", m_path, _nSTIndex, _nChildIndex);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.DTV_FPS, _cDtvInfo.nFPS);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.DTV_MonitorName, _cDtvInfo.strMonitorName);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.DTV_PixelFormat, _cDtvInfo.nPixelFormat);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.DTV_FriendlyName, _cDtvInfo.strMonitorFriendlyName);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.DTV_STARTPOINT_X_RATIO, _cDtvInfo.StartPointRatio.X);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.DTV_STARTPOINT_Y_RATIO, _cDtvInfo.StartPointRatio.Y);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.DTV_WIDTH_RATIO, _cDtvInfo.WidthHeightRatio.X);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.DTV_HEIGHT_RATIO, _cDtvInfo.WidthHeightRatio.Y);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.DTV_APPLICATION_NAME, _cDtvInfo.ApplicationInfo.strWindowsTitleName);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.DTV_APPLICATION_PATH, _cDtvInfo.ApplicationInfo.strFileName);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.DTV_MODE, _cDtvInfo.nDtvMode);
            RegistryAdapter.Write(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.DTV_PROCESS_NAME, _cDtvInfo.ApplicationInfo.strWIndowsProcessName);
        }
        /// <summary>
        /// Save SceneTemplate child's information attribute by index.
        /// </summary>
        /// <param name="_nSTIndex">SceneTemplate index</param>
        /// <param name="_nChildIndex">Child's index</param>
        /// <param name="_eAttribute">SceneTemplate child's information attribute id</param>
        /// <param name="_objValue">Value</param>
        public void SaveSceneTemplateChildInfo(int _nSTIndex, int _nChildIndex, SCENETEMPLATEATTRIBUTE _eAttribute, object _objValue)
        {
            // Single-value save for a child key: each attribute is converted to the type its
            // reader expects before Write. All conversions use the invariant culture, so a string
            // value "0.25" becomes 0.25 even on a system whose decimal separator is a comma.
            int Value;
            if (_nSTIndex < 0)
            {
                return;
            }

            string strSTChild = string.Format(@"{0}\{1}\{2}", m_path, _nSTIndex, _nChildIndex);
            switch (_eAttribute)
            {
                case SCENETEMPLATEATTRIBUTE.WIDTH:
                case SCENETEMPLATEATTRIBUTE.HEIGHT:
                case SCENETEMPLATEATTRIBUTE.TOP:
                case SCENETEMPLATEATTRIBUTE.LEFT:
                case SCENETEMPLATEATTRIBUTE.WEB_RESIZELEVEL:
                        // Position, size and web resize level are written as doubles.
                        RegistryAdapter.Write(m_category, strSTChild, _eAttribute, Convert.ToDouble(_objValue, CultureInfo.InvariantCulture));
                    break;
                case SCENETEMPLATEATTRIBUTE.INDEX:
                case SCENETEMPLATEATTRIBUTE.PIPTYPE:
                case SCENETEMPLATEATTRIBUTE.KEEPPOSITION:
                case SCENETEMPLATEATTRIBUTE.KEEPRATIO:
                case SCENETEMPLATEATTRIBUTE.PLAYBACK_MODE_ENDSTREAM:
                case SCENETEMPLATEATTRIBUTE.PLAYBACK_VOL:
                    // Convert.ToInt32 turns a bool into 1 or 0, so KEEPPOSITION and KEEPRATIO can
                    // be passed as bools and still read back through Convert.ToBoolean of an int.
                    RegistryAdapter.Write(m_category, strSTChild, _eAttribute, Convert.ToInt32(_objValue, CultureInfo.InvariantCulture));
                    break;
                case SCENETEMPLATEATTRIBUTE.OPACITY:
                    // Same inversion as in the object save: a value of 30 is written as 70, and
                    // the reader turns it back into 30.
                    Value = Convert.ToInt32(_objValue, CultureInfo.InvariantCulture);
                    RegistryAdapter.Write(m_category, strSTChild, _eAttribute, (100 - Value));
                    break;
                case SCENETEMPLATEATTRIBUTE.DISPLAYNAME:
                case SCENETEMPLATEATTRIBUTE.PLAYBACK_STARTTIME:
                case SCENETEMPLATEATTRIBUTE.PLAYBACK_ENDTIME:
                case SCENETEMPLATEATTRIBUTE.PLAYBACK_CURRENT_TIME:
                case SCENETEMPLATEATTRIBUTE.CUSTOMNAME:
                case SCENETEMPLATEATTRIBUTE.REAL_DEV_NAME:
                    // Times and names are written as text. A TimeSpan value passes through
                    // Convert.ToString, giving text such as "00:01:30" that TimeSpan.Parse accepts
                    // on read.
                    RegistryAdapter.Write(m_category, strSTChild, _eAttribute, Convert.ToString(_objValue, CultureInfo.InvariantCulture));
                    break;
                case SCENETEMPLATEATTRIBUTE.PLAYBACK_MODE_AUTO:
                case SCENETEMPLATEATTRIBUTE.PLAYBACK_FROM_START_POINT:
                case SCENETEMPLATEATTRIBUTE.PLAYBACK_STREAMING:
                case SCENETEMPLATEATTRIBUTE.WEB_AUTORESIZE:
                case SCENETEMPLATEATTRIBUTE.DTAONOFF:
                case SCENETEMPLATEATTRIBUTE.IS_SOURCE_HIDDEN:
                    // Convert.ToBoolean accepts a bool, any number (nonzero is true) or the
                    // strings "True" and "False". The playback flags are read back as bool;
                    // auto-resize, the on/off flag and the hidden flag are read back as int.
                    RegistryAdapter.Write(m_category, strSTChild, _eAttribute, Convert.ToBoolean(_objValue, CultureInfo.InvariantCulture));
                    break;
                // Web inner height and width are matched, but nothing is written for them, so they
                // change only through SaveSceneTemplateChildWebInfo. Any attribute not listed also
                // writes nothing.
                case SCENETEMPLATEATTRIBUTE.WEB_INNERHEIGHT:
                case SCENETEMPLATEATTRIBUTE.WEB_INNERWIDTH:
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Get SceneTemplate child by index.
        /// </summary>
        /// <param name="_strSTName">SceneTemplate Name</param>
        /// <param name="_strChildName">SceneTemplate child Name</param>
        /// <returns>SceneTemplate child's information object</returns>
        public CRegSceneTemplateChildInfo GetSceneTemplateChildInfo(string _strSTName, string _strChildName)
        {
            // Returns null, not an empty object, when the template name is null or empty; the
            // child name is not checked. Both names are key names, the decimal text of the indexes
            // the savers used.
            CRegSceneTemplateChildInfo childInfo = null;
            if (!string.IsNullOrEmpty(_strSTName))
            {
                childInfo = new CRegSceneTemplateChildInfo();
                string strSTChild = string.Format(@"{0}\{1}\{2}", m_path, _strSTName, _strChildName);

                // Position and size are read as strings and parsed with the invariant culture. A
                // null string converts to 0 rather than throwing, while text that is not a number
                // throws out of this method.
                childInfo.RatioWidth = Convert.ToDouble(RegistryAdapter.Read<string>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.WIDTH.GetDescription()), CultureInfo.InvariantCulture);
                childInfo.RatioHeight = Convert.ToDouble(RegistryAdapter.Read<string>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.HEIGHT.GetDescription()), CultureInfo.InvariantCulture);
                childInfo.Top = Convert.ToDouble(RegistryAdapter.Read<string>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.TOP.GetDescription()), CultureInfo.InvariantCulture);
                childInfo.Left = Convert.ToDouble(RegistryAdapter.Read<string>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.LEFT.GetDescription()), CultureInfo.InvariantCulture);
                childInfo.Index = RegistryAdapter.Read<int>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.INDEX.GetDescription());
                childInfo.DisplayName = RegistryAdapter.Read<string>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.DISPLAYNAME.GetDescription());
                // The stored integer is cast straight back to PIP_TYPE, the reverse of the
                // Convert.ToInt32 in the object save.
                childInfo.PIPType = (PIP_TYPE)RegistryAdapter.Read<int>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.PIPTYPE.GetDescription());
                childInfo.KeepPosition = Convert.ToBoolean(RegistryAdapter.Read<int>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.KEEPPOSITION.GetDescription()));
                childInfo.KeepRatio = Convert.ToBoolean(RegistryAdapter.Read<int>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.KEEPRATIO.GetDescription()));
                // Undoes the inversion done on save: a stored 20 gives an opacity of 80.
                int Value = RegistryAdapter.Read<int>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.OPACITY.GetDescription());
                childInfo.Opacity = (100 - Value);
                //Set Video Mirror/Clip Info.
                childInfo.MirrorClipInfo = GetSceneTemplateChildVideoMirrorClipInfo(_strSTName, _strChildName);
                //Set Web Info.
                childInfo.bIsAutoResize = Convert.ToBoolean(RegistryAdapter.Read<int>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.WEB_AUTORESIZE.GetDescription()));
                // Resize level and the flags after it are filled here rather than in
                // GetSceneTemplateChildWebInfo. Outside SaveSceneTemplateChildInfo's object
                // overload, which writes the hidden flag, they are written only by its attribute
                // overload.
                childInfo.dResizeLevel = Convert.ToDouble(RegistryAdapter.Read<string>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.WEB_RESIZELEVEL.GetDescription()), CultureInfo.InvariantCulture);
                //DTV
                childInfo.bIsDTAOpen = Convert.ToBoolean(RegistryAdapter.Read<int>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.DTAONOFF.GetDescription()));
                //set others
                childInfo.bIsSourceHidden = Convert.ToBoolean(RegistryAdapter.Read<int>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.IS_SOURCE_HIDDEN.GetDescription()));
				// A null, empty or malformed position text is caught and becomes a TimeSpan of -1
				// ticks. That negative value is distinguishable from a saved position of zero.
				string strCurrentTime = RegistryAdapter.Read<string>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.PLAYBACK_CURRENT_TIME.GetDescription());
                try
                {
                    childInfo.tsCurrentPlaybackTime = TimeSpan.Parse(strCurrentTime);
                }
                catch (Exception)
                {
                    childInfo.tsCurrentPlaybackTime = new TimeSpan(-1);
                }
                childInfo.CustomName = RegistryAdapter.Read<string>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.CUSTOMNAME.GetDescription());
                childInfo.RealDeviceName = RegistryAdapter.Read<string>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.REAL_DEV_NAME.GetDescription());
            }
            return childInfo;
        }
        /// <summary>
        /// Get SceneTemplate child video mirror/clip information object.
        /// </summary>
        /// <param name="_strSTName">SceneTemplate Name</param>
        /// <param name="_strChildName">SceneTemplate child Name</param>
        /// <returns>SceneTemplate child video mirror/clip information object.</returns>
        public CPIPMirrorClipInfo GetSceneTemplateChildVideoMirrorClipInfo(string _strSTName, string _strChildName)
        {
            // The status is read as the type of eStatus, whose integer value
            // SaveSceneTemplateChildVideoMirrorClipInfo writes. There is no try/catch here, so any
            // exception from these reads reaches the caller, including GetSceneTemplateChildInfo.
            string strSTChild = string.Format(@"{0}\{1}\{2}", m_path, _strSTName, _strChildName);
            return new CPIPMirrorClipInfo()
            {
                eStatus = RegistryAdapter.Read<AVER_VIDEO_MIRROR_STATUS>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.VIDEO_MIRROR_STATUS.GetDescription())
                , nClipTop = RegistryAdapter.Read<int>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.CLIP_TOP.GetDescription())
                , nClipLeft = RegistryAdapter.Read<int>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.CLIP_LEFT.GetDescription())
                , nClipBottom = RegistryAdapter.Read<int>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.CLIP_BOTTOM.GetDescription())
                , nClipRight = RegistryAdapter.Read<int>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.CLIP_RIGHT.GetDescription())
            };
        }
        /// <summary>
        /// Get SceneTemplate child playback setting object.
        /// </summary>
        /// <param name="_strSTName">SceneTemplate Name</param>
        /// <param name="_strChildName">SceneTemplate child Name</param>
        /// <returns>SceneTemplate child plaback setting object.</returns>
        public CPIPPlaybackSetting GetSceneTemplateChildPlaybackSetting(string _strSTName, string _strChildName)
        {
            // Builds a fresh setting object and fills it from the child key. Unlike
            // GetSceneTemplateChildInfo, there is no empty-name check.
            string strSTChild = string.Format(@"{0}\{1}\{2}", m_path, _strSTName, _strChildName); ;
            CPIPPlaybackSetting vTemp=new CPIPPlaybackSetting();
            string strStartTime = RegistryAdapter.Read<string>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.PLAYBACK_STARTTIME.GetDescription());
            // A start or end time that fails to parse, including a null read, is swallowed and
            // leaves the field as the new CPIPPlaybackSetting set it. The current-time field in
            // GetSceneTemplateChildInfo instead falls back to -1 ticks.
            try
            {
                vTemp.tsStartTime = TimeSpan.Parse(strStartTime);
            }
            catch (Exception)            
            {
            }
            string strEndTime = RegistryAdapter.Read<string>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.PLAYBACK_ENDTIME.GetDescription());
            try
            {
                vTemp.tsEndTime = TimeSpan.Parse(strEndTime);
            }
            catch (Exception)            
            {
            }
            // The mode, flags and volume are read directly with no fallback, so any exception from
            // these reads goes to the caller.
            vTemp.nPlaybackModeEndStream = RegistryAdapter.Read<int>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.PLAYBACK_MODE_ENDSTREAM.GetDescription());
            vTemp.bAutoPlay = RegistryAdapter.Read<bool>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.PLAYBACK_MODE_AUTO.GetDescription());
            vTemp.bPlayfromStartPoint = RegistryAdapter.Read<bool>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.PLAYBACK_FROM_START_POINT.GetDescription());
            vTemp.bPlayWhenStreaming = RegistryAdapter.Read<bool>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.PLAYBACK_STREAMING.GetDescription());
            vTemp.nPlaybackVol = RegistryAdapter.Read<int>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.PLAYBACK_VOL.GetDescription());
            vTemp.bIsMute = RegistryAdapter.Read<bool>(m_category, strSTChild, SCENETEMPLATEATTRIBUTE.PLAYBACK_MUTE.GetDescription());
            return vTemp; 
        }
        /// <summary>
        /// Advanced Setting: Get Text marquee info.
        /// </summary>
        /// <param name="_strSTName">SceneTemplate Name</param>
        /// <param name="_strChildName">SceneTemplate child Name</param>
        /// <returns>Text marquee inforamtion object</returns>
        public CPIPTextMarqueeInfo GetSceneTemplateChildTextMarqueeInfo(string _strSTName, string _strChildName)
        {

            // Each numeric setting is read as a string and converted with Convert.ToUInt32, which
            // turns a null string into 0, throws on non-numeric text and throws on negative text
            // such as "-1". There is no catch, so one bad value makes the whole read fail.
            string strIChildInfo = string.Format(@"{0}\{1}\{2}", m_path, _strSTName, _strChildName);
            return new CPIPTextMarqueeInfo()
                {
                    bFontItalic = RegistryAdapter.Read<bool>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.TEXT_FONT_ITALIC.GetDescription())
                    , bFontStrikeOut = RegistryAdapter.Read<bool>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.TEXT_FONT_STRIKEOUT.GetDescription())
                    , bFontUnderline = RegistryAdapter.Read<bool>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.TEXT_UNDERLINE.GetDescription())
                    , bstrMarquee = RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.TEXT_CONTENT.GetDescription())
                    , dwAnimationAppearTime = Convert.ToUInt32(RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.TEXT_APPEARTIME.GetDescription()))
                    , dwAnimationExistTime = Convert.ToUInt32(RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.TEXT_EXISTTIME.GetDescription()))
                    , dwAnimationIntervalTime = Convert.ToUInt32(RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.TEXT_INTERVALTIME.GetDescription()))
                    , dwAnimationType = Convert.ToUInt32(RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.TEXT_ANIMATION_TYPE.GetDescription()))
                    , dwBKColor = Convert.ToUInt32(RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.TEXT_BKCOLOR.GetDescription()))
                    , dwDirection = Convert.ToUInt32(RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.TEXT_DIRECTION.GetDescription()))
                    , dwEdgeColor = Convert.ToUInt32(RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.TEXT_EDGECOLOR.GetDescription()))
                    , dwEdgeWeight = Convert.ToUInt32(RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.TEXT_EDGE_WEIGHT.GetDescription()))
                    , dwFontColor = Convert.ToUInt32(RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.TEXT_FONTCOLOR.GetDescription()))
                    , dwFontTransparency = Convert.ToUInt32(RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.TEXT_FONT_TRANSPARENCY.GetDescription()))
                    , dwFontWeight = Convert.ToUInt32(RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.TEXT_FONT_WEIGHT.GetDescription()))
                    , dwHorizontalAlign = Convert.ToUInt32(RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.TEXT_HORIZONTAL_ALIGN.GetDescription()))
                    , dwMarqueeLine = Convert.ToUInt32(RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.TEXT_MARQUEE_LINE.GetDescription()))
                    , dwSpeedByPixels = Convert.ToUInt32(RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.TEXT_SPEED.GetDescription()))
                    , dwStartTime = Convert.ToUInt32(RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.TEXT_STARTTIME.GetDescription()))
                    , dwTransparency = Convert.ToUInt32(RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.TEXT_BK_TRANSPARENCY.GetDescription()))
                    , dwVerticalAlign = Convert.ToUInt32(RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.TEXT_VERTICAL_ALIGN.GetDescription()))
                    , strAnimationIntervalSymbol = RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.TEXT_INTERVAL_SYMBOL.GetDescription())
                    , strFontType = RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.TEXT_FONTTYPE.GetDescription())
                    
                };
        }
        /// <summary>
        /// Advanced Setting: Get Web Info.
        /// </summary>
        /// <param name="_strSTName">SceneTemplate Name</param>
        /// <param name="_strChildName">SceneTemplate child Name</param>
        /// <returns>Web information object</returns>
        public CPIPWebInfo GetSceneTemplateChildWebInfo(string _strSTName, string _strChildName)
        {
            // URL, the custom-CSS flag and CSS are read with no fallback.
            string strIChildInfo = string.Format(@"{0}\{1}\{2}", m_path, _strSTName, _strChildName);
            CPIPWebInfo vTemp=new CPIPWebInfo();
            vTemp.WebUrl = RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.WEB_WEBURL.GetDescription());
            vTemp.bIsCustomCSS = RegistryAdapter.Read<bool>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.WEB_WEBCUSTOM.GetDescription());
            vTemp.CSS = RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.WEB_CSS.GetDescription());
            // Each size is parsed on its own with UInt32.Parse. A null, empty, negative or
            // non-numeric value falls back to its own default: inner size 640 by 360, resolution
            // 1920 by 1080. One bad value therefore leaves the other three as stored.
            try
            {
                vTemp.dWebInnerHeight = UInt32.Parse(RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.WEB_INNERHEIGHT.GetDescription()));
            }
            catch
            {
                vTemp.dWebInnerHeight = 360;
            }
            try
            {
                vTemp.dWebInnerWidth = UInt32.Parse(RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.WEB_INNERWIDTH.GetDescription()));
            }
            catch
            {
                vTemp.dWebInnerWidth = 640;
            }

            try
            {
                vTemp.dAPResolutionWidth = UInt32.Parse(RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.WEB_APResolutionWidth.GetDescription()));
            }
            catch
            {
                vTemp.dAPResolutionWidth = 1920;
            }
            try
            {
                vTemp.dAPResolutionHeight = UInt32.Parse(RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.WEB_APResolutionHeight.GetDescription()));
            }
            catch
            {
                vTemp.dAPResolutionHeight = 1080;
            }
            return vTemp; 
        }
        /// <summary>
        /// Advanced Setting: Get Desktop/AP Info.
        /// </summary>
        /// <param name="_strSTName">SceneTemplate Name</param>
        /// <param name="_strChildName">SceneTemplate child Name</param>
        /// <returns>Desktop/AP information object</returns>
        public CPIPDtvInfo GetSceneTemplateChildDtvInfo(string _strSTName, string _strChildName)
        {
            // Every field is read in its own try block, so one failing value falls back to its
            // default without disturbing the rest.
            string strIChildInfo = string.Format(@"{0}\{1}\{2}", m_path, _strSTName, _strChildName);
            CPIPDtvInfo info = new CPIPDtvInfo();
            try
            {
                // FPS falls back to 60 both when the read gives null and when it throws.
                info.nFPS = RegistryAdapter.Read<int?>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.DTV_FPS.GetDescription()) ?? 60;
            }
            catch
            {
                info.nFPS = 60;
            }
            try
            {
                // Pixel format has no null handling; the 0 default applies only when the read
                // throws.
                info.nPixelFormat = RegistryAdapter.Read<int>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.DTV_PixelFormat.GetDescription());
            }
            catch
            {
                info.nPixelFormat = 0;
            }
            try
            {
                info.strMonitorName = RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.DTV_MonitorName.GetDescription());
            }
            catch
            {
                info.strMonitorName = "";
            }
            try
            {
                // If this read throws, the monitor name read just above is reused, so this block
                // must stay after the monitor-name block.
                info.strMonitorFriendlyName = RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.DTV_FriendlyName.GetDescription());
            }
            catch
            {
                info.strMonitorFriendlyName = info.strMonitorName;
            }
            try
            {
                // The window title, process name and file path each default to an empty string
                // when their read throws.
                info.ApplicationInfo.strWindowsTitleName = RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.DTV_APPLICATION_NAME.GetDescription());
            }
            catch
            {
                info.ApplicationInfo.strWindowsTitleName = "";
            }
            try
            {
                info.ApplicationInfo.strWIndowsProcessName = RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.DTV_PROCESS_NAME.GetDescription());
            }
            catch
            {
                info.ApplicationInfo.strWIndowsProcessName = "";
            }
            try
            {
                info.ApplicationInfo.strFileName = RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.DTV_APPLICATION_PATH.GetDescription());
            }
            catch
            {
                info.ApplicationInfo.strFileName = "";
            }
            try
            {
                // Mode defaults to 1 on a null read as well as on a throw.
                info.nDtvMode = RegistryAdapter.Read<int?>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.DTV_MODE.GetDescription()) ?? 1;
            }
            catch
            {
                info.nDtvMode = 1;// AP Mode
            }
            try
            {
                // The four ratios share one try block: if any of them fails to parse, both points
                // are reset to (0,0) even when some values were good. A null string converts to 0
                // without reaching the catch, and the invariant culture makes "0.5" read as one
                // half on any system.
                double doubleX = Convert.ToDouble(RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.DTV_STARTPOINT_X_RATIO.GetDescription()), CultureInfo.InvariantCulture);
                double doubleY = Convert.ToDouble(RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.DTV_STARTPOINT_Y_RATIO.GetDescription()), CultureInfo.InvariantCulture);
                double doubleW = Convert.ToDouble(RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.DTV_WIDTH_RATIO.GetDescription()), CultureInfo.InvariantCulture);
                double doubleH = Convert.ToDouble(RegistryAdapter.Read<string>(m_category, strIChildInfo, SCENETEMPLATEATTRIBUTE.DTV_HEIGHT_RATIO.GetDescription()), CultureInfo.InvariantCulture);
                info.StartPointRatio = new Point(doubleX, doubleY);
                info.WidthHeightRatio = new Point(doubleW, doubleH);
            }
            catch
            {
                info.StartPointRatio = new Point(0, 0);
                info.WidthHeightRatio = new Point(0, 0);
            }
            return info;
        }
        /// <summary>
        /// Get SceneTemplate child list.
        /// </summary>
        /// <param name="_strSTName">SceneTemplate Name</param>
        /// <returns>SceneTemplate child name list</returns>
        public List<string> GetSceneTemplateChildList(string _strSTName)
        {
            // The path is built before the name check but only used after it; a null or empty
            // template name gives an empty list. Child names are sorted numerically like the
            // template names, so they too must all parse as Int32.
            List<string> list = new List<string>();
            string[] cfgKeys = null;
            string strST = string.Format(@"{0}\{1}", m_path, _strSTName);

            if (!string.IsNullOrEmpty(_strSTName))
            {
                cfgKeys = RegistryAdapter.ListSubKey(m_category, strST);
                if (cfgKeys != null)
                {
                    foreach (string strName in cfgKeys)
                    {
                        list.Add(strName);
                    }
                    //sort SceneTemplate by Index
                    list.Sort((x, y) => Convert.ToInt32(x).CompareTo(Convert.ToInt32(y)));
                }
            }
            return list;
        }
        /// <summary>
        /// Delete SceneTemplate child.
        /// </summary>
        /// <param name="_nSTIndex">SceneTemplate index</param>
        /// <param name="_nChildIndex">Child's index</param>
        public void DeleteSceneTemplateChildInfo(int _nSTIndex, int _nChildIndex)
        {
            // Only the template index is checked. The child key and anything under it go to
            // DeleteTree, and any exception reaches the caller.
            if (_nSTIndex < 0)
            {
                return;
            }
            string strSTChild = string.Format(@"{0}\{1}\{2}", m_path, _nSTIndex, _nChildIndex);
            RegistryAdapter.DeleteTree(m_category, strSTChild);
        }
        #endregion
        public void RemoveSceneTemplate(string _strSTName)
        {
            // Deletes a template by key name instead of by index, with no check on the name. Any
            // exception from DeleteTree is logged through CAVerDebug.Log and swallowed, so the
            // caller gets no sign that the delete failed.
            string strDelPath = string.Empty;
            strDelPath = string.Format(@"{0}\{1}", m_path, _strSTName);
            try
            {
                RegistryAdapter.DeleteTree(m_category, strDelPath);
            }
            catch (Exception e)
            {
                CAVerDebug.Log("Exception = {0}", e);
            }
        }

    }
}
