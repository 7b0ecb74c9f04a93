/*
 * Loads assets from a YooAsset package through a single scene-persistent instance. Awake publishes
 * the instance and Start looks up the package named by Config.PackageName, so loads must wait
 * until Start has run. GetSync blocks on LoadAssetSync, while GetAsync runs a coroutine on this
 * component and passes the asset to a callback once the handle completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using YooAsset;
using GM_Bridge;

namespace Hotfix {
    public class ResManager : MonoBehaviour
    {
        public static ResManager Instance { get { return _instance; } }
        static ResManager _instance;

        private ResourcePackage _package;

        private void Awake() {
            DontDestroyOnLoad(this.gameObject);
            _instance = this;
        }

        private void Start() {
            _package = YooAssets.GetPackage(Config.PackageName);
        }

        public T GetSync<T>(string r_fullPath) where T : UnityEngine.Object {
            AssetHandle handle = _package.LoadAssetSync<T>(r_fullPath);
            // as T gives null when the loaded object is not a T.
            return handle.AssetObject as T;
        }
        public void GetAsync<T>(string r_fullPath, Action<T> r_back) where T : UnityEngine.Object {
            StartCoroutine(LoadResourcesAsync<T>(r_fullPath ,r_back));
        }
        IEnumerator LoadResourcesAsync<T>(string r_fullPath, Action<T> r_back) where T : UnityEngine.Object {
      
            AssetHandle handle = _package.LoadAssetAsync<T>(r_fullPath);
            // Yielding the handle suspends the coroutine until the load finishes; the callback
            // gets null when AssetObject is not a T.
            yield return handle;
            T asset = handle.AssetObject as T;
            r_back(asset);
        }


        void TryUnloadUnusedAsset(string r_fullPath)
        {
            _package.TryUnloadUnusedAsset(r_fullPath);
        }
        IEnumerator ClearPackageUnusedCacheManifestFiles()
	    {
		    // 尝试清理包裹内的缓存文件，只有设置为“手动清理缓存”的资源包才需要执行清理操作
            ClearCacheFilesOperation operation = _package.ClearCacheFilesAsync(EFileClearMode.ClearUnusedManifestFiles);
		    yield return operation;
            // A failure is only logged, and the coroutine still ends normally.
            if (operation.Status != EOperationStatus.Succeed)
            {
                Debug.LogError(operation.Error);
            }
	    }
        // 使用中的资源
        private Dictionary<ResourcesPoolKey, UnityEngine.Object> m_dicUsing = new Dictionary<ResourcesPoolKey, UnityEngine.Object>();
        internal struct ResourcesPoolKey
        {
            public ResourcesPoolKey(string r_fullPath)
            {
                m_fullPath = r_fullPath;
            }
            public string m_fullPath;
        }

    }
         
}
