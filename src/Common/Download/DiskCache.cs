/*
 * Stores downloaded bytes as files in a "cache" folder under Unity's persistent data path, one
 * file per URI. The file name is the URI's path with slashes turned into underscores, then
 * percent-escaped. Writes are queued on the thread pool, while reads run on the calling thread and
 * return promises that are already settled. PreCacheItems seeds the folder from TextAssets bundled
 * under Resources/PreCache. PurgeCache deletes the least recently accessed files until the folder
 * is back under 100 MB.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;

using RSG;

using UnityEngine;
using CalvaVan.Utils;

namespace Common.Download
{
    public class DiskCache
    {
        #region Fields

        /// <summary>
        /// 100 * 1024 * 1024 = 104,857,600 bytes. PurgeCache acts only when the folder is larger
        /// than this, and stops deleting as soon as it drops below.
        /// </summary>
        private const long _maxSize = 100 * 1024 * 1024;		// 100 megabytes

        private string _cachePath;

        #endregion
        
        #region Constructors

        public DiskCache()
        {
            // GetCacheDirectory creates the folder when it is missing, so later writes find it in
            // place.
            _cachePath = GetCacheDirectory();
        }

        #endregion

        #region Methods

        public IPromise PreCacheItems()
        {
            var precachedAssets = Resources.LoadAll("PreCache", typeof(TextAsset)).Select(o => o as TextAsset);

            foreach (var textAsset in precachedAssets)
            {
                if(textAsset == null)
                    continue;

                // The asset name is read as an escaped cache file name and turned back into a
                // relative URI, so FilePathFromUri maps it onto a file with that name.
                var uri = UriFromFileName(textAsset.name);

                // Files already on disk are not overwritten, so a downloaded copy takes precedence
                // over the bundled one.
                if(!HasItem(uri))
                    AddItem(uri, textAsset.bytes);
            }

            // The promise is resolved at once, even though the queued writes may still be running.
            return Promise.Resolved();
        }

        /// <summary>
        /// Returns before the bytes are written, so HasItem can still be false right after this
        /// call. Write errors are only logged.
        /// </summary>
        public void AddItem(Uri uri, byte[] bytes)
        {
            var file = FilePathFromUri(uri);

            ThreadPool.QueueUserWorkItem(s =>
            {
                try
                {
                    File.WriteAllBytes(file, bytes);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            });
        }

        /// <summary>
        /// A missing item returns without touching the disk, and a failed delete is logged, not
        /// thrown.
        /// </summary>
        public void Invalidate(Uri uri)
        {
            if(!HasItem(uri))
                return;

            try
            {
                var file = FilePathFromUri(uri);
                File.Delete(file);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        public bool HasItem(Uri uri)
        {
            return File.Exists(FilePathFromUri(uri));
        }

        /// <summary>
        /// Example: the folder holds 120 MB and its two oldest files are 15 MB and 10 MB. After the
        /// first delete size is 105 MB, after the second it is 95 MB, which is below the limit, so
        /// the loop stops.
        /// </summary>
        public void PurgeCache()
        {
            var size = IOUtils.GetDirectorySize(GetCacheDirectory());

            if (size > _maxSize)
            {
                Debug.LogFormat("Cache maxsize exceeded: {0}/{1}", size, _maxSize);
                var d = new DirectoryInfo(GetCacheDirectory());
                d.Refresh();

                // Least recently accessed files come first, so they are deleted first.
                var files = d.GetFiles().OrderBy( f => f.LastAccessTime );
                foreach (var file in files)
                {
                    Debug.LogFormat("File {0}\tCreated: {1}\tAccess: {2}",
                                    file.Name.Substring(0, Math.Min(10, file.Name.Length)),
                                    file.CreationTime,
                                    file.LastAccessTime);
                    try
                    {
                        // The URI is rebuilt from the file name so that Invalidate and HasItem
                        // resolve back to this same file.
                        var uri = UriFromPath(file.Name);
                        Invalidate(uri);
                        // The size is only reduced once the file is gone, so a file that failed to
                        // delete does not count toward the target.
                        if (!HasItem(uri))
                            size -= file.Length;
                    }
                    catch (IOException ioex)
                    {
                        Debug.LogException(ioex);
                    }

                    if (size < _maxSize)
                        break;
                }
            }
        }

        /// <summary>
        /// Removes the whole directory and makes it anew, empty, for the items added after.
        /// </summary>
        public void ClearDiskCache()
        {
            try
            {
                Directory.Delete(GetCacheDirectory(), true);
                // Called only to create the folder again after the delete; its return value is not
                // needed.
                GetCacheDirectory();
            }
            catch (IOException ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// The file is read synchronously. A missing or unreadable file rejects the promise instead
        /// of throwing.
        /// </summary>
        public IPromise<byte[]> GetItem(Uri uri)
        {
            var promise = new Promise<byte[]>();

            try
            {
                var filePath = FilePathFromUri(uri);
                var content = File.ReadAllBytes(filePath);
                promise.Resolve(content);
            }
            catch (Exception ex)
            {
                promise.Reject(ex);
            }

            return promise;
        }

        public IPromise<string> GetItemAsText(Uri uri)
        {
            var promise = new Promise<string>();

            try
            {
                var filePath = FilePathFromUri(uri);
                var content = File.ReadAllText(filePath);
                promise.Resolve(content);
            }
            catch (Exception ex)
            {
                promise.Reject(ex);
            }

            return promise;
        }

        public string GetPathFromItem(Uri uri)
        {
            var filePath = FilePathFromUri(uri);
            return filePath;
        }

        /// <summary>
        /// For absolute URIs only LocalPath is used, so host and query are not part of the key.
        /// Example: the path "/img/a b.png" becomes "_img_a b.png" and then "_img_a%20b.png".
        /// </summary>
        public string GetLocalPath(Uri uri)
        {
            // Raw, non-encoded uri is important for checking correct file extension on iOS.
            var stringUri = uri.IsAbsoluteUri ? uri.LocalPath : uri.ToString();

			return Uri.EscapeDataString(stringUri.Replace('/', '_'));
        }

        private string FilePathFromUri(Uri uri)
        {
			var path = GetLocalPath(uri);

            var file = Path.Combine(_cachePath, path);
            return file;
        }

        private Uri UriFromPath(string path)
        {
            var fileName = Path.GetFileName(path);
            return UriFromFileName(fileName);
        }

        private Uri UriFromFileName(string filename)
        {
            // Relative, so GetLocalPath takes the ToString branch when the URI is mapped back to a
            // file.
            return new Uri(Uri.UnescapeDataString(filename), UriKind.Relative);
        }

        private string GetCacheDirectory()
        {
            var directory = Path.Combine(Application.persistentDataPath, "cache");
            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);
            return directory;
        }

        #endregion
    }
}
