/*
 * Holds the state behind a color adjustment panel: five video controls (brightness, contrast, hue,
 * saturation, sharpness), a Mac flag and an HDMI color range index, all read from and written to
 * an IColorSetting. Assigning ColorSetting loads each control's range, default and current value,
 * re-applies the device's Mac state, and loads the color range. It then snapshots everything with
 * Backup so that Restore can undo later edits. Each value setter clamps to the loaded range,
 * writes the value to the device and clears the Mac flag, so a manual edit turns Mac off.
 * Unchecking Mac through bMacIsChecked, or running ResetCommand, puts all five values back to
 * their defaults.
 */
using System;

using Controllayer;

using RECentral;
using RECentral.INTERFACE;

using VIEWMODELS.VMPARAMETER;

namespace VIEWMODELS.VIEWMODEL
{
    public class ColorAdjustmentViewModel : ViewModel
    {
        #region Variables
        /// <summary>
        /// Every device read and write goes through this interface. Several members dereference it
        /// without a null check (bEnableColorRange, nColorRangeIndex's setter and the feature-based
        /// properties), so it must be assigned before they are used.
        /// </summary>
        private IColorSetting m_ColorSetting = null;

		private int m_nBrightness;
		private int m_nBrightnessMin;
		private int m_nBrightnessMax;

        private int m_nContrast;
		private int m_nContrastMin;
		private int m_nContrastMax;
        
		private int  m_nHue;
		private int  m_nHueMin;
		private int  m_nHueMax;

        private int  m_nSaturation;
		private int  m_nSaturationMin;
		private int  m_nSaturationMax;

        private int  m_nSharpness;
		private int  m_nSharpnessMin;
		private int  m_nSharpnessMax;

        /// <summary>
        /// Backing field for bMacIsChecked. It is written only by SetMacIsChecked and
        /// SetMacIsNotChecked, which keep the device flag and the change notification in step with
        /// it.
        /// </summary>
        private bool m_bMacIsChecked = false;
        private bool m_bMacEditable = false;
                
        private bool m_bIsDoModal = false;

        /// <summary>
        /// Starts true, but the setter stores the assigned value ANDed with the device's
        /// color-range feature flag. Once assigned, it can be true only on devices reporting that
        /// feature.
        /// </summary>
        private bool m_bEnableColorRange = true;
        private bool m_bEnableColorCtrl = true;

        /// <summary>
        /// Each editable flag is set from whether ColorSetting.Get succeeded for that control when
        /// ColorSetting was assigned.
        /// </summary>
        private bool m_bBrightnessEditable = true;
        private bool m_bConstractEditable = true;
        private bool m_bHueEditable = true;
        private bool m_bSaturationEditable = true;
        private bool m_bSharpnessEditable = true;

        /// <summary>
        /// -1 marks "not yet computed". nDefaultColorRangeIndex fills it on first read from the
        /// device's auto color range feature.
        /// </summary>
        private int  m_nDefaultColorRangeIndex = -1;
        /// <summary>
        /// -1 marks "unset". The getter replaces it with the default index on first read, without
        /// calling SetHDMI.
        /// </summary>
        private int  m_nColorRangeIndex = -1;

        private bool m_bIsHdrRecordMode = false;
        private bool m_bIsHdrSource = false;
        #endregion

        #region Methods
        /// <summary>
        /// Leaves ColorSetting null; it must be assigned before the device-dependent members are
        /// used.
        /// </summary>
        public ColorAdjustmentViewModel()
        {
        }

        /// <summary>
        /// Assigning through the property runs the full load and backup from the device.
        /// </summary>
        public ColorAdjustmentViewModel( IColorSetting colorSetting )
        {
            this.ColorSetting = colorSetting;
        }

        #endregion

