/*
 * Defines a Button subclass that opens a context menu beside itself when left-clicked, and carries
 * eight text values and eight matching Visibility flags for XAML to set or bind. The static
 * constructor tells WPF to use a default style keyed by this type, and four image dependency
 * properties supply per-state artwork with built-in defaults. Each time a template is applied,
 * OnApplyTemplate configures one private ContextMenu instance (placement, offset, style) and
 * installs it as the button's ContextMenu. OnClick then toggles the button's ContextMenu open or
 * closed before running the normal Button click. The class's own code never reads the text and
 * Visibility values; it only stores them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace HCControlLibrary
{
    public class KLVideoInfoButton : Button
    {
        /// <summary>
        /// The single menu instance owned by this button, created together with the button. Every
        /// template application reuses it, so repeated OnApplyTemplate calls reconfigure this same
        /// object rather than building a new one.
        /// </summary>
        private ContextMenu m_cm = new ContextMenu();

        /// <summary>
        /// Image sources for the normal, disabled, focused and pressed looks. Each default
        /// BitmapImage is built once, when the type is initialised. As a metadata default it is
        /// shared by every instance that leaves the property unset, and assigning a new ImageSource
        /// replaces it for that one button only.
        /// </summary>
        public static readonly DependencyProperty ImageNormalProperty =
            DependencyProperty.Register("ImageNormal", typeof(ImageSource), typeof(KLVideoInfoButton),
            new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/HCImageButton/HCImageButton_Basic_Normal.png"))));
        public static readonly DependencyProperty ImageDisabledProperty =
            DependencyProperty.Register("ImageDisabled", typeof(ImageSource), typeof(KLVideoInfoButton),
            new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/HCImageButton/HCImageButton_Basic_Disabled.png"))));
        public static readonly DependencyProperty ImageFocusedProperty =
            DependencyProperty.Register("ImageFocused", typeof(ImageSource), typeof(KLVideoInfoButton),
            new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/HCImageButton/HCImageButton_Basic_Focused.png"))));
        public static readonly DependencyProperty ImagePressedProperty =
            DependencyProperty.Register("ImagePressed", typeof(ImageSource), typeof(KLVideoInfoButton),
            new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/HCImageButton/HCImageButton_Basic_Pressed.png"))));

        /// <summary>
        /// Eight string properties, each defaulting to a fixed placeholder text that names its
        /// field. Setting one has no effect here beyond dependency-property change notification to
        /// any bindings.
        /// </summary>
        public static readonly DependencyProperty VideoInfoProperty =
            DependencyProperty.Register("VideoInfo", typeof(String), typeof(KLVideoInfoButton),
            new PropertyMetadata("Video Information"));

        public static readonly DependencyProperty VideoBitrateInfoProperty =
            DependencyProperty.Register("VideoBitrateInfo", typeof(String), typeof(KLVideoInfoButton),
            new PropertyMetadata("VideoBitrate Information"));

        public static readonly DependencyProperty AudioBitrateInfoProperty =
            DependencyProperty.Register("AudioBitrateInfo", typeof(String), typeof(KLVideoInfoButton),
            new PropertyMetadata("AudioBitrate Information"));

        public static readonly DependencyProperty VideoInputInfoProperty =
            DependencyProperty.Register("VideoInputInfo", typeof(String), typeof(KLVideoInfoButton),
            new PropertyMetadata("VideoInput Information"));

        public static readonly DependencyProperty ChannelInfoProperty =
            DependencyProperty.Register("ChannelInfo", typeof(String), typeof(KLVideoInfoButton),
            new PropertyMetadata("Channel Information"));

        public static readonly DependencyProperty FormatInfoProperty =
            DependencyProperty.Register("FormatInfo", typeof(String), typeof(KLVideoInfoButton),
            new PropertyMetadata("Format Information"));

        public static readonly DependencyProperty CodecInfoProperty =
            DependencyProperty.Register("CodecInfo", typeof(String), typeof(KLVideoInfoButton),
            new PropertyMetadata("Codec Information"));

        public static readonly DependencyProperty CodecFormatInfoProperty =
            DependencyProperty.Register("CodecFormatInfo", typeof(String), typeof(KLVideoInfoButton),
            new PropertyMetadata("Codec Format Information"));
        //SHOW OR HIDE IN CONTEXTMENU    
        public static readonly DependencyProperty VideoInfoVisibilityProperty =
            DependencyProperty.Register("VideoInfoVisibility", typeof(Visibility), typeof(KLVideoInfoButton),
            new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// All eight Visibility flags default to Visible, so nothing starts hidden until a caller
        /// sets Collapsed or Hidden.
        /// </summary>
        public static readonly DependencyProperty VideoBitrateInfoVisibilityProperty =
            DependencyProperty.Register("VideoBitrateInfoVisibility", typeof(Visibility), typeof(KLVideoInfoButton),
            new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty AudioBitrateInfoVisibilityProperty =
            DependencyProperty.Register("AudioBitrateInfoVisibility", typeof(Visibility), typeof(KLVideoInfoButton),
            new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty FormatInfoVisibilityProperty =
            DependencyProperty.Register("FormatInfoVisibility", typeof(Visibility), typeof(KLVideoInfoButton),
            new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty ChannelInfoVisibilityProperty =
            DependencyProperty.Register("ChannelInfoVisibility", typeof(Visibility), typeof(KLVideoInfoButton),
            new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty VideoInputInfoVisibilityProperty =
            DependencyProperty.Register("VideoInputInfoVisibility", typeof(Visibility), typeof(KLVideoInfoButton),
            new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty CodecInfoVisibilityProperty =
            DependencyProperty.Register("CodecInfoVisibility", typeof(Visibility), typeof(KLVideoInfoButton),
            new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty CodecFormatInfoVisibilityProperty =
            DependencyProperty.Register("CodecFormatInfoVisibility", typeof(Visibility), typeof(KLVideoInfoButton),
            new PropertyMetadata(Visibility.Visible));


        /// <summary>
        /// Overriding the default style key makes WPF look up this control's theme style by the
        /// KLVideoInfoButton type instead of Button's. Without it the control would render with
        /// Button's look, and OnApplyTemplate would receive Button's template.
        /// </summary>
        static KLVideoInfoButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(KLVideoInfoButton),
            new FrameworkPropertyMetadata(typeof(KLVideoInfoButton)));
        }

        /// <summary>
        /// These CLR wrappers only forward to GetValue/SetValue. XAML and bindings use the
        /// registered dependency property directly and skip the wrapper, so logic added inside a
        /// wrapper would not run for them.
        /// </summary>
        public ImageSource ImageNormal
        {
            get { return this.GetValue(ImageNormalProperty) as ImageSource; }
            set { this.SetValue(ImageNormalProperty, value); }
        }

        public ImageSource ImageDisabled
        {
            get { return this.GetValue(ImageDisabledProperty) as ImageSource; }
            set { this.SetValue(ImageDisabledProperty, value); }
        }


        public ImageSource ImageFocused
        {
            get { return this.GetValue(ImageFocusedProperty) as ImageSource; }
            set { this.SetValue(ImageFocusedProperty, value); }
        }

        public ImageSource ImagePressed
        {
            get { return this.GetValue(ImagePressedProperty) as ImageSource; }
            set { this.SetValue(ImagePressedProperty, value); }
        }

        /// <summary>
        /// The as-cast yields null only when null was explicitly stored. Otherwise the registered
        /// placeholder text or the assigned string comes back.
        /// </summary>
        public String VideoInfo
        {
            get { return this.GetValue(VideoInfoProperty) as String; }
            set { this.SetValue(VideoInfoProperty, value); }
        }

        public String VideoBitrateInfo
        {
            get { return this.GetValue(VideoBitrateInfoProperty) as String; }
            set { this.SetValue(VideoBitrateInfoProperty, value); }
        }

        public String AudioBitrateInfo
        {
            get { return this.GetValue(AudioBitrateInfoProperty) as String; }
            set { this.SetValue(AudioBitrateInfoProperty, value); }
        }

        public String VideoInputInfo
        {
            get { return this.GetValue(VideoInputInfoProperty) as String; }
            set { this.SetValue(VideoInputInfoProperty, value); }
        }

        public String ChannelInfo
        {
            get { return this.GetValue(ChannelInfoProperty) as String; }
            set { this.SetValue(ChannelInfoProperty, value); }
        }

        public String FormatInfo
        {
            get { return this.GetValue(FormatInfoProperty) as String; }
            set { this.SetValue(FormatInfoProperty, value); }
        }

        public String CodecInfo
        {
            get { return this.GetValue(CodecInfoProperty) as String; }
            set { this.SetValue(CodecInfoProperty, value); }
        }

        public String CodecFormatInfo
        {
            get { return this.GetValue(CodecFormatInfoProperty) as String; }
            set { this.SetValue(CodecFormatInfoProperty, value); }
        }



        /// <summary>
        /// The unboxing cast cannot meet null, because a Visibility dependency property always
        /// holds an enum value.
        /// </summary>
        public Visibility VideoInfoVisibility
        {
            get
            {
                // This Collapsed starting value is overwritten on the next line. The getter
                // therefore returns the stored value, which is Visible by default from the
                // metadata.
                Visibility result = Visibility.Collapsed;

                result = (Visibility)this.GetValue(VideoInfoVisibilityProperty);

                return result;
            }
            set
            {
                this.SetValue(VideoInfoVisibilityProperty, value);
            }
        }

        public Visibility VideoBitrateInfoVisibility
        {
            get
            {
                Visibility result = Visibility.Collapsed;

                result = (Visibility)this.GetValue(VideoBitrateInfoVisibilityProperty);

                return result;
            }
            set
            {
                this.SetValue(VideoBitrateInfoVisibilityProperty, value);
            }
        }

        public Visibility AudioBitrateInfoVisibility
        {
            get
            {
                Visibility result = Visibility.Collapsed;

                result = (Visibility)this.GetValue(AudioBitrateInfoVisibilityProperty);

                return result;
            }
            set
            {
                this.SetValue(AudioBitrateInfoVisibilityProperty, value);
            }
        }

        public Visibility FormatInfoVisibility
        {
            get
            {
                Visibility result = Visibility.Collapsed;

                result = (Visibility)this.GetValue(FormatInfoVisibilityProperty);

                return result;
            }
            set
            {
                this.SetValue(FormatInfoVisibilityProperty, value);
            }
        }

        public Visibility ChannelInfoVisibility
        {
            get
            {
                Visibility result = Visibility.Collapsed;

                result = (Visibility)this.GetValue(ChannelInfoVisibilityProperty);

                return result;
            }
            set
            {
                this.SetValue(ChannelInfoVisibilityProperty, value);
            }
        }

        public Visibility VideoInputInfoVisibility
        {
            get
            {
                Visibility result = Visibility.Collapsed;

                result = (Visibility)this.GetValue(VideoInputInfoVisibilityProperty);

                return result;
            }
            set
            {
                this.SetValue(VideoInputInfoVisibilityProperty, value);
            }
        }

        public Visibility CodecInfoVisibility
        {
            get
            {
                Visibility result = Visibility.Collapsed;

                result = (Visibility)this.GetValue(CodecInfoVisibilityProperty);

                return result;
            }
            set
            {
                this.SetValue(CodecInfoVisibilityProperty, value);
            }
        }

        public Visibility CodecFormatInfoVisibility
        {
            get
            {
                Visibility result = Visibility.Collapsed;

                result = (Visibility)this.GetValue(CodecFormatInfoVisibilityProperty);

                return result;
            }
            set
            {
                this.SetValue(CodecFormatInfoVisibilityProperty, value);
            }
        }

        /// <summary>
        /// Runs each time a template is applied, which can happen more than once. Every run resets
        /// placement, offset and style on the same menu and installs it again as ContextMenu. That
        /// replaces any ContextMenu assigned in XAML or code before the template was applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Right placement puts the menu's left edge at the target's right edge, and the offset
            // pushes it 5 device-independent pixels further right. This only lines up with the
            // button because OnClick sets the button as PlacementTarget.
            m_cm.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
            m_cm.HorizontalOffset = 5;

            // FindResource searches this element's resources, then its ancestors and the
            // application, and throws if the key is not found. If the resource is found but is not
            // a Style, the as-cast yields null and the menu keeps its current style.
            Style cmstyle = this.FindResource("StyleContextMenuVideoInfo") as Style;
            if (cmstyle != null)
            {
                m_cm.Style = cmstyle;
            }

            // Once the menu is assigned to ContextMenu, WPF's context-menu service can also open
            // it on right-click, alongside the left-click toggle in OnClick.
            this.ContextMenu = m_cm;

            base.OnApplyTemplate();
        }
        /// <summary>
        /// Toggles the menu on each click: a closed menu opens and an open one closes. A null
        /// ContextMenu skips the toggle. base.OnClick runs in every case, so Click handlers and any
        /// Command fire on both opening and closing clicks.
        /// </summary>
        protected override void OnClick()
        {
            if (this.ContextMenu != null)
            {
                // The branch is chosen by the menu's IsVisible, not by its IsOpen value.
                if (!this.ContextMenu.IsVisible)
                {
                    // A ContextMenu opened by setting IsOpen directly has no placement target
                    // unless one is assigned. The Right placement and offset set in
                    // OnApplyTemplate are measured against this target.
                    this.ContextMenu.PlacementTarget = this;
                    this.ContextMenu.IsOpen = true;
                }
                else
                {
                    // Closing only clears IsOpen; PlacementTarget stays set for the next opening.
                    this.ContextMenu.IsOpen = false;
                }
            }
            // Raises Click and executes Command after the menu has been toggled, so handlers
            // already see the new IsOpen value.
            base.OnClick();
        }
    }
}
