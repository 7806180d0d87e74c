using System;

namespace Framework.Lib
{
    public static class StringLib<T>
    {
        /// <summary>
        /// Null for null or DBNull.Value, otherwise the value itself.
        /// </summary>
        public static T GetStringNull(T value)
        {
            if (value == null || value is DBNull)
                return default(T);
            return value;
        }

        /// <summary>
        /// Null for null or an empty string, otherwise the value itself.
        /// </summary>
        public static T EmptyString2Null(T value)
        {
            if (value == null || (value is string && ((string)(object)value).Length == 0))
                return default(T);
            return value;
        }
    }
}