        #region Properties
        public IColorSetting ColorSetting
		{
			get { return m_ColorSetting; }
			set
			{
                m_ColorSetting = value;
				// A null assignment only clears the reference; nothing is loaded or backed up, and
				// previous values stay in place.
				if ( null != value )
				{
					COLOR_CTRL ctrl = new COLOR_CTRL();
                    // The Mac state is read before any value is loaded because each value setter
                    // below calls SetMacIsNotChecked, which turns Mac off on the device. The saved
                    // flag is re-applied after loading.
                    bool bMacEnable = this.ColorSetting.GetMacEnable();
                    // The same ctrl is passed to every Get call. Min and max are assigned before
                    // the value so the value setter clamps against this control's range. Loading
                    // the value goes through the setter, which writes it back to the device with
                    // Set. If the value equals the field's current value (0 on first load), the
                    // setter returns before doing anything.
                    this.bBrightnessEditable = this.ColorSetting.Get( VideoColorCtrl.VideoColorCtrl_Brightness, ref ctrl );
                    if (this.bBrightnessEditable)
                    {
                        this.nBrightnessMin		= ctrl.lMin;
                        this.nBrightnessMax		= ctrl.lMax;
                        this.nBrightnessDefault = ctrl.lDefault;
                        this.nBrightness = ctrl.lValue;
					}

                    this.bConstractEditable = this.ColorSetting.Get( VideoColorCtrl.VideoColorCtrl_Contrast_Control, ref ctrl );
                    if (this.bConstractEditable)
                    {
                        this.nContrastMin		= ctrl.lMin;
                        this.nContrastMax		= ctrl.lMax;
                        this.nContrastDefault	= ctrl.lDefault;
                        this.nContrast = ctrl.lValue;
					}

                    this.bHueEditable = this.ColorSetting.Get(VideoColorCtrl.VideoColorCtrl_Hue, ref ctrl);
                    if (this.bHueEditable)
                    {
                        this.nHueMin     = ctrl.lMin;
                        this.nHueMax     = ctrl.lMax;
                        this.nHueDefault = ctrl.lDefault;
                        this.nHue = ctrl.lValue;
					}

                    this.bSaturationEditable = this.ColorSetting.Get(VideoColorCtrl.VideoColorCtrl_Satuation, ref ctrl);
                    if (this.bSaturationEditable)
                    {
                        this.nSaturationMin     = ctrl.lMin;
                        this.nSaturationMax     = ctrl.lMax;
                        this.nSaturationDefault = ctrl.lDefault;
                        this.nSaturation = ctrl.lValue;
					}

                    this.bSharpnessEditable = this.ColorSetting.Get(VideoColorCtrl.VideoColorCtrl_Sharpness, ref ctrl);
                    if (this.bSharpnessEditable)
                    {
                        this.nSharpnessMin     = ctrl.lMin;
                        this.nSharpnessMax     = ctrl.lMax;
                        this.nSharpnessDefault = ctrl.lDefault;
                        this.nSharpness = ctrl.lValue;
					}

                    // True when at least one of the five controls could be read; bEnableColorCtrl
                    // reports false whenever this is false.
                    this.bEditable = Convert.ToBoolean(this.bBrightnessEditable | 
                                                       this.bConstractEditable  | 
                                                       this.bHueEditable        | 
                                                       this.bSaturationEditable | 
                                                       this.bSharpnessEditable);
                    // When no control was readable, the device's Mac state is neither written nor
                    // copied into m_bMacIsChecked, which is left as it was.
                    if (this.bEditable)
                    {
                        bool bEnable = bMacEnable;
                        if (bEnable)
                            SetMacIsChecked();
                        else
                            this.SetMacIsNotChecked();
                    }
                    // nIndex is seeded with the default index (AP_Auto or Standard, depending on
                    // the auto color range feature) before GetHDMI receives it by reference.
                    int nIndex = this.nDefaultColorRangeIndex;
                    this.ColorSetting.GetHDMI(ref nIndex);
                    this.enumColorRange = (EnumColorRange)nIndex;
                    // A loaded Auto range is replaced by Standard both in the view model and on
                    // the device, so loading does not leave Auto selected.
                    if (EnumColorRange.Auto == this.enumColorRange)
                    {
                        this.enumColorRange = EnumColorRange.Standard;
                        this.ColorSetting.SetHDMI((int)EnumColorRange.Standard);
                    }

                    // Backup runs last so the snapshot holds the values as loaded, including the
                    // Mac state and any Auto-to-Standard replacement.
                    Backup();
				}
			}
		}

