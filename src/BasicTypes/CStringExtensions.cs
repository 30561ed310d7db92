using System;

namespace Telviro.Common.Base.BasicTypes {
    /// <summary>
    /// Extensions of string
    /// </summary>
    public static class CStringExtensions {
        /// <summary>
        /// True when the string is null or empty
        /// </summary>
        /// <param name="i_sValue">Checked string</param>
        public static bool IsNullOrEmpty(this string i_sValue) {
            return String.IsNullOrEmpty(i_sValue);
        }
    }
}
