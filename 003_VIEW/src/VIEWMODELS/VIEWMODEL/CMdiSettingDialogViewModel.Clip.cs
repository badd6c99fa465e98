using System;
using RECentral;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// The clip of a device's source as the source's window sets it (cropping with Alt held): each side as it shows on
    /// screen, in the source's pixels (m_stClipRectForUI). The source keeps it as the video processor takes it (its
    /// MirrorClipInfo), where a mirrored or turned source has its sides elsewhere.
    /// </summary>
    public partial class CMdiSettingDialogViewModel
    {
        public int ClipWinTop
        {
            get { return GetClipRectForUI().Top; }
            set { InfoTracker.RECT rect = GetClipRectForUI(); rect.Top = Math.Max(0, value); SetClipRectForUI(rect); OnPropertyChanged("ClipWinTop"); }
        }

        public int ClipWinBottom
        {
            get { return GetClipRectForUI().Bottom; }
            set { InfoTracker.RECT rect = GetClipRectForUI(); rect.Bottom = Math.Max(0, value); SetClipRectForUI(rect); OnPropertyChanged("ClipWinBottom"); }
        }

        public int ClipWinLeft
        {
            get { return GetClipRectForUI().Left; }
            set { InfoTracker.RECT rect = GetClipRectForUI(); rect.Left = Math.Max(0, value); SetClipRectForUI(rect); OnPropertyChanged("ClipWinLeft"); }
        }

        public int ClipWinRight
        {
            get { return GetClipRectForUI().Right; }
            set { InfoTracker.RECT rect = GetClipRectForUI(); rect.Right = Math.Max(0, value); SetClipRectForUI(rect); OnPropertyChanged("ClipWinRight"); }
        }

        /// <summary>the source's clip as it shows on screen</summary>
        private InfoTracker.RECT GetClipRectForUI()
        {
            if (m_MdiChild == null || m_MdiChild.ViewModel == null || m_MdiChild.MirrorClipInfo == null)
            {
                return m_stClipRectForUI;
            }
            InfoTracker.RECT rectProcessor = new InfoTracker.RECT();
            rectProcessor.Top = m_MdiChild.MirrorClipInfo.nClipTop;
            rectProcessor.Bottom = m_MdiChild.MirrorClipInfo.nClipBottom;
            rectProcessor.Left = m_MdiChild.MirrorClipInfo.nClipLeft;
            rectProcessor.Right = m_MdiChild.MirrorClipInfo.nClipRight;
            m_stClipRectForUI = m_MdiChild.ViewModel.ChangeClipDirectionForUI(m_MdiChild.MirrorClipInfo.eStatus, rectProcessor);
            return m_stClipRectForUI;
        }

        /// <summary>the clip on screen kept by the source as the video processor takes it (sent by SaveMirrorClipInfo)</summary>
        private void SetClipRectForUI(InfoTracker.RECT rectUI)
        {
            m_stClipRectForUI = rectUI;
            if (m_MdiChild != null && m_MdiChild.ViewModel != null && m_MdiChild.MirrorClipInfo != null)
            {
                m_MdiChild.SetMirrorClipInfoToProcessorFromClipRect(m_MdiChild.ViewModel.ChangClipDirectionForVideoProcessor(m_MdiChild.MirrorClipInfo.eStatus, rectUI));
            }
        }

        /// <summary>
        /// The source's clip (and mirror) kept with the scene's source in the registry; bApply: the capture layer takes
        /// it now (the source's PIP information is sent again).
        /// </summary>
        public void SaveMirrorClipInfo(bool bApply)
        {
            if (m_MdiChild == null || m_MdiChild.ViewModel == null || m_MdiChild.MirrorClipInfo == null)
            {
                return;
            }
            if (bApply)
            {
                InfoTracker.RECT rectProcessor = m_MdiChild.ViewModel.ChangClipDirectionForVideoProcessor(m_MdiChild.MirrorClipInfo.eStatus, GetClipRectForUI());
                InfoTracker.RECT rectClipForProcessor = new InfoTracker.RECT();
                m_MdiChild.ViewModel.SetVideoClipRect(rectProcessor, m_MdiChild.MirrorClipInfo.eStatus, ref rectClipForProcessor);
            }
            MODEL.CSceneTemplateChild child = CRecMain.Singleton.ManagerPIP.GetActiveSceneTemplateChild(m_MdiChild.OrderIdx);
            if (child != null)
            {
                child.MirrorClipInfo = m_MdiChild.MirrorClipInfo;
            }
        }

        /// <summary>
        /// The source shown whole again (no side clipped), as when another device takes the source.
        /// </summary>
        public void RecoveryClipForDefault()
        {
            SetClipRectForUI(new InfoTracker.RECT());
            SaveMirrorClipInfo(true);
        }
    }
}