        /// <summary>
        /// Takes the snapshot used by Restore. Reading nColorRangeIndex here may lazily fill it
        /// with the default index.
        /// </summary>
        void Backup()
        {
            this.bPreMacIsChecked       = this.bMacIsChecked;
            this.nPreBrightness         = this.nBrightness;
            this.nPreContrast           = this.nContrast;
            this.nPreHue                = this.nHue;
            this.nPreSaturation         = this.nSaturation;
            this.nPreSharpness          = this.nSharpness;
            this.nPreColorRangeIndex    = this.nColorRangeIndex;
        }

        /// <summary>
        /// Undoes edits made since the last Backup. Color controls are restored only while
        /// bEnableColorCtrl is true, and the color range only while bEnableColorRange is true.
        /// </summary>
        public void Restore()
        {
            if (this.bEnableColorCtrl)
            {
                // If Mac was on at backup time, only Mac is re-enabled and the five values are
                // left as they are. Otherwise Mac is cleared first, and each saved value is
                // written back through its setter, which clamps it and sends it to the device.
                if (this.bPreMacIsChecked)
                {
                    SetMacIsChecked();
                }
                else
                {
				    this.SetMacIsNotChecked();

                    this.nBrightness    = this.nPreBrightness;
                    this.nContrast      = this.nPreContrast;
                    this.nHue           = this.nPreHue;
                    this.nSaturation    = this.nPreSaturation;
                    this.nSharpness     = this.nPreSharpness;
                }
            }

            if (this.bEnableColorRange)
            {
                this.nColorRangeIndex   = this.nPreColorRangeIndex;
            }
        }

        public bool bEnableColorRange
		{
			get { return m_bEnableColorRange; }
			set 
			{
                // The device's color-range feature flag is queried on every assignment, so
                // ColorSetting must already be set. For example, assigning true on a device whose
                // flag is false stores false, and a notification is raised only if the stored
                // value was true.
                bool bEnable = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(this.ColorSetting.GetDeviceDisplayName(),
                                CDeviceFeatureParser.DeviceFeature.GARVIDEX_Color_Range_Control);
                if (m_bEnableColorRange == (value & bEnable))
					return;

                m_bEnableColorRange = value & bEnable;
				OnPropertyChanged("bEnableColorRange");
			}
		}

        public bool bEnableColorCtrl
		{
			get 
            {
                // When none of the five controls could be read at load time, color control is
                // reported as disabled whatever was assigned.
                if (!this.bEditable)
                    return false;

                return m_bEnableColorCtrl;
            }
			set 
			{
                if (m_bEnableColorCtrl == value )
					return;

                m_bEnableColorCtrl = value;
				OnPropertyChanged("bEnableColorCtrl");
			}
		}

        private bool bEditable
        {
            get;
            set;
        }

        public ActionCommand ResetCommand
        {
            get
            {
                // Each read builds a new command. Executing it writes each default through its
                // setter (clamped and sent to the device) and then clears Mac, leaving it off.
                return new ActionCommand()
                {
                    CanExecuteFunc = (o) => true,
                    ExecuteFunc = (o) =>
                    {
                        /** Brightness */
                        this.nBrightness = this.nBrightnessDefault;

                        /** Contrast */
                        this.nContrast = this.nContrastDefault;

                        /** Hue */
                        this.nHue = this.nHueDefault;

                        /** Saturation */
                        this.nSaturation = this.nSaturationDefault;

                        /** Sharpness */
                        this.nSharpness = this.nSharpnessDefault;

                        SetMacIsNotChecked();
                    }
                };
            }
            // The assigned value is not stored; assignment only raises a change notification,
            // prompting bindings to read the getter again.
            set
            {
                OnPropertyChanged("ResetCommand");
            }
        }

