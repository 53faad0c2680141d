/*
 * Keeps one value per URI in a dictionary, so downloaders can hand the same pending promise to
 * every caller asking for the same address. GetAsset throws for a missing key, so callers check
 * HasAsset first; AddAsset replaces any existing entry.
 */
using System;
using System.Collections.Generic;

namespace Common.Download
{
    public class UriAssetCache<T>
    {
        #region Fields

        private Dictionary<Uri, T> _cache = new Dictionary<Uri, T>();

        #endregion

        #region Constructors

        public UriAssetCache()
        {
        }

        #endregion

        #region Methods

        public bool HasAsset(Uri uri)
        {
            return _cache.ContainsKey(uri);
        }

        public T GetAsset(Uri uri)
        {
            return _cache[uri];
        }

        public void AddAsset(T asset, Uri uri)
        {
            _cache[uri] = asset;
        }

        public void Invalidate(Uri uri)
        {
            if (_cache.ContainsKey(uri))
            {
                _cache.Remove(uri);
            }
        }

        public void InvalidateAll()
        {
            _cache.Clear();
        }

        #endregion
    }
}
