/*
 * Downloads asset bundles through Unity's WWW cache, building each URL from a domain, a bundle
 * type and a lower-cased file name. CreateRequest picks the cache key: a manifest hash with a CRC
 * when AssetManager knows one, or the file version otherwise. A static set of in-flight URLs makes
 * a second request for the same URL wait until the first one finishes. The nested Loader builds
 * these requests for callers, keeps each pending one by URL until it succeeds, fails or times out,
 * and hands the first loaded asset, cast to T, to a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FenvaTo.ServerRequest
{
    public class BundleFileRequest : BaseServerRequest
    {
        private string fileName;
        private int fileVersion;
        private string _bundleType;

        public BundleFileRequest(string domain, BundleFileInfo info) : base(string.Format("{0}/{1}/{2}", domain, info.bundleType.ToString(), info.fileName.ToLower()), ResponseType.AssetBundle, 0, 10f, true)
        {
            fileName = info.fileName.ToLower();
            fileVersion = info.fileVersion;
            _bundleType = info.bundleType.ToString();
            base.TimeoutEvent += (IServerRequest req) =>
            {
                this.OnRequestFailed(this.www);
            };
        }

        public int version
        {
            get
            {
                return fileVersion;
            }
        }

        /// <summary>
        /// Any POST form is dropped because a cached download is a plain GET. Without a manifest
        /// the hash stays default, but it is still looked up in CrcMap. Only a hash found there
        /// gives a hash-and-CRC cache entry; otherwise the cache is keyed by version.
        /// </summary>
        override protected WWW CreateRequest(WWWForm post)
        {
            if (Debug.isDebugBuild && post != null)
            {
                Debug.LogWarning("BundleFileRequest ignore Post because WWW.FromCacheOrDownload can't use Post.");
            }

            Hash128 hash;
            hash = default(Hash128);

            // The key is built lower-case to match how bundles are named in the manifest.
            var assetName = _bundleType.ToLower() + "/" + fileName;
            if (AssetManager.AssetBundleManifest != null)
            {
                hash = AssetManager.GetAssetBundleHash(assetName);
            }

            if (AssetManager.CrcMap.ContainsKey(hash) == true)
            {
                return WWW.LoadFromCacheOrDownload(url, hash, AssetManager.CrcMap[hash]);
            }

            return WWW.LoadFromCacheOrDownload(url, version);
        }

#region PSEUDOUNIQUE
        /// <summary>
        /// Shared by every instance: holds the URLs of requests now running, so requests for the
        /// same URL run one after another.
        /// </summary>
        private static HashSet<string> _locks = new HashSet<string>();

        /// <summary>
        /// Because this is an iterator, nothing is locked or sent until the enumerator is stepped,
        /// for example by StartCoroutine.
        /// </summary>
        public override IEnumerator Request(WWWForm post = null)
        {
            string key = url;

            // Polls once per frame until the key is free; the key is released when the request
            // ends, throws or its enumerator is disposed.
            while (Lock(key) == false)
            {
                yield return null;
            }

            try
            {
                yield return base.Request(post);
            }
            finally
            {
                Unlock(key);
            }
        }

        /// <summary>
        /// Claims the key and returns true only if no other request holds it. Otherwise it returns
        /// false and leaves the set unchanged.
        /// </summary>
        private static bool Lock(string key)
        {
            if (_locks.Contains(key) == true)
            {
                return false;
            }
            else
            {
                _locks.Add(key);
                return true;
            }
        }

        private static void Unlock(string key)
        {
            _locks.Remove(key);
        }
#endregion

#region Loader

        /// <summary>
        /// Creates bundle requests of one type for callers. requestDict holds each pending request
        /// by URL, and a later call with the same URL replaces the entry.
        /// </summary>
        public class Loader<T> where T : class
        {
            private Dictionary<string, BaseServerRequest> requestDict = new Dictionary<string, BaseServerRequest>();

            public IEnumerator DownloadAsset(string url, BundleFileInfo.BundleType bundleType, Action<T> onLoaded)
            {
                // The version is fixed at 1, so a bundle with no CRC entry is cached under version
                // 1 whatever its contents.
                var bundleRequest = new BundleFileRequest(GameConfig.AssetHome, new BundleFileInfo(bundleType, url, 1));
                bundleRequest.SuccessRequestEvent += (IServerRequest request, object response) =>
                {
                    if (requestDict.ContainsKey(url) == true)
                    {
                        requestDict.Remove(url);
                    }
                    var bundle = response as AssetBundle;
                    if (bundle != null)
                    {
                        var assets = bundle.LoadAllAssets();
                        // Only the first asset is used. If it is not a T, onLoaded receives null.
                        var obj = assets[0] as T;
                        onLoaded(obj);
                    }
                    else if (Debug.isDebugBuild)
                    {
                        Debug.LogError("Assetbundle is null! url = " + request.url);
                    }
                };

                bundleRequest.FailRequestEvent += (IServerRequest request, string reason) =>
                {
                    if (requestDict.ContainsKey(url) == true)
                    {
                        requestDict.Remove(url);
                    }
                };

                bundleRequest.TimeoutEvent += (IServerRequest request) =>
                {
                    if (requestDict.ContainsKey(url) == true)
                    {
                        requestDict.Remove(url);
                    }
                };

                // The enumerator must be run by the caller for the download to happen. The entry
                // is recorded before that, so a completion handler always finds it to remove.
                var enumerator = bundleRequest.Request();

                requestDict[url] = bundleRequest;
  
                return enumerator;
            }
        }

        /// <summary>
        /// Convenience factory; each call returns a new Loader with its own pending table.
        /// </summary>
        public static Loader<T> GenerateLoader<T>() where T : class
        {
            return new Loader<T>();
        }
#endregion
    }
}
