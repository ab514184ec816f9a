/*
 * String helpers: path separator normalizing, null-safe emptiness and case-insensitive checks,
 * SecureString conversion both ways, and an async file write that replaces earlier contents.
 */
using System;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using System.Net;
using System.IO;

namespace PowerShellUniversal
{
    public static class StringExtensions
    {
        public static string NormalizePath(this string str)
        {
            // Both slash kinds become the platform separator: "a/b\\c" gives "a\\b\\c" on Windows
            // and "a/b/c" elsewhere; null stays null.
            return str?.Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar);
        }

        public static bool IsNullOrEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }

        public static bool IsNotNullOrEmpty (this string str)
        {
            return !string.IsNullOrEmpty(str);
        }

        /// <summary>
        /// A null left side returns false, even when str2 is also null.
        /// </summary>
        public static bool EqualsIgnoreCase(this string str, string str2)
        {
            if (str is null)
            {
                return false;
            }

            return str.Equals(str2, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A null input throws in the foreach. The SecureString is not made read-only, and the
        /// caller owns and disposes it.
        /// </summary>
        public static SecureString ToSecureString(this string str)
        {
            var ss = new SecureString();
            foreach (char c in str)
            {
                ss.AppendChar(c);
            }

            return ss;
        }

        public static string FromSecureString(this SecureString str)
        {
            // NetworkCredential's Password getter turns the SecureString back into a plain managed
            // string.
            var cred = new NetworkCredential(string.Empty, str);
            
            return cred.Password;
        }
        
        public static async Task WriteToFileAsync(this string content, string path)
        {
            // OpenOrCreate keeps the old bytes, so SetLength below cuts the file at the end of the
            // new text and drops the tail of a longer old file.
            using (var fs = new FileStream(path, FileMode.OpenOrCreate))
            {
                // leaveOpen true keeps fs open after the writer flushes on dispose, so SetLength
                // sees the final position; Encoding.UTF8 writes a byte order mark first.
                using (var tw = new StreamWriter(fs, Encoding.UTF8, 1024, true))
                {
                    await tw.WriteAsync(content);
                }
                fs.SetLength(fs.Position);
            }
        }
    }
}