		/** Properties: 亮度 */
        /** Brightness */
		public int nBrightness 
		{
			get 
            { 
                return m_nBrightness;
            }
            set
			{
                // The comparison uses the unclamped input, so an out-of-range value that clamps to
                // the current value still reaches the device write and the Mac clear. For example,
                // with range 0..100 and current 100, assigning 150 clamps to 100, calls Set with
                // 100 and turns Mac off.
                if (m_nBrightness == value)
                {
                    return;
                }

                if (value < this.nBrightnessMin) /// Set Min.
                { 
                    value = this.nBrightnessMin; 
                }
                else if (value > this.nBrightnessMax) /// Set Max.
                { 
                    value = this.nBrightnessMax; 
                }

                m_nBrightness = value;

                DorteRo.DorviTecDebug.Log("Set nBrightness={0}", value);

                // Without a ColorSetting, the value is only stored and announced.
                if (this.ColorSetting != null)
                {
                    this.ColorSetting.Set(VideoColorCtrl.VideoColorCtrl_Brightness, value);
                }

                // Any brightness change turns Mac off, both here and on the device.
                SetMacIsNotChecked();
                
                OnPropertyChanged("nBrightness");
			}
		}

        /// <summary>
        /// Brightness captured by Backup and written back by Restore.
        /// </summary>
        public int nPreBrightness { get; private set; }

		/// <summary>
		/// Loaded from the device's default; used by ResetCommand and by unchecking Mac.
		/// </summary>
		public int nBrightnessDefault { set; get; }

		public int nBrightnessMin 
		{
			get { return m_nBrightnessMin; }
			set
			{
				if( m_nBrightnessMin == value) return;
					m_nBrightnessMin = value;
					OnPropertyChanged("nBrightnessMin");
			}
		}

		public int nBrightnessMax
		{
			get { return m_nBrightnessMax; }
			set
			{
				if( m_nBrightnessMax == value) return;
					m_nBrightnessMax = value;
					OnPropertyChanged("nBrightnessMax");
			}
		}

        public bool bBrightnessEditable
		{
			get { return m_bBrightnessEditable; }
			set 
			{
                if (m_bBrightnessEditable == value)
                    return;

                m_bBrightnessEditable = value;
				OnPropertyChanged("bBrightnessEditable");
			}
		}


        /** Properties: 對比 */
        /** Contrast */
		public int nContrast
		{
			get { return m_nContrast; }
			set 
            {
                // Same flow as nBrightness: compare with the unclamped input, clamp to the
                // contrast range, store, send with VideoColorCtrl_Contrast_Control, clear Mac,
                // notify.
                if ( m_nContrast == value )
                {
                    return;
                }

                if (value < m_nContrastMin) /// Set Min.
                { 
                    value = m_nContrastMin; 
                }
                else if (value > m_nContrastMax) /// Set Max.
                { 
                    value = m_nContrastMax; 
                }

                m_nContrast = value;

                if (this.ColorSetting != null)
                {
                    this.ColorSetting.Set(VideoColorCtrl.VideoColorCtrl_Contrast_Control, value);
                }

                SetMacIsNotChecked();
                
                OnPropertyChanged("nContrast");
			}
		}

        /// <summary>
        /// Contrast captured by Backup and written back by Restore.
        /// </summary>
        public int nPreContrast { get; private set; }

		public int nContrastDefault { set; get; }
		
		public int nContrastMin 
		{
			get { return m_nContrastMin; }
			set
			{
				if( m_nContrastMin == value) return;
					m_nContrastMin = value;
					OnPropertyChanged("nContrastMin");
			}
		}

