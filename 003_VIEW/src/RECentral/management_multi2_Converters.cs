/*
 * Converts values shown on a file-management page into labels, visibilities, widths, templates and
 * styles. Localized text comes from application resources looked up by key through
 * Application.Current.TryFindResource, so a missing key yields null rather than an exception. Most
 * converters choose their behaviour from the converter parameter, either as an integer code or as
 * a string to compare with the bound value. The template selector reads the file type from a
 * FileInfoViewModel's Group, and the style selector reads a grid-view flag on the CRecMain
 * singleton's management page view model. Conversions are one-way, and each ConvertBack returns
 * null.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;
using VIEWMODELS.VIEWMODEL;

namespace RECentral
{
    /// <summary>
    /// Prefixes the bound value with a localized field title chosen by the integer parameter,
    /// giving "&lt;title&gt; &lt;value&gt;". A null value becomes an empty string first, so in that
    /// case the result ends with the space.
    /// </summary>
    [ValueConversion(typeof(string), typeof(string))]
    public class TitleConverter : IValueConverter
    {
        /// <summary>The converter parameter: which title goes before the value.</summary>
        public enum ConverterType
        {
            Type,
            FileFormat,
            Title,
            Description,
            Game,
            Category,
            FileSize,
            Length,
            EditStatus,
            ShareStatus,
            CreateDate,
            ModifyDate,
            EquipmentInfoShare
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType != typeof(System.String)) { return null; }
            // A null parameter returns the integer 0, not a string; a target type other than
            // string returns null.
            if (parameter == null) { return 0; }

            // The parameter is matched against ConverterType by numeric position, so a parameter
            // of 6 selects FileSize. Reordering the enum changes which label every existing
            // parameter shows.
            int nParameter = System.Convert.ToInt32(parameter);
            string RetString = "";

            if (value == null)
                value = "";

            switch (nParameter)
            {
                case (int)ConverterType.Type:
                    RetString = Application.Current.TryFindResource("LAB_GROUP_TYPE_VIDEO") as string;
                    break;

                case (int)ConverterType.FileFormat:
                    RetString = Application.Current.TryFindResource("LAB_FILE_FORMAT") as string;
                    break;

                case (int)ConverterType.Title:
                    RetString = Application.Current.TryFindResource("LAB_TITLE") as string;
                    break;

                case (int)ConverterType.Description:
                    RetString = Application.Current.TryFindResource("LAB_DESCRIPTION") as string;
                    break;

                case (int)ConverterType.Game:
                    RetString = Application.Current.TryFindResource("LAB_GAME_GROUP") as string;
                    break;

                case (int)ConverterType.Category:
                    RetString = Application.Current.TryFindResource("LAB_CATEGORY") as string;
                    break;

                case (int)ConverterType.FileSize:
                    RetString = Application.Current.TryFindResource("LAB_FILE_SIZE") as string;
                    break;

                case (int)ConverterType.Length:

                    RetString = Application.Current.TryFindResource("LAB_TIME_DURATION") as string;
                    break;

                case (int)ConverterType.EditStatus:

                    RetString = Application.Current.TryFindResource("LAB_EDIT_STATUS") as string;
                    break;

                case (int)ConverterType.ShareStatus:

                    RetString = Application.Current.TryFindResource("LAB_SHARE_STATUS") as string;
                    break;

                case (int)ConverterType.CreateDate:

                    RetString = Application.Current.TryFindResource("LAB_CREATE_DATE") as string;
                    break;

                case (int)ConverterType.ModifyDate:

                    RetString = Application.Current.TryFindResource("LAB_MODIFY_DATE") as string;
                    break;

                // This case returns the shared-status label alone and drops the bound value.
                case (int)ConverterType.EquipmentInfoShare:
                    return Application.Current.TryFindResource("LAB_STATUS_SHARED") as string;
            }

            // A number outside the enum leaves RetString empty, and a resource key that is not
            // found leaves it null, which string concatenation treats as empty. Either way the
            // result is a space followed by the value.
            return RetString + " " + value;
        }

        public object ConvertBack(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Shows the element when the string parameter equals the bound string exactly, case included.
    /// Otherwise it returns Hidden, which keeps the element's layout space, unlike Collapsed.
    /// </summary>
    [ValueConversion(typeof(string), typeof(Visibility))]
    public class GroupTypeSelectorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            // Type mismatches return the integer 0 instead of a Visibility; a null value has
            // already returned null before these checks.
            if (targetType != typeof(Visibility)) { return 0; }
            if (value.GetType() != typeof(System.String)) { return 0; }
            if (parameter.GetType() != typeof(string)) { return 0; }

            string ParamString = parameter.ToString();
            string valueString = value.ToString();

            if (ParamString.Equals(valueString))
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Hidden;
            }
        }

        public object ConvertBack(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Replaces one of five sort keys, such as "Sort.Date", with its localized label. Any other
    /// string passes through unchanged, and a key whose resource is not found becomes null.
    /// </summary>
    [ValueConversion(typeof(string), typeof(string))]
    public class GroupTypeStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            if (targetType != typeof(System.String)) { return 0; }
            if (value.GetType() != typeof(System.String)) { return 0; }

            string valueString = (string)value;

            switch (valueString)
            {
                case "Sort.Date":
                    valueString = Application.Current.TryFindResource("LAB_GROUP_BY_DATE") as string;
                    break;

                case "Sort.Name":
                    valueString = Application.Current.TryFindResource("LAB_GROUP_BY_NAME") as string;
                    break;

                case "Sort.Type":
                    valueString = Application.Current.TryFindResource("LAB_GROUP_BY_TYPE") as string;
                    break;

                case "Sort.Size":
                    valueString = Application.Current.TryFindResource("LAB_GROUP_BY_SIZE") as string;
                    break;

                case "Sort.Length":
                    valueString = Application.Current.TryFindResource("LAB_GROUP_BY_LENGTH") as string;
                    break;
            }

            return valueString;
        }

        public object ConvertBack(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Chooses a tile template from the file type on the item's Group: Video, Image and Other map
    /// to the video, image and folder templates. Items that are not a FileInfoViewModel, and file
    /// types outside those three, fall back to VideoTemplate.
    /// </summary>
    public class TileTemplateSelector : DataTemplateSelector
    {
        public DataTemplate VideoTemplate { get; set; }
        public DataTemplate FolderTemplate { get; set; }
        public DataTemplate ImageTemplate { get; set; }

        public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            FileInfoViewModel fileInfo = item as FileInfoViewModel;

            if (fileInfo != null)
            {
                switch (fileInfo.Group.TypeofFile)
                {
                    case VIEW.PAGE.GROUP.GroupDescription.FileType.Video:
                        {
                            return VideoTemplate;
                        }

                    case VIEW.PAGE.GROUP.GroupDescription.FileType.Image:
                        {
                            return ImageTemplate;
                        }

                    case VIEW.PAGE.GROUP.GroupDescription.FileType.Other:
                        {
                            return FolderTemplate;
                        }
                }
            }

            return VideoTemplate;
        }
    }

    /// <summary>
    /// Gives each list item container the "ItemStyle" style in grid view and "TileMarginStyle"
    /// otherwise. Both are looked up from the owning ListView's resources and its ancestors, and
    /// FindResource throws if the key is not found. The view-mode flag is read from the singleton
    /// each time a style is selected.
    /// </summary>
    public class ListViewItemStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            ListView listView;
            listView = System.Windows.Controls.ItemsControl.ItemsControlFromItemContainer(container) as ListView;
            listView.ItemContainerGenerator.IndexFromContainer(container);

            if (CRecMain.Singleton.vmManagementPage.bIsGridViewType)
            {
                return ((Style)listView.FindResource("ItemStyle"));
            }
            else
            {
                return ((Style)listView.FindResource("TileMarginStyle"));
            }
        }
    }

    /// <summary>
    /// Maps an upload state, given as the bound value, and a UI part, given as the parameter, to
    /// that part's visibility. Both are parsed from their text as integers and cast to the private
    /// enums. State counts from 0 while Unit counts from 1, so parameter 1 means ProcessBar and 8
    /// means ImageStop.
    /// </summary>
    public class State2VisibilityConvert : IValueConverter
    {
        enum State
        {
            Normal = 0, Uploading, WaitingUpload,
            UploadFail, UploadComplete, UploadStop, MultiSelected
        }

        enum Unit
        {
            ProcessBar = 1, ShareButton, StopButton, ReStartButton, CancelButton, Info_Box_Message, ImageNotStop, ImageStop
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Unit target = (Unit)int.Parse(parameter.ToString());
            State state = (State)int.Parse(value.ToString());
            // Traced through the table: value 1 (Uploading) with parameter 2 (ShareButton) gives
            // Collapsed, value 1 with parameter 1 (ProcessBar) gives Visible, and value 3
            // (UploadFail) with parameter 6 (Info_Box_Message) gives Visible. A parameter outside
            // Unit falls to each default branch, and a value outside State returns null.
            switch (state)
            {
                case State.Normal:
                case State.UploadComplete:
                case State.MultiSelected:
                    switch (target)
                    {
                        case Unit.ShareButton:
                        case Unit.ImageNotStop:
                            return System.Windows.Visibility.Visible;
                        default:
                            return System.Windows.Visibility.Collapsed;
                    }
                case State.Uploading:
                    switch (target)
                    {
                        case Unit.ShareButton:
                        case Unit.ReStartButton:
                        case Unit.CancelButton:
                            return System.Windows.Visibility.Collapsed;
                        default:
                            return System.Windows.Visibility.Visible;
                    }
                // Differs from Uploading only in hiding the info message box; the progress bar,
                // stop button and both image parts stay visible.
                case State.WaitingUpload:
                    switch (target)
                    {
                        case Unit.ShareButton:
                        case Unit.ReStartButton:
                        case Unit.CancelButton:
                        case Unit.Info_Box_Message:
                            return System.Windows.Visibility.Collapsed;
                        default:
                            return System.Windows.Visibility.Visible;
                    }
                case State.UploadFail:
                    switch (target)
                    {
                        case Unit.ReStartButton:
                        case Unit.CancelButton:
                        case Unit.Info_Box_Message:
                            return System.Windows.Visibility.Visible;
                        default:
                            return System.Windows.Visibility.Collapsed;
                    }
                // A stopped upload keeps the progress bar and offers restart and cancel; the stop
                // button, share button, message box and both image parts are hidden.
                case State.UploadStop:

                    switch (target)
                    {
                        case Unit.ProcessBar:
                        case Unit.ReStartButton:
                        case Unit.CancelButton:
                            return System.Windows.Visibility.Visible;
                        default:
                            return System.Windows.Visibility.Collapsed;
                    }
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Shows the element only when the bound UI_MODE equals the mode whose number is given as the
    /// parameter. Every other case yields Hidden, including a wrong target type, a null or
    /// non-UI_MODE value, or a missing parameter.
    /// </summary>
    [ValueConversion(typeof(UI_MODE), typeof(Visibility))]
    public class TopLayerUiModeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType != typeof(Visibility))
                return Visibility.Hidden;

            if (value == null || value.GetType() != typeof(UI_MODE))
                return Visibility.Hidden;

            if (parameter == null)
                return Visibility.Hidden;

            // The parameter goes through Convert.ToInt16 before the cast, so a string such as "2"
            // works and a non-numeric string throws.
            UI_MODE cond = (UI_MODE)System.Convert.ToInt16(parameter);
            UI_MODE state = (UI_MODE)value;

            if (cond.Equals(state))
                return Visibility.Visible;
            else
                return Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Scales a bound double width by a factor taken from the parameter text minus its last
    /// character. The remaining number is used as a plain multiplier, so "0.5" followed by one more
    /// character turns 400 into 200.
    /// </summary>
    [ValueConversion(typeof(Double), typeof(Double))]
    public class WidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;

            // The early returns differ in type: null for a null value, the integer 0 for a
            // non-double target, and 0.0 for a non-double value or a missing parameter.
            if (targetType != typeof(Double)) { return 0; }

            if (value.GetType() != typeof(Double)) { return 0.0; }

            if (parameter == null) { return 0.0; }

            string ParamString = parameter.ToString();

            // The number is parsed with the binding culture's number format, so its decimal
            // separator must match that culture. A one-character parameter leaves an empty string,
            // which throws.
            double result_percentage = double.Parse(ParamString.Substring(0, ParamString.Length - 1), culture.NumberFormat);

            double result_Width = (Double)value * result_percentage;

            return result_Width;
        }

        public object ConvertBack(object o, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
