/*
 * Converts enum values to and from strings, preferring a DescriptionAttribute's text over the
 * member name.
 */
using System;
using System.ComponentModel;
using System.Reflection;

// If you use [System.ComponentModel.Description("SomeString!")] attributes, those will be picked
// up and used when parsing and retrieving strings.
public class EnumUtils
{
    public static T GetEnum<T>(string str, StringComparison comparisonType)
    {
        Type enumType = typeof(T);
        Array arr = Enum.GetValues(enumType);

        // Scans every value in order, so the first match wins when several share a string; with no
        // match it throws ArgumentException.
        foreach (T enumVal in arr)
        {
            if (GetString<T>(enumVal).Equals(str, comparisonType))
            {
                return enumVal;
            }
        }

        throw new ArgumentException(string.Format("EnumUtils.GetEnum() - {0} has no matching value in enum {1}", str, enumType));
    }

    public static string GetString<T>(T enumVal)
    {
        string s = enumVal.ToString();

        // The field is found by the ToString name, so a value with no field of that name, such as
        // an undefined number, makes GetField return null and this line throw
        // NullReferenceException.
        DescriptionAttribute[] attributes = (DescriptionAttribute[])enumVal.GetType().GetField(s).GetCustomAttributes(typeof(DescriptionAttribute), false);
        if (attributes.Length > 0)
        {
            return attributes[0].Description;
        }

        return s;
    }
}
