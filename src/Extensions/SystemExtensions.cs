using System;
using System.Collections.Generic;
using System.Globalization;

namespace Extensions.System
{
    /// <summary>
    /// Extension methods for numbers, strings, dates and arrays.
    /// </summary>
    public static class SystemExtensions
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Divides without integer truncation; 3 divided by 4 gives 0.75.
        /// </summary>
        public static float DivideAsFloat(this int dividend, int divisor)
        {
            return (float)dividend / divisor;
        }

        /// <summary>
        /// Limits the value to the range from min to max, both included.
        /// </summary>
        public static int ClampTo(this int value, int min, int max)
        {
            if (value < min)
            {
                return min;
            }

            return value > max ? max : value;
        }

        /// <summary>
        /// Turns a negative value into 0 and leaves the rest as they are.
        /// </summary>
        public static int ClampToPositive(this int value)
        {
            return value < 0 ? 0 : value;
        }

        /// <summary>
        /// Parses a whole number, giving defaultValue when the text is not one.
        /// </summary>
        public static int ToInt(this string text, int defaultValue)
        {
            int result;
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ?
                result : defaultValue;
        }

        /// <summary>
        /// Compares two strings ignoring case.
        /// </summary>
        public static bool EqualsIgnoreCase(this string text, string other)
        {
            return string.Equals(text, other, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Splits the text and parses each element; elements that are not whole numbers are left
        /// out, so "4;x;2" gives { 4, 2 }.
        /// </summary>
        public static int[] ToIntArray(this string text, string separator)
        {
            var numbers = new List<int>();

            foreach (var element in text.Split(new[] { separator }, StringSplitOptions.None))
            {
                int number;
                if (int.TryParse(element, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                {
                    numbers.Add(number);
                }
            }

            return numbers.ToArray();
        }

        /// <summary>
        /// Cuts the text down to at most maxLength characters.
        /// </summary>
        public static string Truncate(this string text, int maxLength)
        {
            return text.Length <= maxLength ? text : text.Substring(0, maxLength);
        }

        /// <summary>
        /// Gets the milliseconds elapsed since 1970-01-01 UTC.
        /// </summary>
        public static long ToUnixMillisecs(this DateTime dateTime)
        {
            return (long)(dateTime.ToUniversalTime() - UnixEpoch).TotalMilliseconds;
        }

        /// <summary>
        /// Returns a new array holding the elements of this one followed by item.
        /// </summary>
        public static T[] AppendAndReturn<T>(this T[] array, T item)
        {
            var result = new T[array.Length + 1];
            Array.Copy(array, result, array.Length);
            result[array.Length] = item;

            return result;
        }
    }
}
