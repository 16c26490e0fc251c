/*
 * Static helpers that turn script strings into enum values and colors. On any failure they log an
 * error and return the caller's default instead of throwing.
 */
namespace ScriptEngine.Story
{
    using System;

    using UnityEngine;

    /// <summary>
    /// 各種パーサー
    /// </summary>
    public class StoryEngineUtility
    {
        /// <summary>
        /// 列挙型を文字列から解析する
        /// </summary>
        /// <typeparam name="T">列挙型</typeparam>
        /// <param name="value">解析する文字列</param>
        /// <param name="defaultValue">解析に失敗した際のデフォルト値</param>
        /// <returns>解析した値またはデフォルト値</returns>
        public static T ParseEnum<T>(string value, T defaultValue = default(T)) where T : struct, IConvertible, IFormattable, IComparable
        {
            Type type = typeof(T);
            // The generic constraints also admit structs that are not enums, so the enum check has
            // to happen at run time.
            if (!type.IsEnum)
            {
                Debug.LogErrorFormat("{0} is not an Enum type", type.Name);
                return defaultValue;
            }

            T result = defaultValue;
            try
            {
                // Parsing ignores case, so "gyro" and "GYRO" both match a member named Gyro.
                // Numeric strings are accepted even when no member has that value. A null or
                // unknown name throws, and the exception is caught below.
                result = (T)Enum.Parse(typeof(T), value, true);
            }
            catch
            {
                Debug.LogErrorFormat("The requested value '{0}' was not found.", value);
                return defaultValue;
            }

            return result;
        }

        /// <summary>
        /// 色を文字列から解析する
        /// </summary>
        /// <param name="code">解析する色文字列</param>
        /// <param name="defaultValue">解析に失敗した際のデフォルト値</param>
        /// <returns>解析した値またはデフォルト値</returns>
        public static Color ParseColor(string code, Color defaultValue = default(Color))
        {
            // html の色指定として解析
            Color color = defaultValue;
            // Uses Unity's HTML color parsing, which accepts forms such as "#RRGGBB", "#RRGGBBAA"
            // or names such as "red". On failure the default is returned, not the out value.
            if (!ColorUtility.TryParseHtmlString(code, out color))
            {
                Debug.LogErrorFormat("Invalid color format: {0}", code);
                return defaultValue;
            }

            return color;
        }
    }
}
