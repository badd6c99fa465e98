/*
 * Sorts a file or directory record into display groups by the first character of its name, its
 * extension type, how long ago it was modified, its size and its duration. Each GroupDescription
 * constructor works out all five labels once and keeps them in properties that only the class
 * itself can set; the type step also records a FileType. The label text comes from application
 * resources. The lazily created GroupString singleton looks that text up once and holds it in five
 * small structs, one per grouping. The page class also gets an upload-state enum here.
 */
#region

using DorteRo.Database;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

#endregion

namespace VIEW.PAGE
{
    /// <summary>
    /// CManagementPage.xaml 的互動邏輯
    /// </summary>
    public partial class CManagementPage : Page
    {
        /// <summary>
        /// States an upload entry can be in, with MultiSelected as one more value of the same enum.
        /// </summary>
        public enum EnumUploadstate
        {
            Normal,
            Uploading,
            WaitingUpload,
            UploadFail,
            UploadComplete,
            UploadStop,
            MultiSelected
        }
    }


}

namespace VIEW.PAGE.GROUP
{
    public class GroupDescription
    {
        #region Fields

        /// <summary>
        /// Extensions are stored in upper case with their leading dot, and the lookups below ignore
        /// case, so ".mp4" also counts as video.
        /// </summary>
        private static string[] VideoExtensions = { ".AVI", ".MP4", ".TS", ".WMV" };
        private static string[] ImageExtensions = { ".PNG", ".JPG", ".JPEG", ".BMP", ".GIF" };

        public enum FileType
        {
            Video,
            Image,
            Other
        }

        #endregion

        /// <summary>
        /// Each label comes from one field of the record alone, and TypeofFile is set as a side
        /// effect of the Type step.
        /// </summary>
        public GroupDescription(DbFile file)
        {
            Name = GetNameGroup(file.FileName);
            Type = GetTypeGroup(file.Extension);
            Date = GetDateGroup(file.FileLastModifyTime);
            Size = GetSizeGroup(file.FileSize);
            Length = GetLengthGroup(file.Duration);
        }

        /// <summary>
        /// Dir group
        /// </summary>
        public GroupDescription(DbDirectory dir)
        {
            // Every ".//" is removed before the first character is read, so ".//clips" groups by
            // 'c' under A_H. Passing "" gives a directory the Other type and FileType.Other, size
            // 0 puts it in Tiny, and duration 0 puts it in the name group's Other label.
            Name = GetNameGroup(dir.DirectoryPath.Replace(".//", ""));
            Type = GetTypeGroup("");
            Date = GetDateGroup(dir.DirectoryLastModifyTime);
            Size = GetSizeGroup(0L);
            Length = GetLengthGroup(0L);
        }

        #region Properties

        public string Name { get; private set; }

        public string Type { get; private set; }

        public string Date { get; private set; }

        public string Size { get; private set; }

        public string Length { get; private set; }

        public FileType TypeofFile { get; private set; }

        #endregion

        /// <summary>
        /// Only the first character counts: '0'-'9' gives Digit, 'A'-'H' or 'a'-'h' gives A_H,
        /// 'I'-'P' or 'i'-'p' gives I_P, and 'Q'-'Z' or 'q'-'z' gives Q_Z. Null, empty and any
        /// other first character keep Other; for example "movie.mp4" starts with 'm' (109) and
        /// gives I_P.
        /// </summary>
        private string GetNameGroup(string strName)
        {
            string strResult = GroupString.Singleton.Name.Other;
            if (!string.IsNullOrEmpty(strName))
            {
                // Convert.ToInt32 on a char gives its UTF-16 code, so letters outside ASCII, such
                // as accented ones, fall outside every range and stay Other.
                int y = Convert.ToInt32(strName[0]);

                if ((48 <= y) && (y <= 57))
                {
                    strResult = GroupString.Singleton.Name.Digit;
                }
                else if (((65 <= y) && (y <= 72)) || ((97 <= y) && (y <= 104)))
                {
                    strResult = GroupString.Singleton.Name.A_H;
                }
                else if (((73 <= y) && (y <= 80)) || ((105 <= y) && (y <= 112)))
                {
                    strResult = GroupString.Singleton.Name.I_P;
                }
                else if (((81 <= y) && (y <= 90)) || ((113 <= y) && (y <= 122)))
                {
                    strResult = GroupString.Singleton.Name.Q_Z;
                }
            }
            return strResult;
        }

        static bool IsVideoFile(string strExt)
        {
            return VideoExtensions.Contains(strExt, StringComparer.OrdinalIgnoreCase);
        }

