using UnityEngine;
using System;
using System.IO;

using CallMethodOption = UnityEngine.SendMessageOptions;

namespace SaveGamePro 
{
    /// <summary>
    /// String and stream helpers used by the save system.
    /// </summary>
    public static class Extensions 
    {
  
        /// <summary>
        /// Splits the string based on char instead of the out of the box string.
        /// </summary>
        /// <returns>The split.</returns>
        /// <param name="str">String.</param>
        /// <param name="separator">Separator.</param>
        public static string[] Split(this string str, char separator) {
            // Wraps the char in an array so the call resolves to the framework's params char[]
            // overload and not back to this extension.
            return str.Split(new char[] { separator });
        }

        /// <summary>
        /// Splits the string based on char instead of the out of the box string.
        /// Just a syntatic sugar.
        /// </summary>
        /// <returns>The split.</returns>
        /// <param name="str">String.</param>
        /// <param name="separator">Separator.</param>
        public static string[] Split(this string str, string separator) {
            // StringSplitOptions.None keeps empty entries. "a,,b" split on "," gives "a", "", "b".
            return str.Split(new string[] { separator }, System.StringSplitOptions.None);
        }

        /// <summary>
        /// A simple string extension to check if word is a URL.
        /// </summary>
        /// <returns><c>true</c>, if URL was ised, <c>false</c> otherwise.</returns>
        /// <param name="str">String.</param>
        public static bool IsURL(this string str) {
            return str.ToLower().StartsWith("http") ||  str.ToLower().StartsWith("ftp");
        }

        /// <summary>
        /// A simple string extension to check if path is absolute.
        /// </summary>
        /// <returns><c>true</c>, if absolute was ised, <c>false</c> otherwise.</returns>
        /// <param name="str">String.</param>
        public static bool IsAbsolute(this string str) {
            // True for rooted paths such as "/data" or "C:\\data". Relative names like "save.txt"
            // are false.
            return Path.IsPathRooted(str);
        }

        /// <summary>
        /// A simple string extension to check if path is a directory.
        /// </summary>
        /// <returns><c>true</c>, if directory was ised, <c>false</c> otherwise.</returns>
        /// <param name="str">String.</param>
        public static bool IsDirectory(this string str) {
            // Checks the file system, so a path that does not exist yet gives false even if it is
            // meant to be a directory.
            return Directory.Exists(str);
        }

        /// <summary>
        /// Reads all bytes out of a given stream.
        /// </summary>
        /// <returns>The all bytes.</returns>
        /// <param name="stream">Stream.</param>
        public static byte[] ReadAllBytes(this Stream stream) {
            // Rewinds first so the whole stream is returned no matter where earlier reads left it.
            // This needs a seekable stream.
            stream.Position = 0;

            // Sized from Length, so it only works for streams that report a length.
            byte[] bytes = new byte [stream.Length];

            // A single Read call. The count it returns is not checked.
            stream.Read(bytes, 0, bytes.Length);

            return bytes;
        }

    }
} 
