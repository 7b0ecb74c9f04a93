// A small working replacement of the YooAsset asset system (not served by NuGet): packages by name and
// assets held at their locations. AddAsset is the host's call, in place of built asset bundles.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace YooAsset
{
    public static class YooAssets
    {
        private static readonly Dictionary<string, ResourcePackage> s_packages = new Dictionary<string, ResourcePackage>();

        /// <summary>
        /// A name that is already registered is quietly replaced in this stub, whereas YooAsset
        /// throws when a package with that name already exists.
        /// </summary>
        public static ResourcePackage CreatePackage(string r_packageName)
        {
            ResourcePackage package = new ResourcePackage();
            s_packages[r_packageName] = package;
            return package;
        }
        public static ResourcePackage GetPackage(string r_packageName)
        {
            ResourcePackage package;
            s_packages.TryGetValue(r_packageName, out package);
            return package;
        }
    }

    public class ResourcePackage
    {
        private readonly Dictionary<string, Object> m_assets = new Dictionary<string, Object>();

        public void AddAsset(string r_location, Object r_asset) { m_assets[r_location] = r_asset; }
        public AssetHandle LoadAssetSync<T>(string r_location) where T : Object
        {
            AssetHandle handle = LoadAssetAsync<T>(r_location);
            handle.MoveNext();
            return handle;
        }
        public AssetHandle LoadAssetAsync<T>(string r_location) where T : Object
        {
            Object asset;
            m_assets.TryGetValue(r_location, out asset);
            // A location that was never added gives a handle whose AssetObject is null and that
            // reports no failure, unlike YooAsset, whose handle marks the load as failed.
            return new AssetHandle(asset as T);
        }
        // 资源由宿主持有，没有可卸载的内容
        public void TryUnloadUnusedAsset(string r_location)
        {
        }
        // 没有磁盘缓存文件，清理立即成功
        public ClearCacheFilesOperation ClearCacheFilesAsync(EFileClearMode r_clearMode)
        {
            return new ClearCacheFilesOperation();
        }
    }

    /// <summary>
    /// 加载句柄：异步加载在被yield后的下一帧完成
    /// </summary>
    public class AssetHandle : IEnumerator
    {
        private readonly Object m_asset;
        public Object AssetObject { get; private set; }
        public bool IsDone { get; private set; }
        public object Current { get { return null; } }

        internal AssetHandle(Object r_asset) { m_asset = r_asset; }
        public bool MoveNext()
        {
            if (IsDone)
            {
                return false;
            }
            AssetObject = m_asset;
            IsDone = true;
            return true;
        }
        public void Reset()
        {
        }
    }

    public class ClearCacheFilesOperation
    {
        public EOperationStatus Status = EOperationStatus.Succeed;
        public string Error;
    }

    public enum EOperationStatus
    {
        None,
        Succeed,
        Failed,
    }

    public enum EFileClearMode
    {
        ClearUnusedManifestFiles,
    }
}