        static bool IsImageFile(string strExt)
        {
            return ImageExtensions.Contains(strExt, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Any extension that is not video or image gets the name group's Other text, since the
        /// Type labels cover only Video and Image.
        /// </summary>
        private string GetTypeGroup(string strType)
        {
            string strResult = "";
            if (IsVideoFile(strType))
            {
                strResult = GroupString.Singleton.Type.Video;
                TypeofFile = FileType.Video;
            }
            else if (IsImageFile(strType))
            {
                strResult = GroupString.Singleton.Type.Image;
                TypeofFile = FileType.Image;
            }
            else
            {
                strResult = GroupString.Singleton.Name.Other;
                TypeofFile = FileType.Other;
            }
            return strResult;
        }

        private string GetDateGroup(DateTime dtime)
        {
            string strResult = "";
            // Days is the whole-day part of the span, cut down rather than rounded: 6 days 23
            // hours gives 6 and so LastWeek. A modify time in the future gives a negative count
            // and lands in Today.
            TimeSpan tspan = DateTime.Now - dtime;
            if (tspan.Days < 1)
            {
                strResult = GroupString.Singleton.Date.Today;
            }
            else if (tspan.Days <= 7)
            {
                strResult = GroupString.Singleton.Date.LastWeek;
            }
            else if (tspan.Days <= 31)
            {
                strResult = GroupString.Singleton.Date.Month;
            }
            else if (tspan.Days <= 365)
            {
                strResult = GroupString.Singleton.Date.Year;
            }
            else
            {
                strResult = GroupString.Singleton.Date.Ago;
            }
            return strResult;
        }

        /// <summary>
        /// The bounds include their end value: up to 10240 is Tiny, 102400 Small, 1024000 Medium,
        /// 16384000 Large, 131072000 Huge, and anything larger is Giganti. For example 50000 gives
        /// Small, and zero or negative values give Tiny.
        /// </summary>
        private string GetSizeGroup(long lSize)
        {
            string strResult = "";
            if (lSize <= 10 * 1024)
            {
                strResult = GroupString.Singleton.Size.Tiny;
            }
            else if (lSize <= 100 * 1024)
            {
                strResult = GroupString.Singleton.Size.Small;
            }
            else if (lSize <= 1000 * 1024)
            {
                strResult = GroupString.Singleton.Size.Medium;
            }
            else if (lSize <= 16000 * 1024)
            {
                strResult = GroupString.Singleton.Size.Large;
            }
            else if (lSize <= 128000 * 1024)
            {
                strResult = GroupString.Singleton.Size.Huge;
            }
            else
            {
                strResult = GroupString.Singleton.Size.Giganti;
            }
            return strResult;
        }

        /// <summary>
        /// Uses the same bounds as GetSizeGroup with the Length labels instead. Zero and anything
        /// above 131072000 both map to the name group's Other label, while a negative value falls
        /// in VeryShort.
        /// </summary>
        private string GetLengthGroup(long lDuration)
        {
            string strResult = "";
            if (0 == lDuration)
            {
                strResult = GroupString.Singleton.Name.Other;
            }
            else if (lDuration <= 10 * 1024)
            {
                strResult =  GroupString.Singleton.Length.VeryShort;
            }
            else if (lDuration <= 100 * 1024)
            {
                strResult = GroupString.Singleton.Length.Short;
            }
            else if (lDuration <= 1000 * 1024)
            {
                strResult = GroupString.Singleton.Length.Medium;
            }
            else if (lDuration <= 16000 * 1024)
            {
                strResult =  GroupString.Singleton.Length.Long;
            }
            else if (lDuration <= 128000 * 1024)
            {
                strResult = GroupString.Singleton.Length.VeryLong;
            }
            else
            {
                strResult = GroupString.Singleton.Name.Other;
            }
            return strResult;
        }
    }

    /// <summary>
    /// 群組名稱字串集合.
    /// </summary>
    struct Name
    {
        public string Digit;
        public string A_H;
        public string I_P;
        public string Q_Z;
        public string Other;

        /// <summary>
        /// TryFindResource returns null for a missing key, and the as-cast gives null for a
        /// resource that is not a string. So any field here may be null, and the matching group
        /// label would then be null too.
        /// </summary>
        public Name(Application ap)
        {
            Digit = ap.TryFindResource("LAB_GROUP_NAME_DIGIT") as string;
            A_H = ap.TryFindResource("LAB_GROUP_NAME_A_H") as string;
            I_P = ap.TryFindResource("LAB_GROUP_NAME_I_P") as string;
            Q_Z = ap.TryFindResource("LAB_GROUP_NAME_Q_Z") as string;
            Other = ap.TryFindResource("LAB_GROUP_OTHER") as string;
        }
    }

    /// <summary>
    /// 群組類型字串集合.
    /// </summary>
    struct Type
    {
        public string Video;
        public string Image;

        /// <summary>
        /// Same lookup as Name; a missing or non-string resource leaves the field null.
        /// </summary>
        public Type(Application ap)
        {
            Video = ap.TryFindResource("LAB_VIDEOS") as string;
            Image = ap.TryFindResource("LAB_PHOTOS") as string;
        }
    }

    /// <summary>
    /// 群組日期字串集合.
    /// </summary>
    struct Date
    {
        public string Today;
        public string LastWeek;
        public string Month;
        public string Year;
        public string Ago;

        /// <summary>
        /// Same lookup as Name; a missing or non-string resource leaves the field null.
        /// </summary>
        public Date(Application ap)
        {
            Today = ap.TryFindResource("LAB_GROUP_DATE_TODAY") as string;
            LastWeek = ap.TryFindResource("LAB_GROUP_DATE_LASTWEEK") as string;
            Month = ap.TryFindResource("LAB_GROUP_DATE_MONTH") as string;
            Year = ap.TryFindResource("LAB_GROUP_DATE_YEAR") as string;
            Ago = ap.TryFindResource("LAB_GROUP_DATE_LONG_TIME_AGO") as string;
        }
    }

    /// <summary>
    /// 群組大小字串集合.
    /// </summary>
    struct Size
    {
        public string Tiny;
        public string Small;
        public string Medium;
        public string Large;
        public string Huge;
        public string Giganti;

        /// <summary>
        /// Same lookup as Name; a missing or non-string resource leaves the field null.
        /// </summary>
        public Size(Application ap)
        {
            Tiny = ap.TryFindResource("LAB_GROUP_SIZE_TINY") as string;
            Small = ap.TryFindResource("LAB_GROUP_SIZE_SMALL") as string;
            Medium = ap.TryFindResource("LAB_GROUP_SIZE_MEDIUM") as string;
            Large = ap.TryFindResource("LAB_GROUP_SIZE_LARGE") as string;
            Huge = ap.TryFindResource("LAB_GROUP_SIZE_HUGE") as string;
            Giganti = ap.TryFindResource("LAB_GROUP_SIZE_GIGANTI") as string;
        }
    }

    /// <summary>
    /// 群組長度字串集合.
    /// </summary>
    struct Length
    {
        public string VeryShort;
        public string Short;
        public string Medium;
        public string Long;
        public string VeryLong;

        /// <summary>
        /// Same lookup as Name; a missing or non-string resource leaves the field null.
        /// </summary>
        public Length(Application ap)
        {
            VeryShort = ap.TryFindResource("LAB_GROUP_LENGTH_VERY_SHORT") as string;
            Short = ap.TryFindResource("LAB_GROUP_LENGTH_SHORT") as string;
            Medium = ap.TryFindResource("LAB_GROUP_LENGTH_MEDIUM") as string;
            Long = ap.TryFindResource("LAB_GROUP_LENGTH_LONG") as string;
            VeryLong = ap.TryFindResource("LAB_GROUP_LENGTH_VERY_LONG") as string;
        }
    }

    /// <summary>
    /// Holds one copy of every label set, read from the application resources when the singleton is
    /// first built; later changes to those resources are not picked up.
    /// </summary>
    class GroupString
    {
        #region Singleton

        /// <summary>
        /// volatile together with the lock gives double-checked creation. The outer null test skips
        /// locking once the instance exists, and the inner test stops two threads from both
        /// constructing it.
        /// </summary>
        private static volatile GroupString m_objInstance = null;
        private static object m_objInstanceLock = new object();

        public static GroupString Singleton
        {
            get
            {
                if (m_objInstance == null)
                {
                    lock (m_objInstanceLock)
                    {
                        if (m_objInstance == null)
                        {
                            m_objInstance = new GroupString();
                        }
                    }
                }
                return m_objInstance;
            }
        }

        #endregion

        /// <summary>
        /// Field initializers run during construction, so Application.Current must be non-null at
        /// the first Singleton access, or the struct constructors throw NullReferenceException.
        /// </summary>
        private Name m_objName = new Name(Application.Current);

        /// <summary>
        /// This getter and the ones below return struct copies, so callers cannot change the stored
        /// labels.
        /// </summary>
        public Name Name
        {
            get { return m_objName; }
        }

        private Type m_objType = new Type(Application.Current);

        public Type Type
        {
            get { return m_objType; }
        }

        private Date m_objDate = new Date(Application.Current);

        public Date Date
        {
            get { return m_objDate; }
        }

        private Size m_objSize = new Size(Application.Current);

        public Size Size
        {
            get { return m_objSize; }
        }

        private Length m_objLength = new Length(Application.Current);

        public Length Length
        {
            get { return m_objLength; }
        }
    }
}
