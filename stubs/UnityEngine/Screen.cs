// Stand-in for UnityEngine.Screen and SystemInfo: a landscape 1920x1080 screen at 96 dpi, and a device id stable for this machine.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        Landscape = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public static class Screen
    {
        public static int width { get; } = 1920;

        public static int height { get; } = 1080;

        public static float dpi
        {
            get { return 96f; }
        }

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public static class SystemInfo
    {
        private static string _deviceUniqueIdentifier;

        /// <summary>A hash of the machine's id (/etc/machine-id, else its name): the same on every run on this machine.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (_deviceUniqueIdentifier == null)
                {
                    string source = Environment.MachineName;
                    try
                    {
                        if (File.Exists("/etc/machine-id"))
                        {
                            source = File.ReadAllText("/etc/machine-id").Trim();
                        }
                    }
                    catch (Exception)
                    {
                    }
                    byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(source));
                    _deviceUniqueIdentifier = Convert.ToHexString(hash).ToLowerInvariant();
                }
                return _deviceUniqueIdentifier;
            }
        }
    }
}