		public int nContrastMax
		{
			get { return m_nContrastMax; }
			set
			{
				if( m_nContrastMax == value) return;
					m_nContrastMax = value;
					OnPropertyChanged("nContrastMax");
			}
		}

        
        public bool bConstractEditable
		{
			get { return m_bConstractEditable; }
			set 
			{
                if (m_bConstractEditable == value)
                    return;

                m_bConstractEditable = value;
				OnPropertyChanged("bConstractEditable");
			}
		}

		/** Properties: 色調 */
        /** Hue */
		public int nHue
		{
			get { return m_nHue; }
			set 
            {
                // Same compare, clamp, device write, Mac clear and notify sequence as the other
                // controls, using the hue range.
                if (m_nHue == value)
                {
                    return;
                }

                if (value < m_nHueMin) /// Set Min.
                {
                    value = m_nHueMin; 
                }
                else if (value > m_nHueMax) /// Set Max.
                {
                    value = m_nHueMax;
                }

                m_nHue = value;

                if (this.ColorSetting != null)
                {
                    this.ColorSetting.Set(VideoColorCtrl.VideoColorCtrl_Hue, value);
                }

                SetMacIsNotChecked();
                
                OnPropertyChanged("nHue");
			}
		}

        public int nPreHue { get; private set; }

        public int nHueDefault { set; get; }

		public int nHueMin 
		{
			get { return m_nHueMin; }
			set
			{
				if( m_nHueMin == value) return;
					m_nHueMin = value;
					OnPropertyChanged("nHueMin");
			}
		}

		public int nHueMax 
		{
			get { return m_nHueMax; }
			set
			{
				if( m_nHueMax == value) return;
					m_nHueMax = value;
					OnPropertyChanged("nHueMax");
			}
		}

        public bool bHueEditable
		{
			get { return m_bHueEditable; }
			set 
			{
                if (m_bHueEditable == value)
                    return;

                m_bHueEditable = value;
				OnPropertyChanged("bHueEditable");
			}
		}

		/** Properties: 彩度 */
        /** Saturation */
		public int nSaturation
		{
			get { return m_nSaturation; }
			set 
			{
                // Same sequence as the other controls, using the saturation range and
                // VideoColorCtrl_Satuation.
                if (m_nSaturation == value )
                {
                    return;
                }
                
                if (value < m_nSaturationMin) /// Set Min.
                {
                    value = m_nSaturationMin; 
                }
                else if (value > m_nSaturationMax) /// Set Max.
                {
                    value = m_nSaturationMax;
                }

                m_nSaturation = value;

                if (this.ColorSetting != null)
                {
                    this.ColorSetting.Set(VideoColorCtrl.VideoColorCtrl_Satuation, value);
                }

                SetMacIsNotChecked();
                
                OnPropertyChanged("nSaturation");
			}
		}

        public int nPreSaturation { get; private set; }

		public int nSaturationDefault { set; get; }

		public int nSaturationMin 
		{
			get { return m_nSaturationMin; }
			set
			{
				if( m_nSaturationMin == value) return;
					m_nSaturationMin = value;
					OnPropertyChanged("nSaturationMin");
			}
		}

		public int nSaturationMax
		{
			get { return m_nSaturationMax; }
			set
			{
				if( m_nSaturationMax == value) return;
					m_nSaturationMax = value;
					OnPropertyChanged("nSaturationMax");
			}
		}

        
        public bool bSaturationEditable
		{
			get { return m_bSaturationEditable; }
			set 
			{
                if (m_bSaturationEditable == value)
                    return;

                m_bSaturationEditable = value;
				OnPropertyChanged("bSaturationEditable");
			}
		}
        
        
		/** Properties: 銳利度 */
        /** Sharpness */
		public int nSharpness
		{
			get { return m_nSharpness; }
			set 
			{
                // Same sequence as the other controls, using the sharpness range and
                // VideoColorCtrl_Sharpness.
                if (m_nSharpness == value )
                {
                    return;
                }

                if (value < m_nSharpnessMin) /// Set Min.
                {
                    value = m_nSharpnessMin; 
                }
                else if (value > m_nSharpnessMax) /// Set Max.
                {
                    value = m_nSharpnessMax;
                }

                m_nSharpness = value;

                if (this.ColorSetting != null)
                {
                    this.ColorSetting.Set(VideoColorCtrl.VideoColorCtrl_Sharpness, value);
                }

                SetMacIsNotChecked();
                
                OnPropertyChanged("nSharpness");
			}
		}

