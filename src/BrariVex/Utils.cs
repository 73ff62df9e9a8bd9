using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

namespace BrariVex
{
    /// <summary>
    /// Shared helpers: save folder, server-corrected clock and time texts, scene objects, and the
    /// XXTEA + Base64 encoding used for saves, cached ids and downloaded configs.
    /// </summary>
    public class Utils
    {
        public static bool SoundOn
        {
            get { return UISaveData.Instance().IsSoundOn; }
        }

        /// <summary>
        /// The folder for saves and downloaded configs, without a trailing separator.
        /// </summary>
        public static string SavePath()
        {
            return Application.persistentDataPath;
        }

        public static bool IsNetworkConnected()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        /// <summary>
        /// Seconds since 1970-01-01 UTC by the device clock.
        /// </summary>
        public static long getNowIntervalSeconds()
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>
        /// Seconds since 1970-01-01 UTC on the server's clock: the device clock plus the offset
        /// GameClient stores as "DiffTime" after each server reply.
        /// </summary>
        public static long getNowDateSeconds()
        {
            return getNowIntervalSeconds() + PlayerPrefs.GetInt("DiffTime", 0);
        }

        public static DateTime GetDateTimeOfServer()
        {
            return DateTime.Now.AddSeconds(PlayerPrefs.GetInt("DiffTime", 0));
        }

        public static int WeekOfYear(DateTime time)
        {
            return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(time, CalendarWeekRule.FirstDay, DayOfWeek.Sunday);
        }

        /// <summary>
        /// "2d 03:04:05", or "03:04:05" under a day. Negative values count as 0.
        /// </summary>
        public static string TimeLeftFullShow(long seconds)
        {
            TimeSpan span = TimeSpan.FromSeconds(Math.Max(0, seconds));
            string hms = string.Format("{0:00}:{1:00}:{2:00}", span.Hours, span.Minutes, span.Seconds);
            return span.Days > 0 ? span.Days + "d " + hms : hms;
        }

        /// <summary>
        /// "2d 3h 4m".
        /// </summary>
        public static string TimeToStr_DHM(long seconds)
        {
            TimeSpan span = TimeSpan.FromSeconds(Math.Max(0, seconds));
            return string.Format("{0}d {1}h {2}m", span.Days, span.Hours, span.Minutes);
        }

        /// <summary>
        /// "2d 03:04".
        /// </summary>
        public static string TimeToStr_D_HM(long seconds)
        {
            TimeSpan span = TimeSpan.FromSeconds(Math.Max(0, seconds));
            return string.Format("{0}d {1:00}:{2:00}", span.Days, span.Hours, span.Minutes);
        }

        /// <summary>
        /// Splits on a whole separator string; empty pieces are kept.
        /// </summary>
        public static string[] Split(string text, string separator)
        {
            return text.Split(new string[] { separator }, StringSplitOptions.None);
        }

        public static void ObjectSetActiveRecursively(GameObject obj, bool active)
        {
            obj.SetActiveRecursively(active);
        }

        /// <summary>
        /// Signed angle in degrees from dirA to dirB seen around axis, both projected on the
        /// plane normal to axis.
        /// </summary>
        public static float AngleAroundAxis(Vector3 dirA, Vector3 dirB, Vector3 axis)
        {
            axis.Normalize();
            dirA = dirA - axis * Vector3.Dot(dirA, axis);
            dirB = dirB - axis * Vector3.Dot(dirB, axis);
            float angle = Vector3.Angle(dirA, dirB);
            return angle * (Vector3.Dot(axis, Vector3.Cross(dirA, dirB)) < 0 ? -1 : 1);
        }

        /// <summary>
        /// Lower-case hex MD5 of the UTF-8 text.
        /// </summary>
        public static string GetMD5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Base64 of the XXTEA encryption of the UTF-8 text, keyed by the UTF-8 key.
        /// </summary>
        public static string EncryptData(string text, string key)
        {
            byte[] data = XXTEAUtils.Encrypt(Encoding.UTF8.GetBytes(text), Encoding.UTF8.GetBytes(key));
            return Convert.ToBase64String(data);
        }

        /// <summary>
        /// Reverses EncryptData. Throws on text that is not Base64 or not encrypted with the key.
        /// </summary>
        public static string DecryptData(string text, string key)
        {
            byte[] data = XXTEAUtils.Decrypt(Convert.FromBase64String(text.Trim()), Encoding.UTF8.GetBytes(key));
            if (data == null)
            {
                throw new ArgumentException("data was not encrypted with this key");
            }
            return Encoding.UTF8.GetString(data);
        }

        /// <summary>
        /// Base64 text of a gzip stream or of a zip archive (its first entry) to the UTF-8 text
        /// it holds.
        /// </summary>
        public static void UnZipString(string base64, ref string text)
        {
            byte[] data = Convert.FromBase64String(base64.Trim());
            using (MemoryStream input = new MemoryStream(data))
            using (MemoryStream output = new MemoryStream())
            {
                if (data.Length >= 2 && data[0] == 0x1f && data[1] == 0x8b)
                {
                    using (GZipInputStream gzip = new GZipInputStream(input))
                    {
                        gzip.CopyTo(output);
                    }
                }
                else
                {
                    using (ZipInputStream zip = new ZipInputStream(input))
                    {
                        if (zip.GetNextEntry() == null)
                        {
                            throw new InvalidDataException("empty zip archive");
                        }
                        zip.CopyTo(output);
                    }
                }
                text = Encoding.UTF8.GetString(output.ToArray());
            }
        }
    }
}

/// <summary>
/// Scripts outside the BrariVex namespace that do not import it reach the same helpers by this
/// name.
/// </summary>
public class Utils : BrariVex.Utils
{
}
