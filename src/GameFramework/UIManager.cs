/*
 * Opens and closes the UI views. A view is keyed by its prefab's Resources path (full asset paths
 * are cut after the last "/Resources/", see LoadAssetManager); a bare prefab name, which is also
 * the name of the view's object, finds an open view too. Views are instances of the prefab under
 * UIManager/UIRoot, last opened last. OpenUI instantiates the prefab (its Awake runs at once) or
 * shows the hidden view again; CloseUI hides it and keeps it (its messages still arrive) unless
 * asked to destroy it. The GameConst popups are kept by ClearCachePool, everything else goes.
 * PopUI_OpenRoutine/PopUI_CloseRoutine, passed to OpenUI/CloseUI, put UI_Popup_Background right
 * under the top popup, or hide it when no popup is left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace GameFramework
{
    public class UIManager : Singleton<UIManager>
    {
        private static readonly string[] globalUIs =
        {
            GameConst.UI_POPUP_BACKGROUND,
            GameConst.UI_LOADING,
            GameConst.UI_LOADING_BACKGROUND,
            GameConst.UI_MESSAGE_BOX,
            GameConst.UI_NETWORK_WAIT
        };

        // Loaded prefabs and view instances (shown or hidden), by Resources path
        private readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private readonly Dictionary<string, GameObject> views = new Dictionary<string, GameObject>();
        // Shown views, last opened last
        private readonly List<string> openOrder = new List<string>();
        // Views opened with PopUI_OpenRoutine
        private readonly List<string> popups = new List<string>();
        private Transform uiRoot;

        public Camera UICamera { get; private set; }

        protected override void SingletonAwake()
        {
            uiRoot = new GameObject(GameConst.UIROOT_NAME).transform;
            uiRoot.SetParent(transform);
            GameObject cameraObject = new GameObject(GameConst.UICAMERA_NAME, typeof(Camera));
            cameraObject.transform.SetParent(transform);
            UICamera = cameraObject.GetComponent<Camera>();
        }

        // The callers' flag (true only for the loading views) changes nothing here: what it meant
        // is not in the code.
        public void OpenUI(string path, bool flag = false)
        {
            OpenView(path);
        }

        public void OpenUI(string path, IEnumerator routine, bool flag = false)
        {
            if (OpenView(path) != null && routine != null)
            {
                StartCoroutine(routine);
            }
        }

        public void CloseUI(string path, bool destroy = false, IEnumerator routine = null)
        {
            string key = FindKey(path);
            if (key != null)
            {
                CloseView(key, destroy);
            }
            if (routine != null)
            {
                StartCoroutine(routine);
            }
        }

        // Closes the view opened last
        public void CloseUI(bool destroy, IEnumerator routine = null)
        {
            if (openOrder.Count > 0)
            {
                CloseView(openOrder[openOrder.Count - 1], destroy);
            }
            if (routine != null)
            {
                StartCoroutine(routine);
            }
        }

        public bool HasOpen(string path)
        {
            string key = FindKey(path);
            return key != null && views[key] && views[key].activeSelf;
        }

        public static IEnumerator PopUI_OpenRoutine()
        {
            UIManager ui = Instance;
            if (ui.openOrder.Count > 0)
            {
                string top = ui.openOrder[ui.openOrder.Count - 1];
                ui.popups.Remove(top);
                ui.popups.Add(top);
            }
            ui.PlacePopupBackground();
            yield break;
        }

        public static IEnumerator PopUI_CloseRoutine()
        {
            Instance.PlacePopupBackground();
            yield break;
        }

        // Loads only; the views open later with OpenUI
        public IProgress PushUIInfoCacheAsync(string[] paths, Action<LoadAssetInfo[]> onDone = null)
        {
            return LoadAssetManager.Instance.LoadAssetsAsync(paths, infos =>
            {
                for (int i = 0; i < infos.Length; i++)
                {
                    GameObject prefab = infos[i].assetObject as GameObject;
                    if (prefab != null)
                    {
                        prefabs[LoadAssetManager.ToResourcePath(paths[i])] = prefab;
                    }
                }
                if (onDone != null)
                {
                    onDone(infos);
                }
            });
        }

        public void InitGlobalUIInfoPool()
        {
            foreach (string path in globalUIs)
            {
                LoadPrefab(LoadAssetManager.ToResourcePath(path));
            }
        }

        // Closes every view (a state's views go with it) and forgets every prefab and view
        // except the GameConst popups, which stay loaded, hidden
        public void ClearCachePool()
        {
            foreach (string key in new List<string>(views.Keys))
            {
                CloseView(key, !IsGlobal(key));
            }
            foreach (string key in new List<string>(prefabs.Keys))
            {
                if (!IsGlobal(key))
                {
                    prefabs.Remove(key);
                }
            }
            PlacePopupBackground();
        }

        // Button texts are not shown by the box: its buttons carry fixed labels
        public void OpenMessageBox(string content, string button1Text, UnityAction button1, string button2Text = "", UnityAction button2 = null)
        {
            if (OpenView(GameConst.UI_MESSAGE_BOX) != null)
            {
                Facade.Instance.SendMessageCommand("SetMessageBox", new object[] { content, button1Text, button1, button2Text, button2 });
            }
        }

        public void CloseMessageBox()
        {
            CloseUI(GameConst.UI_MESSAGE_BOX);
        }

        public void OpenNetworkWaitMask()
        {
            OpenUI(GameConst.UI_NETWORK_WAIT);
        }

        public void CloseNetworkWaitMask()
        {
            CloseUI(GameConst.UI_NETWORK_WAIT);
        }

        private GameObject OpenView(string path)
        {
            string key = FindKey(path);
            if (key == null)
            {
                key = LoadAssetManager.ToResourcePath(path);
            }
            GameObject view;
            if (!views.TryGetValue(key, out view) || !view)
            {
                GameObject prefab = LoadPrefab(key);
                if (prefab == null)
                {
                    Debug.LogError("UI prefab not found: " + path);
                    return null;
                }
                // On top before its Awake runs: the views that Awake opens end above it
                openOrder.Remove(key);
                openOrder.Add(key);
                view = Instantiate(prefab, uiRoot);
                view.name = key.Substring(key.LastIndexOf('/') + 1);
                views[key] = view;
            }
            else
            {
                Raise(key);
            }
            view.SetActive(true);
            return view;
        }

        private void CloseView(string key, bool destroy)
        {
            GameObject view = views[key];
            openOrder.Remove(key);
            if (view)
            {
                view.SetActive(false);
            }
            if (destroy)
            {
                views.Remove(key);
                if (view)
                {
                    Destroy(view);
                }
            }
        }

        // Puts a shown view on top of the others
        private void Raise(string key)
        {
            views[key].transform.SetAsLastSibling();
            openOrder.Remove(key);
            openOrder.Add(key);
        }

        // The popup background goes right under the last popup still shown, or hides
        private void PlacePopupBackground()
        {
            popups.RemoveAll(key => !HasOpen(key));
            if (popups.Count == 0)
            {
                CloseUI(GameConst.UI_POPUP_BACKGROUND);
            }
            else if (OpenView(GameConst.UI_POPUP_BACKGROUND) != null)
            {
                Raise(popups[popups.Count - 1]);
            }
        }

        // The key of a known view: by path, else by prefab (= object) name
        private string FindKey(string pathOrName)
        {
            string key = LoadAssetManager.ToResourcePath(pathOrName);
            if (views.ContainsKey(key))
            {
                return key;
            }
            foreach (string known in views.Keys)
            {
                if (known.Substring(known.LastIndexOf('/') + 1) == pathOrName)
                {
                    return known;
                }
            }
            return null;
        }

        private GameObject LoadPrefab(string key)
        {
            GameObject prefab;
            if (!prefabs.TryGetValue(key, out prefab) || prefab == null)
            {
                prefab = Resources.Load<GameObject>(key);
                if (prefab != null)
                {
                    prefabs[key] = prefab;
                }
            }
            return prefab;
        }

        private static bool IsGlobal(string key)
        {
            return Array.Exists(globalUIs, path => LoadAssetManager.ToResourcePath(path) == key);
        }
    }
}