        public int nPreSharpness { get; private set; }

		public int nSharpnessDefault { set; get; }

		public int nSharpnessMin 
		{
			get { return m_nSharpnessMin; }
			set
			{
				if( m_nSharpnessMin == value) return;
					m_nSharpnessMin = value;
					OnPropertyChanged("nSharpnessMin");
			}
		}

		public int nSharpnessMax
		{
			get { return m_nSharpnessMax; }
			set
			{
				if( m_nSharpnessMax == value) return;
					m_nSharpnessMax = value;
					OnPropertyChanged("nSharpnessMax");
			}
		}

        public bool bSharpnessEditable
		{
			get { return m_bSharpnessEditable; }
			set 
			{
                if (m_bSharpnessEditable == value)
                    return;

                m_bSharpnessEditable = value;
				OnPropertyChanged("bSharpnessEditable");
			}
		}


        /** Mac */ 
        public bool bMacIsChecked
		{
			get { return m_bMacIsChecked; }
			set 
            {
                if (m_bMacIsChecked == value)
                {
                    return;
                }

                // Checking Mac enables it on the device without touching the values. Unchecking it
                // through this property also resets all five controls to their defaults, unlike
                // the SetMacIsNotChecked calls made by the value setters.
                if (value)
                {
                    SetMacIsChecked();
                }
                else
                {
                    SetMacIsNotChecked(true);
                }
			}
		}

        /// <summary>
        /// Sets the flag and the device state, and raises the notification even if Mac was already
        /// on.
        /// </summary>
        void SetMacIsChecked()
        {
            m_bMacIsChecked = true;

            if (this.ColorSetting != null)
            {
                this.ColorSetting.SetMacEnable(true);
            }

            OnPropertyChanged("bMacIsChecked");
        }
        
        /// <summary>
        /// When bCanExecute is true, the five values are reset to their defaults. Those setters
        /// each call SetMacIsNotChecked with the default false, so the reset goes no deeper. The
        /// flag is cleared before the reset, so it is already false during those calls.
        /// </summary>
        void SetMacIsNotChecked(bool bCanExecute = false)
        {
            m_bMacIsChecked = false;

            if (bCanExecute == true)
            {
			    this.nBrightness    = this.nBrightnessDefault;
			    this.nContrast      = this.nContrastDefault;
			    this.nHue           = this.nHueDefault;
			    this.nSaturation    = this.nSaturationDefault;
			    this.nSharpness     = this.nSharpnessDefault;
            }

            // The device is told Mac is off and the notification is raised even when the flag was
            // already false, which happens on every value change.
            if (this.ColorSetting != null)
            {
                this.ColorSetting.SetMacEnable(false);
            }
            
            OnPropertyChanged("bMacIsChecked");
        }

        /// <summary>
        /// Mac state captured by Backup; Restore uses it to choose between re-enabling Mac and
        /// restoring the saved values.
        /// </summary>
        public bool bPreMacIsChecked { get; private set; }

        public bool bMacEditable
		{
			get { return false; }
			set 
			{
                if (m_bMacEditable == value)
                    return;

                m_bMacEditable = value;
				OnPropertyChanged("bMacEditable");
			}
		}

