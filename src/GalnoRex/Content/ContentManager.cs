/*
 * Keeps JSON content files in a "content" folder under Application.persistentDataPath in step with
 * a content server, downloading a file again only when the server's timestamp differs from the one
 * saved beside it. The typed readers go through SyncContent: read the local stamp, fetch the
 * remote stamp, pick disk or download, then deserialize. SyncAllContent drives every registered
 * syncable at once. SyncEarlyContent first seeds the folder from bundled PreCacheContent text
 * assets, then drives the early subset. Each file name is built from the content type plus a
 * language code, which is the override when one is given and otherwise the current language.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Content;
using Common.Download;
using Common.Json;
using RSG;
using UnityEngine;
using Zenject;
 
namespace GalnoRex.Content
{
    public sealed class ContentManager : IDisposable
    {
        private readonly BackendService _backendService;
        private readonly IFileDownloader _fileDownloader;
        /// <summary>
        /// Every syncable that SyncAllContent drives, in registration order; duplicates are kept,
        /// so one registered twice is synced twice.
        /// </summary>
        private readonly List<IContentSyncable> _registeredSyncables;
        /// <summary>
        /// Syncables run by SyncEarlyContent; when added through RegisterEarlySyncable, each is
        /// also in _registeredSyncables.
        /// </summary>
        private readonly List<IContentSyncable> _earlySyncables;
        private readonly IJsonDeserializer _jsonDeserializer;
        private readonly ICurrentLanguage _languagePreference;
 
        [Inject]
        public ContentManager(BackendService backendService,
            IFileDownloader fileDownloader,
            IJsonDeserializer jsonDeserializer,
            ICurrentLanguage languagePreference)
        {
            _backendService = backendService;
            _fileDownloader = fileDownloader;
            _jsonDeserializer = jsonDeserializer;
            _languagePreference = languagePreference;
            _registeredSyncables = new List<IContentSyncable>(8);
            _earlySyncables = new List<IContentSyncable>(2);
        }
 
        /// <summary>
        /// Sync all ContentEntities which are registered at the content manager
        /// </summary>
        public IPromise SyncAllContent ()
        {
            // Select is lazy, so Promise.All starts every SyncContent call as it enumerates, all
            // running side by side; with no syncables the combined promise resolves at once.
            var syncPromises = _registeredSyncables.Select(syncable => syncable.SyncContent(this));
            return Promise.All(syncPromises)
                .Catch(Debug.LogException);
        }
 
        /// <summary>
        /// Sync early ContentEntities which are registered at the content manager
        /// </summary>
        public IPromise SyncEarlyContent ()
        {
            // No early syncable starts on this line, because the Select is lazy; ThenAll
            // enumerates it only after PreCacheContentItems has written its files, so early syncs
            // can find the seeded content.
            var syncPromises = _earlySyncables.Select(syncable => syncable.SyncContent(this));
            return PreCacheContentItems()
                .ThenAll(() => syncPromises)
                .Catch(Debug.LogException);
        }
 
        /// <summary>
        /// Get single object from static content API as Promise
        /// </summary>
        /// <typeparam name="T">Type to deserialize to</typeparam>
        /// <param name="contentType">Static content id</param>
        /// <param name="languageCodeOverride">Force override language</param>
        /// <returns>Future result</returns>
        public IPromise<T> GetSingleContentItem<T>(ContentType contentType, string languageCodeOverride = null)
        {
            // Deserialization runs on whatever JSON SyncContent delivers, read from disk or
            // freshly downloaded; an exception thrown by the deserializer rejects the returned
            // promise.
            var promise = SyncContent(contentType, languageCodeOverride)
                .Then(json => _jsonDeserializer.Deserialize<T>(json));
            return promise;
        }
 
        /// <summary>
        /// Get a list from static content API as Promise
        /// </summary>
        /// <typeparam name="T">Item type</typeparam>
        /// <param name="contentType">Static content data id</param>
        /// <param name="languageCodeOverride">Force override language</param>
        /// <returns>Future list result</returns>
        public IPromise<List<T>> GetContentData<T>(ContentType contentType, string languageCodeOverride = null)
        {
            // Same path as GetSingleContentItem, but the JSON is read into a List<T>.
            var promise = SyncContent(contentType, languageCodeOverride)
                .Then(json => _jsonDeserializer.Deserialize<List<T>>(json));
            return promise;
        }
 
        /// <summary>
        /// Register a static content syncable that is also synced early.
        /// </summary>
        public void RegisterEarlySyncable(IContentSyncable contentSyncable)
        {
            // Added to both lists, so an early syncable runs in SyncEarlyContent and again in
            // every SyncAllContent.
            _earlySyncables.Add(contentSyncable);
            RegisterContentSyncable(contentSyncable);
        }
 
        /// <summary>
        /// Register a static content syncable. It will be synced with all registered content.
        /// </summary>
        public void RegisterContentSyncable(IContentSyncable contentSyncable)
        {
            _registeredSyncables.Add(contentSyncable);
        }
 
        /// <summary>
        /// Unregister a content syncable
        /// </summary>
        public void UnregisterContentSyncable(IContentSyncable contentSyncable)
        {
            // List.Remove drops only the first match and does nothing when the item is absent, so
            // a syncable that was registered twice needs two calls.
            _earlySyncables.Remove(contentSyncable);
            _registeredSyncables.Remove(contentSyncable);
        }
 
        public void Dispose ()
        {
        }
 
        private IPromise PreCacheContentItems ()
        {
            // Loads every TextAsset under a Resources folder named PreCacheContent; anything the
            // cast cannot turn into a TextAsset becomes null and is skipped below.
            var assets = Resources.LoadAll("PreCacheContent", typeof(TextAsset)).Select(o => o as TextAsset);
            foreach (var asset in assets)
            {
                if (asset == null)
                {
                    continue;
                }
                var path = Path.Combine(GetContentPath(), asset.name);
                // An existing file is never overwritten, so a bundled copy only fills in a file
                // that is absent and never replaces a downloaded one.
                if (!File.Exists(path))
                {
                    File.WriteAllText(path, asset.text);
                }
            }
 
            // All writes above are synchronous, so the work is finished before this
            // already-resolved promise is handed back.
            return Promise.Resolved();
        }
 
        /// <summary>
        /// Reads the local timestamp before the remote fetch; the sync file on disk is overwritten
        /// only once the content it stamps has been downloaded.
        /// </summary>
        private IPromise<string> SyncContent (ContentType contentType, string languageCodeOverride = null)
        {
            // Returns -1 when there is no stamp file, so on a first run it cannot match any
            // non-negative remote stamp and the content is downloaded.
            var localTimestamp = GetLocalTimestamp(contentType, languageCodeOverride);
            // Worked cases with local stamp L and remote stamp R: L=1500 and R=1500 read the disk;
            // R=1600 or R=1400 downloads; R=-1 reads the disk whatever L is, and still downloads
            // if the content file is missing or empty.
            var promise = GetRemoteTimestamp(contentType, languageCodeOverride)
                .Then<string>(timestamp => LoadContent(contentType, ShouldUseLocalContent(localTimestamp, timestamp), timestamp, languageCodeOverride))
                .Catch(ex => Debug.LogFormat("[CONTENTMANAGER]\t Unable to download {0}", contentType));
            return promise;
        }
 
        private IPromise<string> LoadContent(ContentType contentType, bool useLocal, int remoteTimestamp, string languageCodeOverride = null)
        {
            var contentFilePath = Path.Combine(GetContentPath(), GetContentFileName(contentType, languageCodeOverride));
            // A zero-length file counts as missing and leads to a download, so it is never served
            // as content.
            if (useLocal && File.Exists(contentFilePath) && new FileInfo(contentFilePath).Length > 0)
            {
                try
                {
                    string json = File.ReadAllText(contentFilePath);
                    return Promise<string>.Resolved(json);
                }
                catch (IOException e)
                {
                    Debug.LogException(e);
                    // A read failure rejects the promise; it does not fall back to a download.
                    return Promise<string>.Rejected(e);
                }
            }
 
            //load new from url
            return GetContentFileUrl(contentType, languageCodeOverride)
                .Then(path => _fileDownloader.Fetch(path, true))
                .Then(www =>
                {
                    //write downloaded content to disk, then its timestamp
                    WriteContentJson(contentType, www.Text, languageCodeOverride);
                    // Stores the remoteTimestamp that led to this download, so the next
                    // SyncContent finds equal stamps and reads the disk until the server stamp
                    // changes.
                    File.WriteAllText(Path.Combine(GetContentPath(), GetSyncFileName(contentType, languageCodeOverride)), JsonUtility.ToJson(new SyncVO { last_updated = remoteTimestamp }));
                    return www.Text;
                })
                .Catch(ex => Debug.LogErrorFormat("Error while downloading content {0}: {1}", contentType, ex));
        }
 
        private void WriteContentJson(ContentType contentType, string json, string languageCodeOverride = null)
        {
            try
            {
                // An IOException is logged and swallowed, and the caller still returns the
                // downloaded text.
                File.WriteAllText(Path.Combine(GetContentPath(), GetContentFileName(contentType, languageCodeOverride)), json);
            }
            catch (IOException e)
            {
                Debug.LogException(e);
            }
        }
 
        private int GetLocalTimestamp(ContentType contentType, string languageCodeOverride = null)
        {
            var timestampPath = Path.Combine(GetContentPath(), GetSyncFileName(contentType, languageCodeOverride));
            if (File.Exists(timestampPath))
            {
                try
                {
                    var jsonContent = File.ReadAllText(timestampPath);
                    // A stamp file that cannot be read or parsed lands in the catch and gives -1
                    // below, which forces a download unless the remote stamp is also -1.
                    var data = JsonUtility.FromJson<SyncVO>(jsonContent);
                    return data.last_updated;
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
 
            return -1;
        }
 
        private IPromise<int> GetRemoteTimestamp(ContentType contentType, string languageCodeOverride = null)
        {
            // Resolved by hand so that it never rejects: a failed fetch and unparsable stamp JSON
            // both resolve -1, which ShouldUseLocalContent treats as keep local.
            var promise = new Promise<int>();
            GetSyncFileUrl(contentType, languageCodeOverride)
                .Then(path => _fileDownloader.Fetch(path, false))
                .Done(www =>
                {
                    int remoteTimestamp = -1;
                    try
                    {
                        remoteTimestamp = JsonUtility.FromJson<SyncVO>(www.Text).last_updated;
                    }
                    catch (Exception ex)
                    {
                        Debug.LogErrorFormat("Error when parsing sync vo {0}: {1}", contentType, ex);
                    }
                    promise.Resolve(remoteTimestamp);
                }, ex => promise.Resolve(-1));
            return promise;
        }
 
        private bool ShouldUseLocalContent(int localTimestamp, int remoteTimestamp)
        {
            // Compares for equality, not order, so any change in the server stamp, even to an
            // older value, triggers a download.
            return remoteTimestamp == localTimestamp || remoteTimestamp < 0;
        }
 
        private string GetContentPath ()
        {
            // Checked and created on every call, so each read or write path has its folder even if
            // the folder was removed in the meantime.
            string path = Path.Combine(Application.persistentDataPath, "content");
 
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
 
            return path;
        }
 
        private IPromise<string> GetSyncFileUrl(ContentType contentType, string languageCodeOverride = null)
        {
            return _backendService.GetBackendConfig()
                .Then(cfg => cfg.Urls.base_url_content + GetSyncFileName(contentType, languageCodeOverride));
        }
 
        private IPromise<string> GetContentFileUrl(ContentType contentType, string languageCodeOverride = null)
        {
            return _backendService.GetBackendConfig()
                .Then(cfg => cfg.Urls.base_url_content + GetContentFileName(contentType, languageCodeOverride));
        }
 
        private string GetSyncFileName(ContentType contentType, string languageCodeOverride = null)
        {
            string languageCode = languageCodeOverride ?? _languagePreference.CurrentLanguageCodeOrEmpty;
            // Example: type T with code "en" gives "T_en_sync", and a null or empty code gives
            // "T_sync". An override of "" is not null, so ?? keeps it and the name gets no suffix
            // even when a current language is set.
            var name = string.IsNullOrEmpty(languageCode) ? "{0}_sync" : "{0}_{1}_sync";
            return string.Format(name, contentType, languageCode);
        }
 
        private string GetContentFileName(ContentType contentType, string languageCodeOverride = null)
        {
            string languageCode = languageCodeOverride ?? _languagePreference.CurrentLanguageCodeOrEmpty;
            // Follows the same rule without "_sync", so a content file and its stamp share a stem,
            // such as "T_en" and "T_en_sync".
            var name = string.IsNullOrEmpty(languageCode) ? "{0}" : "{0}_{1}";
            return string.Format(name, contentType, languageCode);
        }
 
        public static void _CompilerHint()
        {
            var p1 = new Promise<int>();
            p1.Then<string>(i => i.ToString("000"));
        }
    }
}
