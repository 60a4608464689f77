/*
 * Loads assets from Resources. Paths come Resources-relative ("Sprites/Battle") or as full asset
 * paths ("Assets/.../Resources/Battle/X.prefab"), which are cut to the part after the last
 * "/Resources/" without extension. LoadAssetsAsync loads one asset a frame and calls back on a
 * later frame with the results in the order of the paths; a path that is not a prefab is an atlas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GameFramework
{
    public class LoadAssetManager : Singleton<LoadAssetManager>
    {
        /// <summary>
        /// One atlas instance per Resources path: LoadAtlas creates it on first request and returns
        /// the same object afterwards until UnLoadAllAssets clears the cache.
        /// </summary>
        private readonly Dictionary<string, UGUIAtlas> atlases = new Dictionary<string, UGUIAtlas>();

        public T LoadAsset<T>(string path) where T : Object
        {
            string key = ToResourcePath(path);
            // Atlases never go through Resources.Load; they are created instances taken from the
            // cache.
            if (typeof(T) == typeof(UGUIAtlas))
            {
                return LoadAtlas(key) as T;
            }
            return Resources.Load<T>(key);
        }

        public Sprite LoadSprite(SpriteAssetConfig config)
        {
            return config == null ? null : LoadSprite(config.atlas, config.sprite);
        }

        public Sprite LoadSprite(string atlasPath, string spriteName)
        {
            // LoadAtlas never returns null, so indexing is safe here; the sprite itself is null
            // when Resources has nothing at atlasName/spriteName.
            return LoadAsset<UGUIAtlas>(atlasPath)[spriteName];
        }

        public IProgress LoadAssetsAsync(string[] paths, Action<LoadAssetInfo[]> onDone)
        {
            var request = new LoadAssetsRequest();
            // Entries exist before the coroutine starts, so the returned request can be polled at
            // once; an empty paths array still calls back, with an empty array.
            request.loadAssetInfos = new LoadAssetInfo[paths.Length];
            request.loadCompleted = onDone;
            for (int i = 0; i < paths.Length; i++)
            {
                request.loadAssetInfos[i] = new LoadAssetInfo();
            }
            StartCoroutine(LoadAssets(paths, request));
            return request;
        }

        public void UnLoadAllAssets()
        {
            atlases.Clear();
        }

        private IEnumerator LoadAssets(string[] paths, LoadAssetsRequest request)
        {
            // Waiting one frame first means onDone never runs inside this call.
            yield return null;
            for (int i = 0; i < paths.Length; i++)
            {
                LoadAssetInfo info = request.loadAssetInfos[i];
                string key = ToResourcePath(paths[i]);
                ResourceRequest load = Resources.LoadAsync<GameObject>(key);
                info.loadAsyncOperation = load;
                // Each load finishes before the next starts, so entries complete in path order.
                yield return load;
                info.assetObject = load.asset;
                // "Sprites/Battle" finds no GameObject and becomes an atlas, while a missing
                // "Battle/X.prefab" stays null.
                if (info.assetObject == null && !paths[i].EndsWith(".prefab"))
                {
                    info.assetObject = LoadAtlas(key);
                }
                info.isLoadCompleted = true;
            }
            request.CallBack();
        }

        private UGUIAtlas LoadAtlas(string key)
        {
            UGUIAtlas atlas;
            if (!atlases.TryGetValue(key, out atlas))
            {
                atlas = ScriptableObject.CreateInstance<UGUIAtlas>();
                atlas.name = key;
                atlases[key] = atlas;
            }
            return atlas;
        }

        // "Assets/LANVAZA/UI/Login/Resources/Login/UI_Login.prefab" -> "Login/UI_Login"
        internal static string ToResourcePath(string path)
        {
            const string folder = "/Resources/";
            // The last match wins: "A/Resources/B/Resources/C.prefab" gives "C".
            int start = path.LastIndexOf(folder, StringComparison.Ordinal);
            if (start >= 0)
            {
                path = path.Substring(start + folder.Length);
            }
            int dot = path.LastIndexOf('.');
            // Only a dot after the last slash counts as an extension, so "v1.2/Name" stays whole
            // and "X.prefab" gives "X".
            return dot > path.LastIndexOf('/') ? path.Substring(0, dot) : path;
        }
    }
}