        /** Properties: Auto Color Range */
        public bool bSupportAutoColorRange
        {
            get
            {
                // Queries the feature parser on each read rather than caching, and needs
                // ColorSetting to be set.
                bool bEnableACR = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(
                        this.ColorSetting.GetDeviceDisplayName(), 
                        CDeviceFeatureParser.DeviceFeature.GARVIDEX_Color_Range_Auto_Control);

                return bEnableACR;
            }
        }

        public int nDefaultColorRangeIndex
        {
            get
            {
                // Computed once and cached. A device reporting the auto color range feature yields
                // AP_Auto's index; any other yields Standard's.
                if (-1 == m_nDefaultColorRangeIndex)
                {
                    bool bEnableACR = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(
                        this.ColorSetting.GetDeviceDisplayName(),
                        CDeviceFeatureParser.DeviceFeature.GARVIDEX_Color_Range_Auto_Control);

                    if (bEnableACR)
                    {
                        m_nDefaultColorRangeIndex = Convert.ToInt32(EnumColorRange.AP_Auto);
                    }
                    else
                    {
                        m_nDefaultColorRangeIndex = Convert.ToInt32(EnumColorRange.Standard);
                    }
                }

                return m_nDefaultColorRangeIndex;
            }
        }

        public int nColorRangeIndex
        {
            get { 
                // The lazy default bypasses the setter, so it is not sent with SetHDMI.
                if (-1 == m_nColorRangeIndex)
                {
                    m_nColorRangeIndex = this.nDefaultColorRangeIndex;
                }
                
                return m_nColorRangeIndex;
            }
            set
            {
                // Compares with the raw field, so an assignment made before any read is written
                // even if it equals the default.
                if (m_nColorRangeIndex == value)
                    return;

                m_nColorRangeIndex = value;

                // Every changed index is sent to the device immediately; ColorSetting must be set.
                this.ColorSetting.SetHDMI( m_nColorRangeIndex );
                OnPropertyChanged("nColorRangeIndex");
            }
        }

        /// <summary>
        /// Color range index captured by Backup and written back by Restore when bEnableColorRange
        /// is true.
        /// </summary>
        public int nPreColorRangeIndex { get; private set; }

        /// <summary>
        /// Enum view of nColorRangeIndex. Assigning it goes through the index setter, so a change
        /// is also sent with SetHDMI.
        /// </summary>
        public EnumColorRange enumColorRange
        {
            get
            {
                return (EnumColorRange)nColorRangeIndex;
            }
            set
            {
                nColorRangeIndex = (int)value;
            }
        }

		public bool bIsDoModal
		{
			get { return m_bIsDoModal; }
			set 
			{
				if (m_bIsDoModal == value) return;
				m_bIsDoModal = value;
				OnPropertyChanged("bIsDoModal");
			}
		}

        /// <summary>
        /// Raises a change notification so bindings re-read bIsHdrRecordMode, whose getter depends
        /// on CRecMain.Singleton.SupportPIP as well as on the stored field.
        /// </summary>
        public void UpdateHdrModeInfo()
        {
            OnPropertyChanged("bIsHdrRecordMode");
            OnPropertyChanged("bIsHdrRecordMode");
        }
        
		public bool bIsHdrRecordMode
		{
			get { 
                // With PIP support, HDR record mode is reported off whatever was stored. The
                // stored value is kept and shows again if SupportPIP becomes false.
                if (CRecMain.Singleton.SupportPIP)
                {
                    return false;
                }
                
                return m_bIsHdrRecordMode; 
            }
			set 
			{
                if (m_bIsHdrRecordMode == value)
                {
                    return;
                }
				
                m_bIsHdrRecordMode = value;
				OnPropertyChanged("bIsHdrRecordMode");
			}
		}

		public bool bIsHdrSource
		{
			get { return m_bIsHdrSource; }
			set 
			{
                if (m_bIsHdrSource == value)
                {
                    return;
                }
				
                m_bIsHdrSource = value;
				OnPropertyChanged("bIsHdrSource");
			}
		}
        #endregion
    }
}
