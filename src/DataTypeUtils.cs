using System;

namespace WELVOLIA.ReportUtils
{
    /// <summary>
    /// Value checks shared by the custom report functions.
    /// </summary>
    internal static class DataTypeUtils
    {
        /// <summary>
        /// True for null, DBNull and the empty string; whitespace is not empty.
        /// </summary>
        public static bool IsEmpty(object value)
        {
            return value == null || value is DBNull || (value is string && ((string)value).Length == 0);
        }
    }
}
