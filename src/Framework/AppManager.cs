/*
 * Boots the app and loads game content at runtime. On Awake, AppManager compares the stored
 * resource version with a built-in code and either starts at once or first unpacks the packaged
 * archive into the data directory. Decompression runs on a worker thread while a coroutine polls a
 * shared state flag and broadcasts "update_message" progress. Starting initializes the resource
 * manager, starts Lua and runs the Lua Version script. GameManager loads the game scene, views and
 * pooled objects under a tagged root. LoadManager downloads and unpacks extra archives, reports
 * status to a Lua callback and keeps each asset's version in PlayerPrefs.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using LuaInterface;
using System.Threading;
using System;
using DG.Tweening;

namespace Framework
{
    public class AppManager : Manager
    {
        /// <summary>
        /// Set to true only after Version.OnVersion has returned in StartGameApp; until then
        /// OnApplicationPause forwards nothing to Lua.
        /// </summary>
        private bool _initialize;
        /// <summary>
        /// Built-in resource version. StartGameApp writes it to PlayerPrefs, so a build with a
        /// larger number makes CheckGameResource extract the packaged archive again on first
        /// launch.
        /// </summary>
        private int _versionCode;
        /// <summary>
        /// Version read from PlayerPrefs in Awake; 0 when it was never stored or when an
        /// interrupted ExtractResource had already deleted the key.
        /// </summary>
        private int _currentCode;
        /// <summary>
        /// Holds the most recent worker from DoThreadWork. Extraction and hotfix download both use
        /// this field, so a second call replaces the reference held by the first.
        /// </summary>
        private Thread _thread;

        /// <summary>
        /// 初始化结束
        /// </summary>
        private void Awake()
        {
            // Keeps this manager alive across scene changes, so its coroutines and Update keep
            // running while GameManager loads and unloads scene 1.
            DontDestroyOnLoad(gameObject);
            Application.targetFrameRate = 60;
            _initialize = false;
            _versionCode = 250;
            // The default of 0 is below _versionCode, so a first launch always goes through
            // ExtractResource.
            _currentCode = PlayerPrefs.GetInt("com.milelio.rich", 0);
            CheckGameResource();
        }

        /// <summary>
        /// 检查资源完整性
        /// </summary>
        private void CheckGameResource()
        {
            // Extraction is skipped only when both checks pass. For example, a stored 250 with
            // built-in 250 and this .txt file present in the data directory goes straight to
            // StartGameApp. A stored 0, or a missing file, unpacks first.
            string path = string.Format("{0}{1}.txt", Extension.XUtils.DataPath(), AppConfig.DataName);
            if (_currentCode >= _versionCode && File.Exists(path))
            {
                StartCoroutine(StartGameApp());
            }
            else
            {
                StartCoroutine(ExtractResource());
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        private IEnumerator ExtractResource()
        {
            // The key is deleted before any files change. If extraction is interrupted, the next
            // launch reads 0 and extracts again.
            PlayerPrefs.DeleteKey("com.milelio.rich");
            string srcPath = Extension.XUtils.AppPath();
            string resPath = Extension.XUtils.DataPath();
            if (Directory.Exists(resPath))
            {
                // Removes the whole data directory, including any hotfix content unpacked there
                // earlier, before the packaged archive is copied in.
                Directory.Delete(resPath, true);
            }
            Directory.CreateDirectory(resPath);
            string srcfile = string.Format("{0}{1}.data", srcPath, AppConfig.DataName);
            string resfile = string.Format("{0}{1}.data", resPath, AppConfig.DataName);
            if (File.Exists(resfile))
            {
                File.Delete(resfile);
            }

            string msg = UITextUtils.Get("正在解压游戏资源...不需要消耗流量");
            // "update_message" carries four values: display text, progress from 0 to 1, a size
            // text and extra content. Here the progress is 0.
            messager.Broadcast("update_message", msg, 0f, string.Empty, string.Empty);

            // On Android the packaged file is read through WWW and written with WriteAllBytes.
            // Other platforms use File.Copy, which overwrites.
            if (Application.platform == RuntimePlatform.Android)
            {
                WWW www = new WWW(srcfile);
                yield return www;

                if (www.isDone)
                {
                    File.WriteAllBytes(resfile, www.bytes);
                }
            }
            else
            {
                File.Copy(srcfile, resfile, true);
            }

            // Shared with the worker: 0 while running, 1 after a successful Decompress, 2 on
            // failure. The worker deletes the archive in both outcomes.
            int state = 0;
            DoThreadWork(() =>
            {
                if (ZipFileUtility.Decompress(resfile, resPath))
                {
                    state = 1;
                }
                else
                {
                    state = 2;
                }
                File.Delete(resfile);
            });

            // The bar is simulated. It adds 0.005 every 0.02 s until it reaches 0.9, which takes
            // about 180 steps or roughly 3.6 s, then holds there until the worker sets state.
            float value = 0f;
            while (state == 0)
            {
                if (value < 0.9)
                {
                    value += 0.005f;
                    messager.Broadcast("update_message", msg, value, string.Empty, string.Empty);
                }
                yield return new WaitForSeconds(0.02f);
            }
            if (_thread != null)
            {
                _thread.Abort();
            }
            // On success this coroutine continues straight into StartGameApp. On failure it leaves
            // the failure text at the last progress value and does not try again.
            if (state == 1)
            {
                msg = UITextUtils.Get("游戏资源解压完成");
                messager.Broadcast("update_message", msg, 1f, string.Empty, string.Empty);
                yield return StartGameApp();
            }
            else
            {
                msg = UITextUtils.Get("游戏资源加载失败...");
                messager.Broadcast("update_message", msg, value, string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// 启动游戏
        /// </summary>
        private IEnumerator StartGameApp()
        {
            // The version is recorded before Lua starts. If StartLua throws LuaException,
            // ExtractResource deletes the key again, so the stored version never survives a failed
            // start.
            PlayerPrefs.SetInt("com.milelio.rich", _versionCode);
            string msg = UITextUtils.Get("正在检测游戏版本...");
            messager.Broadcast("update_message", msg, 1f, string.Empty, string.Empty);
            // Resources are initialized before Lua starts, and one frame passes before StartLua.
            resMgr.Initialize();
            yield return new WaitForEndOfFrame();
            try
            {
                // A LuaException here is handled by re-extracting from the packaged archive and
                // ending this coroutine, so Version is never run on that attempt.
                luaMgr.StartLua();
            }
            catch (LuaException)
            {
                StartCoroutine(ExtractResource());
                yield break;
            }
            luaMgr.DoFile("Version");
            luaMgr.CallLua("Version.OnVersion");
            _initialize = true;

            // NativeCall is created on this GameObject only after Lua and the version script are
            // running.
            NativeCall.Create(gameObject);
            messager.Broadcast("update_message", msg, 1f, string.Empty, string.Empty);
        }

        /// <summary>
        /// 资源载入结束
        /// </summary>
        public void OnGameReady()
        {
            // Tells listeners the update phase is over by broadcasting "update_complete" at full
            // progress. No other state changes here.
            messager.Broadcast("update_complete", string.Empty, 1f, string.Empty, string.Empty);
        }

        /// <summary>
        /// 下载游戏资源
        /// </summary>
        public void DownloadGameRes(string url, float size, string content)
        {
            // size is used only to build the "done/total" text through FormatSize, and content is
            // passed through as the fourth broadcast value.
            StartCoroutine(OnDownloadGameRes(url, size, content));
        }

        private IEnumerator OnDownloadGameRes(string url, float size = 1000000f, string content = "")
        {
            string msg = UITextUtils.Get("正在下载游戏资源...");
            string msgProgress = string.Empty;

            messager.Broadcast("update_message", msg, 0f, string.Empty, string.Empty);

            string dataPath = Extension.XUtils.DataPath();
            // The hotfix archive is written as "<DataName>_hotfix.data" in the data directory and
            // unpacked into that same directory, over the extracted files.
            string outfile = string.Format("{0}{1}_hotfix.data", dataPath, AppConfig.DataName);
            WWW www = new WWW(url);
            while (!www.isDone)
            {
                yield return 0;
                if (string.IsNullOrEmpty(www.error))
                {
                    msgProgress = string.Format("{0}/{1}", Extension.XUtils.FormatSize(size * www.progress), Extension.XUtils.FormatSize(size));
                    messager.Broadcast("update_message", msg, www.progress * 0.9f, msgProgress, content);
                }
                else
                {
                    msg = UITextUtils.Get("Download error!");
                    messager.Broadcast("update_failed", msg, www.progress, string.Empty, string.Empty);
                    Extension.XDebug.LogError("Download error:" + www.error + ", progress:" + www.progress);
                    yield break;
                }
            }
            yield return 0;
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                if (File.Exists(outfile))
                {
                    File.Delete(outfile);
                }
                // Any older hotfix file has been removed first, so only this download's bytes are
                // unpacked.
                File.WriteAllBytes(outfile, www.bytes);

                int state = 0;
                DoThreadWork(() =>
                {
                    if (ZipFileUtility.Decompress(outfile, dataPath))
                    {
                        state = 1;
                    }
                    else
                    {
                        state = 2;
                    }
                    File.Delete(outfile);
                });

                msg = UITextUtils.Get("正在启动游戏...");

                // After the download the bar starts at 0.9 and adds 0.01 each frame, so it reaches
                // 1 in about 10 frames and holds there until the worker finishes.
                float value = 0.9f;
                while (state == 0)
                {
                    if (value < 1f)
                    {
                        value += 0.01f;
                        messager.Broadcast("update_message", msg, value, string.Empty, string.Empty);
                    }
                    yield return 0;
                }
                if (_thread != null)
                {
                    _thread.Abort();
                }
                if (state == 1)
                {
                    // On success, resources are re-initialized and Version.OnVersion runs again in
                    // the running Lua state. StartLua is not called again and _initialize is not
                    // changed.
                    resMgr.Initialize();
                    luaMgr.DoFile("Version");
                    luaMgr.CallLua("Version.OnVersion");
                }
                else
                {
                    messager.Broadcast("update_failed", UITextUtils.Get("游戏资源下载失败..."), 1f, string.Empty, string.Empty);
                    Extension.XDebug.LogError("Decompress file error:" + outfile);
                    yield break;
                }
            }
            else
            {
                // Reached when the download finished with an error after the loop ended.
                messager.Broadcast("update_failed", UITextUtils.Get("游戏资源下载失败..."), 1f, string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// 切换游戏时候
        /// </summary>
        void OnApplicationPause(bool pause)
        {
            // Before initialization finishes, pause and resume are ignored entirely, both by
            // NativeCall and by Lua.
            if (_initialize)
            {
                if (pause)
                {
                    // The Home scene data entry is recorded before the matching Lua callback runs,
                    // for both pause and resume.
                    NativeCall.AddSceneData(SceneData.Home, "Pause");
                    luaMgr.CallLua("Game.OnGamePause");
                }
                else
                {
                    NativeCall.AddSceneData(SceneData.Home, "Resume");
                    luaMgr.CallLua("Game.OnGameResume");
                }
            }
        }

        /// <summary>
        /// 监听键盘消息
        /// </summary>
        void Update()
        {
            // anyKeyDown skips the per-key check on frames with no key press. Only Escape is
            // forwarded to Lua, as its KeyCode integer value.
            if (Input.anyKeyDown)
            {
                CheckKey(KeyCode.Escape);
            }
        }

        void CheckKey(KeyCode key)
        {
            if (Input.GetKeyDown(key))
            {
                luaMgr.CallLua("Game.OnKeyboard", (int)key);
            }
        }

        /// <summary>
        /// 销毁时
        /// </summary>
        void OnDestroy()
        {
            // Game.OnDestroy runs before Close disposes the Lua state.
            if (luaMgr != null)
            {
                luaMgr.CallLua("Game.OnDestroy");
                luaMgr.Close();
            }
        }

        /// <summary>
        /// Creates a new thread on each call and stores it in _thread, overwriting any earlier
        /// reference.
        /// </summary>
        private void DoThreadWork(ThreadStart work)
        {
            _thread = new Thread(work);
            _thread.Start();
        }
    }

    /// <summary>
    /// 游戏管理器
    /// </summary>
    public class GameManager : Manager
    {
        /// <summary>
        /// Cached root for spawned games and views. It is looked up lazily because the tagged
        /// object may not exist yet.
        /// </summary>
        private Transform _gameRoot;

        private Transform gameRoot{
            get{
                // Unity's null check is also true for a destroyed root, so the lookup runs again.
                // If no object has the "Game" tag, this returns null and spawned objects end up at
                // scene root.
                if(_gameRoot == null){
                    GameObject go = GameObject.FindWithTag("Game");
                    if(go != null){
                        _gameRoot = go.transform;
                    }
                }
                return _gameRoot;
            }
        }
        
        /// <summary>
        /// 进入游戏
        /// </summary>
        public void EnterGame(string name, LuaFunction func = null)
        {
            // Records the Game scene data and keeps the screen awake until ExitGame restores the
            // system setting.
            NativeCall.AddSceneData(SceneData.Game, name);
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            StartCoroutine(OnEnterGame(name, func));
            // StartCoroutine runs OnEnterGame up to its first yield, so the scene load has already
            // been requested when ClearMemory runs.
            Extension.XUtils.ClearMemory();
        }

        /// <summary>
        /// 进入游戏
        /// </summary>
        IEnumerator OnEnterGame(string name, LuaFunction func)
        {
            // Build index 1 is loaded additively, so the current scene stays loaded. GetSceneAt(1)
            // is then taken as the newly loaded scene.
            UnityEngine.AsyncOperation operation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(1, UnityEngine.SceneManagement.LoadSceneMode.Additive);
            yield return operation;//等待场景载入完成
            UnityEngine.SceneManagement.SceneManager.SetActiveScene(UnityEngine.SceneManagement.SceneManager.GetSceneAt(1));
            GameObject prefab = resMgr.LoadPrefab(name);
            if (prefab == null)
            {
                // If the prefab is missing, the coroutine stops with the scene loaded and the main
                // view still active. func is neither called nor disposed.
                yield break;
            }
            yield return new WaitForEndOfFrame();
            GameObject go = Instantiate(prefab);
            go.name = name;
            go.transform.parent = gameRoot;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            // Every spawned object is given a LuaBehaviour if its prefab lacks one.
            if (go.GetComponent<LuaBehaviour>() == null)
            {
                go.AddComponent<LuaBehaviour>();
            }
            if (func != null)
            {
                // The callback gets the new instance and is disposed straight after, so each
                // LuaFunction passed in is used once.
                func.Call(go);
                func.Dispose();
            }
            // The main UI is hidden only after the game object is in place.
            viewMgr.SetViewActive(false);
        }
        
        /// <summary>
        /// 退出游戏
        /// </summary>
        public void ExitGame()
        {
            viewMgr.SetViewActive(true);
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            // Unloads build index 1 without waiting. ClearMemory runs right away, while the unload
            // is still in progress.
            UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(1);
            Extension.XUtils.ClearMemory();
        }

        /// <summary>
        /// 创建UI界面
        /// </summary>
        public void CreateView(string name, LuaFunction func = null)
        {
            NativeCall.AddSceneData(SceneData.View, name);
            StartCoroutine(OnCreateView(name, func));
        }

        /// <summary>
        /// 创建UI界面
        /// </summary>
        private IEnumerator OnCreateView(string name, LuaFunction func = null)
        {
            // Transform.Find also matches inactive children. A view hidden by CloseView with
            // isDestroy false is reused here: the callback gets the existing object and no new
            // instance is made.
            var child = gameRoot.Find(name);
            if (child != null)
            {
                if (func != null)
                {
                    func.Call(child.gameObject);
                    func.Dispose();
                }
                yield break;
            }
            // The frame waits spread loading, instancing and the callback across separate frames.
            yield return new WaitForEndOfFrame();
            GameObject prefab = resMgr.LoadPrefab(name);
            yield return new WaitForEndOfFrame();
            if (prefab == null)
            {
                yield break;
            }
            GameObject go = Instantiate(prefab);
            go.name = name;
            go.transform.parent = gameRoot;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            if (go.GetComponent<LuaBehaviour>() == null)
            {
                go.AddComponent<LuaBehaviour>();
            }
            yield return new WaitForEndOfFrame();
            if (func != null)
            {
                func.Call(go);
                func.Dispose();
            }
            Extension.XDebug.Log("Create View:" + name);
        }
        
        /// <summary>
        /// 关闭UI界面
        /// </summary>
        public void CloseView(GameObject go, bool isDestroy)
        {
            if (go == null)
            {
                return;
            }
            if (isDestroy)
            {
                // With isDestroy false the view is only deactivated and stays under gameRoot,
                // where OnCreateView finds it again by name.
                Destroy(go);
            }
            else
            {
                go.SetActive(false);
            }
        }

        /// <summary>
        /// 创建对象池
        /// </summary>
        public void CreatePool(string poolName, int initSize, int maxSize, string assetName)
        {
            // The prefab is loaded by assetName, while the pool is registered under poolName.
            GameObject prefab = resMgr.LoadAsset<GameObject>(assetName);
            poolMgr.CreatePool(poolName, initSize, maxSize, prefab);
        }

        /// <summary>
        /// 加载对象
        /// </summary>
        public GameObject GetPool(string poolName, GameObject parent)
        {
            // Each fetched object is reparented, has its local position, scale and rotation reset,
            // and is activated, so no state from its last use carries over.
            GameObject go = poolMgr.Get(poolName);
            go.transform.SetParent(parent.transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.transform.localEulerAngles = Vector3.zero;
            go.SetActive(true);
            return go;
        }

        /// <summary>
        /// 释放对象到对象池
        /// </summary>
        public void ReleasePool(string poolName, GameObject go)
        {
            // DOKill(false) stops the transform's tweens without completing them, before the
            // object goes back to the pool.
            go.transform.DOKill(false);
            poolMgr.Release(poolName, go);
        }
    }

    /// <summary>
    /// 资源加载
    /// </summary>
    public class LoadManager : Manager
    {
        /// <summary>
        /// Sent to Lua as integers: Loading 0, LoadComplete 1, LoadFail 2.
        /// </summary>
        private enum LoadStatus
        {
            Loading,//载入中
            LoadComplete,
            LoadFail
        }
        
        /// <summary>
        /// 检查资源
        /// </summary>
        public bool HasAsset(string assetName, string assetVer)
        {
            // True only when the stored "<assetName>_Version" string equals assetVer exactly.
            // OnLoadAsset stores it only after a successful unpack.
            string version = PlayerPrefs.GetString(assetName + "_Version");
            return version == assetVer;
        }

        /// <summary>
        /// 加载资源
        /// </summary>
        public void LoadAsset(string assetName, string assetVer, string url, LuaFunction func)
        {
            StartCoroutine(OnLoadAsset(assetName, assetVer, url, func));
        }

        /// <summary>
        /// 加载资源
        /// </summary>
        private IEnumerator OnLoadAsset(string assetName, string assetVer, string url, LuaFunction func)
        {
            string dataPath = Extension.XUtils.DataPath();
            // The download is saved as "load_<assetName>.data" in the data directory. The worker
            // deletes it after unpacking.
            string outfile = string.Format("{0}load_{1}.data", dataPath, assetName);
            WWW www = new WWW(url);
            while (!www.isDone)
            {
                yield return 0;
                if (string.IsNullOrEmpty(www.error))
                {
                    // Progress goes to Lua as a double scaled into 0 to 0.9, because float times
                    // 0.9 is a double.
                    func.Call((int)LoadStatus.Loading, www.progress * 0.9);
                }
                else
                {
                    func.Call((int)LoadStatus.LoadFail, 0);
                    func.Dispose();
                    Extension.XDebug.LogError("Download error:" + www.error + ", progress:" + www.progress);
                    yield break;
                }
            }
            yield return 0;
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                if (File.Exists(outfile))
                {
                    File.Delete(outfile);
                }
                File.WriteAllBytes(outfile, www.bytes);

                int state = 0;
                // Each load keeps its own thread reference in a local variable, so loads running
                // at the same time do not overwrite one another.
                Thread thread = DoThreadWork(() =>
                {
                    if (ZipFileUtility.Decompress(outfile, dataPath))
                    {
                        state = 1;
                    }
                    else
                    {
                        state = 2;
                    }
                    File.Delete(outfile);
                });

                // Starts at 0.9 and adds 0.005 each frame, reaching 1 after about 20 frames, then
                // holds until the worker finishes.
                float value = 0.9f;
                while (state == 0)
                {
                    if (value < 1f)
                    {
                        value += 0.005f;
                        func.Call((int)LoadStatus.Loading, value);
                    }
                    yield return 0;
                }
                if (thread != null)
                {
                    thread.Abort();
                }
                if (state == 1)
                {
                    func.Call((int)LoadStatus.LoadComplete, 1);
                    // The version is stored only after LoadComplete has been reported, so after a
                    // failed load HasAsset stays as it was.
                    PlayerPrefs.SetString(assetName + "_Version", assetVer);
                }
                else
                {
                    func.Call((int)LoadStatus.LoadFail, 0);
                    Extension.XDebug.LogError("Decompress file error:" + outfile);
                    func.Dispose();
                    yield break;
                }
            }
            else
            {
                func.Call((int)LoadStatus.LoadFail, 0);
            }
            // On every path, func is disposed exactly once: the early-exit branches dispose it
            // before yield break, and the others end here.
            func.Dispose();
        }

        private Thread DoThreadWork(ThreadStart work)
        {
            Thread thread = new Thread(work);
            thread.Start();
            return thread;
        }
    }
}
