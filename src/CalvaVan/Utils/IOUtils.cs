using System.IO;
using System.Linq;

namespace CalvaVan.Utils
{
    /// <summary>
    /// File system helpers.
    /// </summary>
    public static class IOUtils
    {
        public static string CombinePaths(params string[] paths)
        {
            return Path.Combine(paths);
        }

        /// <summary>
        /// The bytes of every file in the folder and its subfolders.
        /// </summary>
        public static long GetDirectorySize(string path)
        {
            return new DirectoryInfo(path).EnumerateFiles("*", SearchOption.AllDirectories).Sum(file => file.Length);
        }
    }
}
