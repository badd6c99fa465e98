using System;
using System.ComponentModel;
using System.Reflection;

namespace InfoTracker
{
    /// <summary>
    /// Text of an enum value: its [Description] when it has one, else its name.
    /// Registry value names and resource keys are kept this way.
    /// </summary>
    public static class EnumHelper
    {
        public static string GetDescription(this Enum eValue)
        {
            if (eValue == null)
                return string.Empty;

            string strName = eValue.ToString();
            FieldInfo field = eValue.GetType().GetField(strName);
            if (field != null)
            {
                DescriptionAttribute attr = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;
                if (attr != null)
                    return attr.Description;
            }
            return strName;
        }

        /// <summary>eValue: an enum value, also boxed (as Enum.GetValues gives them).</summary>
        public static string GetEnumDescription(object eValue)
        {
            return GetDescription(eValue as Enum);
        }
    }
}
