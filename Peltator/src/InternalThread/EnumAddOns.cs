/*
 * Adds reflection-based lookups for enum members: each Get* extension finds the field for an enum
 * value by its name and reads the first matching attribute from it, falling back to a default when
 * the member carries none. KeyAndValueAttribute and NumericValueAttribute carry the data that
 * GetKeyValuePair and GetNumericValue read back. BetweenEnums tests whether an enum value falls
 * inside an inclusive range. It first widens all three values to a common 64-bit type, then puts
 * the bounds in order with SwitchIfGreater. EnumEx returns an enum type's values in reverse order.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace InternalThread
{
    /// <summary>
    /// Attaches a string key and a string value to an enum member; GetKeyValuePair reads the pair
    /// back.
    /// </summary>
    class KeyAndValueAttribute : Attribute
    {
        public KeyValuePair<string, string> KeyAndValue { get; protected set; }
        public KeyAndValueAttribute(string key, string value)
        {
            KeyAndValue = new KeyValuePair<string, string>(key, value);
        }
    }

    /// <summary>
    /// Attaches a double to an enum member; GetNumericValue reads it back.
    /// </summary>
    class NumericValueAttribute : Attribute
    {
        #region Properties

        public double NumericValue { get; protected set; }

        #endregion

        #region Constructors

        public NumericValueAttribute(double value)
        {
            NumericValue = value;
        }

        #endregion
    }

    static class ExtentedEnumMethods
    {
        internal static string GetStringValue(this Enum value)
        {
            Type type = value.GetType();
            // Looks up the field by the name that ToString produces for the value, and the
            // attributes below are read from that field.
            FieldInfo fieldInfo = type.GetField(value.ToString());
            StringValueAttribute[] attribs
               = (StringValueAttribute[])fieldInfo.GetCustomAttributes(
                                 typeof(StringValueAttribute), false);
            // Only the first attribute found is used, and an unmarked member yields an empty
            // string.
            return attribs.Length > 0 ? attribs[0].StringValue : string.Empty;
        }

        internal static KeyValuePair<string, string> GetKeyValuePair(this Enum value)
        {
            Type type = value.GetType();
            FieldInfo fieldInfo = type.GetField(value.ToString());
            KeyAndValueAttribute[] attribs
                = (KeyAndValueAttribute[])fieldInfo.GetCustomAttributes(typeof(KeyAndValueAttribute), false);
            // Starts from the default pair, whose Key and Value are both null, and keeps it when
            // the member is unmarked.
            KeyValuePair<string, string> kvp = new KeyValuePair<string, string>(); ;
            if (attribs.Length > 0) { kvp = attribs[0].KeyAndValue; }
            return kvp;
        }

        internal static double GetNumericValue(this Enum value)
        {
            Type type = value.GetType();
            FieldInfo fieldInfo = type.GetField(value.ToString());

            NumericValueAttribute[] attribs
               = (NumericValueAttribute[])fieldInfo.GetCustomAttributes(
                                 typeof(NumericValueAttribute), false);
            // An unmarked member yields 0, so the result can't tell an unmarked member from one
            // marked with 0.
            return attribs.Length > 0 ? attribs[0].NumericValue : 0;
        }

        internal static bool GetBooleanValue(this Enum value)
        {
            Type type = value.GetType();
            FieldInfo fieldInfo = type.GetField(value.ToString());

            BooleanValueAttribute[] attribs
               = (BooleanValueAttribute[])fieldInfo.GetCustomAttributes(
                                 typeof(BooleanValueAttribute), false);
            // An unmarked member yields false.
            return attribs.Length > 0 && attribs[0].BooleanValue;
        }
        /*=========================================================================*/
        /// Whether enum is between starting and ending values
        /// 
        /// Enum currentValue
        /// Enum minimum
        /// Enum maximum
        internal static bool BetweenEnums<T>(this T currEnum, T minEnum, T maxEnum) where T : struct
        {
            // A struct that is not an enum, such as int, is rejected with false rather than
            // compared.
            if (!typeof(T).IsEnum)
            {
                return false;
            }
            Type T1_type = currEnum.GetType();
            Type underly_type = Enum.GetUnderlyingType(T1_type);

            ulong long_curVal;
            // Unsigned underlying types go through ulong and signed ones through long, so each
            // value converts without losing its sign or range.
            ulong long_minVal; ulong long_maxVal;
            // ulong, uint, ushort, byte and char
            if (underly_type == typeof(ulong) || underly_type == typeof(uint) ||
                underly_type == typeof(ushort) || underly_type == typeof(byte) ||
                underly_type == typeof(char))
            {
                // cast to ulong
                long_curVal = (ulong)Convert.ChangeType(currEnum, typeof(ulong));
                long_minVal = (ulong)Convert.ChangeType(minEnum, typeof(ulong));
                long_maxVal = (ulong)Convert.ChangeType(maxEnum, typeof(ulong));
                // Bounds may be given in either order: for current 5, min 10 and max 2 they are
                // swapped to 2..10, and the inclusive test returns true.
                SwitchIfGreater(ref long_minVal, ref long_maxVal);
                return (long_curVal >= long_minVal && long_curVal <= long_maxVal);

            }
            else
            {
                // cast to long
                long long_curVal2 = (long)Convert.ChangeType(currEnum, typeof(long));
                long long_minVal2 = (long)Convert.ChangeType(minEnum, typeof(long));
                long long_maxVal2 = (long)Convert.ChangeType(maxEnum, typeof(long));
                SwitchIfGreater(ref long_minVal2, ref long_maxVal2);
                return (long_curVal2 >= long_minVal2 && long_curVal2 <= long_maxVal2);
            }
        }
        /*=========================================================================*/
        /// Attempts to ensure starting value is not greater than ending value
        /// 
        /// T comparable value
        /// T comparable value
        private static void SwitchIfGreater<T>(ref T minValue, ref T maxValue) where T : IComparable<T>
        {
            // Swaps only when min compares greater, so equal bounds stay as they are.
            if (minValue.CompareTo(maxValue) > 0)
            {
                T holdMin = minValue;
                minValue = maxValue;
                maxValue = holdMin;
            }
        }
    }
    /*=========================================================================*/
    static class EnumEx
    {
        /// <summary>
        /// Enum.GetValues sorts values by their unsigned magnitude, so after reversing the largest
        /// comes first; a type that is not an enum makes GetValues throw ArgumentException.
        /// </summary>
        internal static Array ReverseEnum(Type myType)
        {
            Array TypeHoldArray = Enum.GetValues(myType);
            Array.Reverse(TypeHoldArray);
            return TypeHoldArray;
        }
    }
}
