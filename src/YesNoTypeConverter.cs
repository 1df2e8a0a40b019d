/*
 * Converts bools to and from the words Yes and No, falling back to BooleanConverter for other
 * target types and any other input.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace EmuLaunch
{
    /// <summary>
    /// Shows a bool as "Yes" or "No" and reads either word back.
    /// </summary>
    class YesNoTypeConverter : BooleanConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type t)
        {
            if (t == typeof(string) && value is bool)
                return (bool)value ? "Yes" : "No";
            return base.ConvertTo(context, culture, value, t);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string s = value as string;
            // ToLower makes the match case-insensitive, so "YES" and "No" both convert; any other
            // string, such as "true", goes to the base converter.
            if (s != null && s.ToLower() == "yes")
                return true;
            if (s != null && s.ToLower() == "no")
                return false;
            return base.ConvertFrom(context, culture, value);
        }
    }
}
