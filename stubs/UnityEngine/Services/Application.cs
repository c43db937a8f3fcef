// Stand-in for the game engine (UnityEngine): Application paths and language, SystemInfo, Screen, ScreenCapture.
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static partial class Application
    {
        static string persistentPath;
        /// <summary>
        /// A fixed identifier, where Unity takes it from the player settings.
        /// </summary>
        static string appIdentifier = "com.teltanix.jengademolish";

        /// <summary>
        /// Uses the user's .local/share folder named by the identifier and creates it on every
        /// read; Unity picks a platform path and its property has no setter, while setting it here
        /// also reloads PlayerPrefs.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null)
                {
                    persistentPath = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", appIdentifier);
                }
                Directory.CreateDirectory(persistentPath);
                return persistentPath;
            }
            set
            {
                persistentPath = value;
                PlayerPrefs.Reload();
            }
        }

        public static string identifier { get => appIdentifier; }

        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                // Only ChineseSimplified, for a LANG starting with zh, or English is returned,
                // where Unity reports the operating system's language.
                return lang.StartsWith("zh", StringComparison.OrdinalIgnoreCase) ? SystemLanguage.ChineseSimplified : SystemLanguage.English;
            }
        }

        /// <summary>
        /// Prints the link instead of opening it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[url] " + url);
    }

    public static class SystemInfo
    {
        static string deviceId;

        public static string deviceUniqueIdentifier
        {
            get
            {
                if (deviceId == null)
                {
                    string seed = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : "";
                    if (seed.Length == 0) seed = Environment.MachineName;
                    deviceId = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(seed))).ToLowerInvariant();
                }
                return deviceId;
            }
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }

        internal static void Reset()
        {
            width = 1080;
            height = 1920;
        }
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            // Writes an all-black PNG of the current screen size at once; Unity captures the
            // rendered frame and writes it at the end of that frame.
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), Png.Blank(Math.Max(1, Screen.width), Math.Max(1, Screen.height)));
        }
    }

    internal static class Png
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        internal static bool ReadSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null || data.Length < 24) return false;
            for (int i = 0; i < 8; i++) if (data[i] != Signature[i]) return false;
            width = ReadInt(data, 16);
            height = ReadInt(data, 20);
            return true;
        }

        static int ReadInt(byte[] b, int at)
        {
            return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        }

        internal static byte[] Blank(int width, int height)
        {
            var raw = new byte[(width * 3 + 1) * height];
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) zs.Write(raw, 0, raw.Length);
            var header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            var png = new MemoryStream();
            png.Write(Signature, 0, 8);
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var buf = new byte[data.Length + 12];
            WriteInt(buf, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, buf, 4);
            Array.Copy(data, 0, buf, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < data.Length + 8; i++)
            {
                crc ^= buf[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            WriteInt(buf, data.Length + 8, (int)~crc);
            s.Write(buf, 0, buf.Length);
        }
    }

    public static partial class Engine
    {
        static partial void ServicesReset()
        {
            Resources.Reset();
            Input.Reset();
            Screen.Reset();
            AndroidJavaObject.ResetDevice();
        }
    }
}
