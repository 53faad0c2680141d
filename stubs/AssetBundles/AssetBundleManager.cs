// Stand-in for Unity's AssetBundle Manager sample (AssetBundles): loads an asset "from a bundle" as the Resources stand-in's blank asset at bundle/asset.
using System;
using System.Collections;
using UnityEngine;

namespace AssetBundles
{
    public static class AssetBundleManager
    {
        /// <summary>Starts the manager; there is no bundle to download here, so the operation is done at once.</summary>
        public static AssetBundleLoadAssetOperation Initialize()
        {
            return new AssetBundleLoadAssetOperation(string.Empty, string.Empty);
        }

        /// <summary>Starts loading an asset of a bundle; the operation is done at once (yield it or start it as a coroutine).</summary>
        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            return new AssetBundleLoadAssetOperation(assetBundleName, assetName);
        }
    }

    /// <summary>The loading of one asset: an IEnumerator that ends when the asset is ready.</summary>
    public class AssetBundleLoadAssetOperation : IEnumerator
    {
        private readonly string _assetBundleName;
        private readonly string _assetName;

        internal AssetBundleLoadAssetOperation(string assetBundleName, string assetName)
        {
            _assetBundleName = assetBundleName;
            _assetName = assetName;
        }

        public object Current
        {
            get { return null; }
        }

        public bool IsDone()
        {
            return true;
        }

        public bool MoveNext()
        {
            return !IsDone();
        }

        public void Reset()
        {
        }

        /// <summary>The asset, as Resources.Load finds it at "bundle/asset" (the Resources stand-in makes blank ones).</summary>
        public T GetAsset<T>() where T : UnityEngine.Object
        {
            return Resources.Load<T>(_assetBundleName + "/" + _assetName);
        }
    }
}
