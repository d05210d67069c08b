using System;

namespace NorviVel
{
    public static class EnumUtility
    {
        /// <summary>
        /// The value declared after value; after the last one it wraps round to the first.
        /// </summary>
        public static T GetNext<T>(this T value) where T : struct
        {
            var values = (T[])Enum.GetValues(typeof(T));
            var index = Array.IndexOf(values, value);
            return values[(index + 1) % values.Length];
        }
    }
}
