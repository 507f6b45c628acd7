/*
 * Extension methods that classify a Type by exact membership in fixed lists of primitive types.
 */
using System;
using System.Collections.Generic;

namespace WELVOLIA.ReportUtils
{
    internal static class TypeExtensions
    {
        /// <summary>
        /// Matching is by exact Type, so nullable forms such as int? and enum types are not counted
        /// as integers.
        /// </summary>
        private static readonly List<Type> intTypes = new List<Type> { typeof(sbyte),  typeof(byte),  typeof(short),  typeof(int),  typeof(long),  typeof(ushort),  typeof(uint),  typeof(ulong)};
        private static readonly List<Type> floatTypes = new List<Type> { typeof(float),  typeof(double),  typeof(decimal) };
        /// <summary>
        /// char counts as a string type here.
        /// </summary>
        private static readonly List<Type> stringTypes = new List<Type> { typeof(string),  typeof(char) };


        public static bool IsInteger(this Type type)
        {
            return intTypes.Contains(type); 
        }
        public static bool IsString(this Type type)
        {
            return stringTypes.Contains(type);
        }
        public static bool IsFloatingPointNumber(this Type type)
        {
            return floatTypes.Contains(type);
        }
        /// <summary>
        /// decimal counts as numeric through floatTypes, though it is not a binary floating-point
        /// type.
        /// </summary>
        public static bool IsNumeric(this Type type)
        {
          return intTypes.Contains(type) || floatTypes.Contains(type);
        }
        public static bool IsByteArray(this Type type)
        {
            return (type == typeof(byte[]) || type.UnderlyingSystemType == typeof(byte[]));
        }
    }
}
