/*
 * Static helpers that reach the framework managers through the AppSystem singleton, build
 * file-system paths, hash strings and files, and format and parse numbers with K/M/B suffixes.
 * They also forward calls, often carrying LuaFunction callbacks, to UI components found on a
 * GameObject. Manager getters return null until AppSystem.Start has created the app, so the
 * helpers that use a manager, such as ClearMemory, LoadPrefab, CreatePrefab and SetTexture, depend
 * on that startup having run. Many UI wrappers look up one component and do nothing when it is
 * missing, while others call it without a check and need it to be present.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using LuaInterface;
using UnityEngine;
using Framework;

namespace Extension
{
    public static class XUtils
    {
        /// <summary>
        /// Each manager getter returns null before AppSystem.Start has run. Afterwards it returns
        /// the first registered manager of that type found by AppSystem.Get, which is also null if
        /// none was added.
        /// </summary>
        public static AppManager GetAppManager()
        {
            if (AppSystem.app == null)
                return null;

            return AppSystem.app.Get<AppManager>();
        }

        public static LuaManager GetLuaManager()
        {
            if (AppSystem.app == null)
                return null;

            return AppSystem.app.Get<LuaManager>();
        }

        public static ViewManager GetViewManager()
        {
            if (AppSystem.app == null)
                return null;

            return AppSystem.app.Get<ViewManager>();
        }

        public static GameManager GetGameManager()
        {
            if (AppSystem.app == null)
                return null;

            return AppSystem.app.Get<GameManager>();
        }

        public static ResManager GetResManager()
        {
            if (AppSystem.app == null)
                return null;

            return AppSystem.app.Get<ResManager>();
        }

        public static NetManager GetNetManager()
        {
            if (AppSystem.app == null)
                return null;

            return AppSystem.app.Get<NetManager>();
        }

        public static SoundManager GetSoundManager()
        {
            if (AppSystem.app == null)
                return null;

            return AppSystem.app.Get<SoundManager>();
        }

        public static LoadManager GetLoadManager()
        {
            if (AppSystem.app == null)
                return null;

            return AppSystem.app.Get<LoadManager>();
        }

        /// <summary>
        /// Runs a managed collection first, then asks Unity to unload assets no longer referenced,
        /// then runs the Lua-side collection if a LuaManager exists. Collecting managed garbage
        /// first means objects already unreachable from C# no longer count as holding assets when
        /// Unity looks for unused ones.
        /// </summary>
        public static void ClearMemory()
        {
            System.GC.Collect(); Resources.UnloadUnusedAssets();
            LuaManager mgr = XUtils.GetLuaManager();
            if (mgr != null) mgr.LuaGC();
        }

        /// <summary>
        /// 取得数据存放目录
        /// </summary>
        public static string DataPath()
        {
            string name = "GameFramework";

            // Mobile builds use the writable persistent data folder. In the macOS editor the
            // folder sits beside Assets, so a dataPath of "/work/Proj/Assets" gives
            // "/work/Proj/GameFramework/". Every other platform falls through to the fixed drive
            // path below.
            if (Application.isMobilePlatform)
            {
                return Application.persistentDataPath + "/" + name + "/";
            }
            else
            {
                if (Application.platform == RuntimePlatform.OSXEditor)
                {
                    // LastIndexOf('/') finds the slash before the Assets folder name, so Substring
                    // keeps the parent path including its trailing slash.
                    int i = Application.dataPath.LastIndexOf('/');
                    return Application.dataPath.Substring(0, i + 1) + name + "/";
                }
            }

            return "c:/" + name + "/";
        }

        public static string AppPath()
        {
            return Application.streamingAssetsPath + "/";
        }

        public static string LoadAssetPath()
        {
            return "Assets/GameFramework/ResLoad/";
        }

        public static int GetPlatform()
        {
            return (int)Application.platform;
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of source and writes each of the 16 digest bytes as two lowercase
        /// hex digits, giving 32 characters. Convert.ToString with base 16 drops leading zeros and
        /// PadLeft(2) restores them, so byte 0x0A becomes "a" and then "0a".
        /// </summary>
        public static string MD5(string source)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] data = System.Text.Encoding.UTF8.GetBytes(source);

            byte[] md5Data = md5.ComputeHash(data, 0, data.Length);
            md5.Clear();

            string destString = string.Empty;
            for (var i = 0; i < md5Data.Length; i++)
            {
                destString += System.Convert.ToString(md5Data[i], 16).PadLeft(2, '0');
            }
            destString = destString.PadLeft(32, '0');
            return destString;
        }

        /// <summary>
        /// Streams the file through MD5 and returns the same lowercase 32-hex-digit form as the
        /// string overload, so a file holding the UTF-8 bytes of a string hashes to the same text.
        /// Any failure, such as a missing file, reaches the caller as a plain Exception whose
        /// message carries the original message with a prefix.
        /// </summary>
        public static string MD5file(string file)
        {
            try
            {
                FileStream fs = new FileStream(file, FileMode.Open);
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(fs);

                fs.Close();

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                throw new Exception("md5file() fail, error:" + ex.Message);
            }
        }

        /// <summary>
        /// Builds a 32-hex-character token from the current tick count, the device identifier and a
        /// random integer. Two calls on one device give the same token only if they land in the
        /// same tick and draw the same random number.
        /// </summary>
        public static string RandomMD5()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(System.DateTime.Now.Ticks);
            sb.Append(SystemInfo.deviceUniqueIdentifier);
            sb.Append(UnityEngine.Random.Range(0, int.MaxValue));
            return MD5(sb.ToString());
        }

        /// <summary>
        /// Unix time in seconds with a millisecond fraction. The tick difference from the epoch is
        /// turned into milliseconds and divided by 1000, so 1.5 seconds after the epoch gives 1.5.
        /// </summary>
        public static double GetTime()
        {
            return new TimeSpan(System.DateTime.UtcNow.Ticks - new System.DateTime(1970, 1, 1, 0, 0, 0).Ticks).TotalMilliseconds / 1000;
        }

        public static void Quit()
        {
            Application.Quit();
        }

        public static void Vibrate()
        {
            Handheld.Vibrate();
        }

        /// <summary>
        /// Returns the whole file wrapped for Lua, or null when the path does not exist, so Lua
        /// receives nil rather than an error for a missing file.
        /// </summary>
        public static LuaByteBuffer ReadFile(string path)
        {
            if (System.IO.File.Exists(path))
            {
                byte[] bytes = File.ReadAllBytes(path);
                return new LuaByteBuffer(bytes);
            }

            return null;
        }

        /// <summary>
        /// Chooses a unit by magnitude, using bounds that are symmetric around zero. Below 10,000
        /// it prints the integer; below a million it divides by 1,000, below a billion by
        /// 1,000,000, and otherwise by 1,000,000,000, rounding to two decimals. So 12,340 gives
        /// "12.34K", 2,500,000 gives "2.5M" and 9,999 stays "9999". Trailing zeros vanish because
        /// the rounded double is printed without a fixed format.
        /// </summary>
        public static string FormatNumber(long num)
        {
            if (num < 10000 && num > -10000)
            {
                return num.ToString();
            }
            else if (num < 1000000 && num > -1000000)
            {
                return Math.Round(num / 1000.0, 2) + "K";
            }
            else if (num < 1000000000 && num > -1000000000)
            {
                return Math.Round(num / 1000000.0, 2) + "M";
            }
            else
            {
                return Math.Round(num / 1000000000.0, 2) + "B";
            }
        }

        /// <summary>
        /// Uses the same thresholds as FormatNumber, but integer division truncates toward zero
        /// instead of rounding. So 15,999 gives "15K" and -2,999,999 gives "-2M".
        /// </summary>
        public static string FormatToInteger(long num)
        {
            if (num < 10000 && num > -10000)
            {
                return num.ToString();
            }
            else if (num < 1000000 && num > -1000000)
            {
                return num / 1000 + "K";
            }
            else if (num < 1000000000 && num > -1000000000)
            {
                return num / 1000000 + "M";
            }
            else
            {
                return num / 1000000000 + "B";
            }
        }

        /// <summary>
        /// Between minus and plus one million the full number is printed with the culture's group
        /// separators, so 987,654 gives "987,654" in an English culture. Otherwise it prints whole
        /// millions, truncated, so 2,750,000 gives "2M".
        /// </summary>
        public static string FormatToMillion(long num)
        {
            if (num < 1000000 && num > -1000000)
            {
                return num.ToString("N0");
            }
            else
            {
                return (num / 1000000).ToString("N0") + "M";
            }
        }

        /// <summary>
        /// Double version of FormatNumber. The first branch prints num unrounded, so 1234.5678
        /// stays "1234.5678", while 12,345.6 becomes "12.35K".
        /// </summary>
        public static string FormatToDouble(double num)
        {
            if (num < 10000 && num > -10000)
            {
                return num.ToString();
            }
            else if (num < 1000000 && num > -1000000)
            {
                return Math.Round(num / 1000.0, 2) + "K";
            }
            else if (num < 1000000000 && num > -1000000000)
            {
                return Math.Round(num / 1000000.0, 2) + "M";
            }
            else
            {
                return Math.Round(num / 1000000000.0, 2) + "B";
            }
        }

        /// <summary>
        /// Reverses the suffix formatters. Commas are removed and the text is upper-cased, then the
        /// first of T, B, M and K found anywhere in the string is stripped and the rest is scaled.
        /// So "1.5k" gives 1,500 and "2,300" gives 2,300. Null, empty or unparsable text gives 0.
        /// </summary>
        public static double StringToNumber(string source)
        {
            double val = 0;
            if (!string.IsNullOrEmpty(source))
            {
                double[] multipliers = new double[] { 1000000000000, 1000000000, 1000000, 1000 };
                string[] suffixes = new string[] { "T", "B", "M", "K" };
                source = source.ToUpper().Replace(",", string.Empty);
                for (int n = 0; n < suffixes.Length; n++)
                {
                    if (source.Contains(suffixes[n]))
                    {
                        source = source.Replace(suffixes[n], string.Empty);
                        if (double.TryParse(source, out val))
                        {
                            val *= multipliers[n];
                        }

                        // Returning here means only the first suffix matched counts, and a failed
                        // parse gives 0 without trying the next suffix. For example, "1KM" matches
                        // M, leaves "1K", fails to parse and gives 0.
                        return val;
                    }
                }

                double.TryParse(source, out val);
            }

            return val;
        }

        public static string NumberToString(long num)
        {
            return num.ToString("N0");
        }

        /// <summary>
        /// {0:N} keeps the culture's default decimal places, two in the invariant culture, so
        /// 1234.5 becomes "1,234.50" there. The long overload's N0 shows no decimals.
        /// </summary>
        public static string NumberToString(double num)
        {
            return string.Format("{0:N}", num);
        }

        /// <summary>
        /// Treats size as a K count and switches to M above 1000 with one decimal. So 1536 gives
        /// "1.5M", while exactly 1000 stays "1000K".
        /// </summary>
        public static string FormatSize(float size)
        {
            if (size > 1000F)
            {
                return Math.Round(size * 0.001F, 1) + "M";
            }
            else
            {
                return size + "K";
            }
        }

        public static void OpenURL(string url)
        {
            if (string.IsNullOrEmpty(url)) return;

            Application.OpenURL(url);
        }

        public static void OpenWebView(string url)
        {
            if (string.IsNullOrEmpty(url)) return;

            if (url.StartsWith("market://"))
            {
                XUtils.OpenURL(url);
                return;
            }

            UIWebView web = UIWebView.Create(null);
            web.OpenWebView(url);
        }

        public static void OpenWebView(string url, LuaFunction func)
        {
            if (url.StartsWith("market://"))
            {
                func?.Dispose();
                XUtils.OpenURL(url);
                return;
            }

            UIWebView web = UIWebView.Create(func != null ? func.CallOnce : (Action)null);
            web.OpenWebView(url);
        }

        /// <summary>
        /// isShowToolBar is a static field on UIWebView and is set before Create and OpenWebView
        /// run. The close callback is assigned after Create rather than passed to it, and side,
        /// direction and duration go to OpenWebView unchanged.
        /// </summary>
        public static void OpenWebView(string url, Vector4 side, int direction = 0, float duration = 0.0f, bool isShowToolBar = true, LuaFunction func = null)
        {
            if (url.StartsWith("market://"))
            {
                func?.Dispose();
                XUtils.OpenURL(url);
                return;
            }

            UIWebView.isShowToolBar = isShowToolBar;
            UIWebView web = UIWebView.Create(null);
            if(func != null)
            {
                web.onCloseView = func.CallOnce;
            }
            web.OpenWebView(url, side, direction, duration);
        }

        public static void CloseWebView(int direction = 0, float duration = 0.0f)
        {
            UIWebView.Close(direction, duration);
        }

        /// <summary>
        /// Keeps the first length characters. A string that is already no longer than length is
        /// returned as the same instance.
        /// </summary>
        public static string Substr(string strText, int length)
        {
            if (strText.Length > length)
            {
                return strText.Substring(0, length);
            }

            return strText;
        }

        /// <summary>
        /// Extracts the last path segment without its extension, so "a/img/icon.png" gives "icon".
        /// The last '.' must come after the last '/' for Substring to get a valid range.
        /// </summary>
        public static string UrlToName(string url)
        {
            int start = url.LastIndexOf("/") + 1;
            int end = url.LastIndexOf(".");
            return url.Substring(start, end - start);
        }

        /// <summary>
        /// The resource manager is used without a null check, so this needs AppSystem to have been
        /// started.
        /// </summary>
        public static GameObject LoadPrefab(string name)
        {
            var mgr = GetResManager();
            return mgr.LoadPrefab(name);
        }

        /// <summary>
        /// Sets, on the UICustomPrefab of go, whether its target is active at instantiation, and
        /// returns that target object rather than go itself.
        /// </summary>
        public static GameObject RefPrefab(GameObject go, bool isActiveAtInstantiate = true)
        {
            var comp = go.GetComponent<UICustomPrefab>();
            comp.isActiveAtInstantiate = isActiveAtInstantiate;
            return comp.target;
        }

        /// <summary>
        /// Rotates target by angle degrees about the Z axis, so (1,0,0) turned by 90 gives about
        /// (0,1,0).
        /// </summary>
        public static Vector3 RotateVector(Vector3 target, float angle)
        {
            return Quaternion.AngleAxis(angle, Vector3.forward) * target;
        }

        public static void InitVideoAd(LuaFunction func)
        {
        }

        public static void PlayVideoAd()
        {
        }

        public static void StopVideoAd()
        {
        }

        public static void ResetEndlessWrapScrollPosition(GameObject go)
        {
            var comp = go.GetComponent<UIEndlessSwapScroll>();
            if (comp != null)
            {
                comp.ResetChildPositions();
            }
        }

        /// <summary>
        /// Adapts the scroll's four-argument item callback to the Lua function. Assignment replaces
        /// any earlier handler, and the lambda keeps a reference to func for as long as the
        /// component holds it.
        /// </summary>
        public static void AddEndlessWrapUpdateItemEvent(GameObject go, LuaFunction func)
        {
            var comp = go.GetComponent<UIEndlessSwapScroll>();
            if (comp != null)
            {
                comp.onUpdateItem = (GameObject item, int wrapIndex, int state, int realIndex) =>
                {
                    func.Call(item, wrapIndex, state, realIndex);
                };
            }
        }

        public static void PlayEndlessWrapAnim(GameObject go, int speed)
        {
            var comp = go.GetComponent<UIEndlessSwapScroll>();
            if (comp != null)
            {
                comp.Play(speed);
            }
        }

        public static void SetEndlessWrapSpeed(GameObject go, int speed)
        {
            var comp = go.GetComponent<UIEndlessSwapScroll>();
            if (comp != null)
            {
                comp.runSpeed = speed;
            }
        }

        public static void StopEndlessWrapAnim(GameObject go)
        {
            var comp = go.GetComponent<UIEndlessSwapScroll>();
            if (comp != null)
            {
                comp.Stop();
            }
        }

        public static void ResetEndlessWrapItemsPos(GameObject go, int[] wrapIndexes)
        {
            var comp = go.GetComponent<UIEndlessSwapScroll>();
            if (comp != null)
            {
                comp.ResetItemsPos(wrapIndexes);
            }
        }

        public static void SetCustomTextureMask(GameObject go, int row, int column, bool isShow)
        {
            var comp = go.GetComponent<UITextureMask>();
            if (comp != null)
            {
                comp.UpdateMaskTexture(row, column, isShow);
            }
        }

        public static void ResetCustomTextureMask(GameObject go)
        {
            var comp = go.GetComponent<UITextureMask>();
            if (comp != null)
            {
                comp.Reset();
            }
        }

        public static void AddDragEvent(GameObject go, GameObject dragGo, LuaFunction func)
        {
            UIDragPoker.Create(go, dragGo, func.Call);
        }

        public static void RemoveDragEvent(GameObject go, bool destroy)
        {
            var comp = go.GetComponent<UIDragPoker>();
            if (comp != null)
            {
                comp.Destroy(destroy);
            }
        }

        public static void AddDragSlotBarEvent(GameObject go, LuaFunction func)
        {
            UIDragSlotBar.Create(go, func.Call);
        }

        public static void PlayFillProgress(GameObject go, float value, LuaFunction func)
        {
            var comp = go.GetComponent<UISpriteFillProgress>();
            comp.StartProgress(value, func);
        }

        public static void PlayFillAmount(GameObject go, float duration)
        {
            var comp = go.GetComponent<UISpriteFill>();
            if (comp != null)
            {
                comp.Play(duration);
            }
        }

        public static void StopFillSprite(GameObject go)
        {
            var comp = go.GetComponent<UISpriteFill>();
            if (comp != null)
            {
                comp.Stop();
            }
        }

        public static void SetFillProgress(GameObject go, float value, LuaFunction func)
        {
            var comp = go.GetComponent<UISpriteFillProgress>();
            comp.StartProgress(value, func);
        }

        public static void SetUserPhoto(GameObject go, string index, string url)
        {
            var comp = go.GetComponent<UIUserPhoto>();
            comp.SetPhoto(index, url, null);
        }

        public static void SetUserPhoto(GameObject go, string index, string url, LuaFunction func)
        {
            var comp = go.GetComponent<UIUserPhoto>();
            comp.SetPhoto(index, url, func);
        }

        public static void LoadPhoto(GameObject go, string url, LuaFunction func)
        {
            var comp = go.GetComponent<UIUserPhoto>();
            comp.LoadPhoto(url, func);
        }

        /// <summary>
        /// Both go and srcGo must carry UIUserPhoto. The source component is passed, with resUrl,
        /// to the target's EasingPhoto.
        /// </summary>
        public static void EasingPhoto(GameObject go, GameObject srcGo, string resUrl, LuaFunction func)
        {
            var comp = go.GetComponent<UIUserPhoto>();
            var srcComp = srcGo.GetComponent<UIUserPhoto>();
            comp.EasingPhoto(srcComp, resUrl, func);
        }

        public static void SetImage(GameObject go, string url)
        {
            var comp = go.GetComponent<UITextureLoader>();
            comp.SetImage(url, null);
        }

        public static void SetImage(GameObject go, string url, LuaFunction func)
        {
            var comp = go.GetComponent<UITextureLoader>();
            comp.SetImage(url, func);
        }

        public static void ClearImage(GameObject go, string url)
        {
            var comp = go.GetComponent<UITextureLoader>();
            comp.ClearImage(url);
        }

        public static void ClearImageCache(string url)
        {
            UITextureLoader.ClearCache(url);
        }

        public static void ClearMainTexture(GameObject go)
        {
            var comp = go.GetComponent<UITextureLoader>();
            comp.ClearMainTexture();
        }

        /// <summary>
        /// Derives a bundle name the way UrlToName does, so ".../ui/bg.png" gives "bg". If the
        /// resource manager has a bundle by that name, the texture is loaded from it and set on
        /// UITexture directly; otherwise the full url goes to UITextureLoader. go needs whichever
        /// component the branch taken uses.
        /// </summary>
        public static void SetTexture(GameObject go, string url)
        {
            int start = url.LastIndexOf("/") + 1;
            int end = url.LastIndexOf(".");
            string name = url.Substring(start, end - start);

            var mgr = GetResManager();
            if (mgr.HasBundle(name))
            {
                Texture2D tex = mgr.LoadAsset<Texture2D>(name);
                UITexture comp = go.GetComponent<UITexture>();
                comp.mainTexture = tex;
            }
            else
            {
                UITextureLoader comp = go.GetComponent<UITextureLoader>();
                comp.SetImage(url, null);
            }
        }

        public static void SetDragSwapEnable(GameObject go, bool isEnable)
        {
            var comp = go.GetComponent<UIDragSwapItem>();
            if (comp != null)
            {
                comp.SetEnable(isEnable);
            }
        }

        public static void SetDragSwapCallback(GameObject go, LuaFunction func)
        {
            var comp = go.GetComponent<UIDragSwapItem>();
            if (comp != null)
            {
                // Stores the LuaFunction object itself, where the scroll wrappers store a delegate
                // bound to func.Call.
                comp.callback = func;
            }
        }

        public static void SwapGameObject(GameObject go, GameObject go1, GameObject go2)
        {
            var comp = go.GetComponent<UIDragSwapItem>();
            if (comp != null)
            {
                comp.SwapObject(go1, go2);
            }
        }

        public static void AddWrapScrollUpdateItemEvent(GameObject go, LuaFunction func)
        {
            var comp = go.GetComponent<UISwapScrollView>();
            if (comp != null)
            {
                comp.onInitializeItem = func.Call;
            }
        }

        public static void SetWrapScrollMaxIndex(GameObject go, int maxIndex)
        {
            var comp = go.GetComponent<UISwapScrollView>();
            if (comp != null)
            {
                comp.maxIndex = maxIndex;
            }
        }

        public static void ResetWrapScrollPosition(GameObject go)
        {
            var comp = go.GetComponent<UISwapScrollView>();
            if (comp != null)
            {
                comp.ResetChildPositions();
            }
        }

        public static void ResetWrapScrollToBottom(GameObject go)
        {
            var comp = go.GetComponent<UISwapScrollView>();
            if (comp != null)
            {
                comp.ResetPositionsToBottom();
            }
        }

        public static void ResetWrapScrollToIndex(GameObject go, int startIndex)
        {
            var comp = go.GetComponent<UISwapScrollView>();
            if (comp != null)
            {
                comp.ResetPositionsToIndex(startIndex);
            }
        }

        public static void DeleteWrapScrollItem(GameObject go, GameObject deleteItem)
        {
            var wrapContent = go.GetComponent<UISwapScrollView>();
            wrapContent.DelteItem(deleteItem.transform);
        }

        public static void UpdateItems(GameObject go)
        {
            var comp = go.GetComponent<UISwapScrollView>();
            if (comp != null)
            {
                comp.UpdateItems();
            }
        }

        public static void AddWrapScrollChild(GameObject go, GameObject child)
        {
            var wrapContent = go.GetComponent<UISwapScrollView>();
            wrapContent.AddChild(child.transform);
        }

        public static void ResetWrapScrollAwake(GameObject go)
        {
            var wrapContent = go.GetComponent<UISwapScrollView>();
            wrapContent.ResetAwake();
        }

        public static int ListBottomDirectionOfClipBottom(GameObject go)
        {
            var wrapContent = go.GetComponent<UISwapScrollView>();
            return wrapContent.ListBottomDirectionOfClipBottom();
        }

        public static void MoveWrapScrollItemToCenter(GameObject go, bool isForward, int swapIndex, int cycle, float duration)
        {
            var wrapContent = go.GetComponent<UISwapMoveScrollView>();
            wrapContent.MoveItemToCenter(isForward, swapIndex, cycle, duration);
        }

        public static void SetMoveWrapScrollMoveType(GameObject go, int typeIndex)
        {
            var wrapContent = go.GetComponent<UISwapMoveScrollView>();
            wrapContent.SetMoveType(typeIndex);
        }

        /// <summary>
        /// Points the drag listener on go at the scroll view on scrollViewGo, so drags on go are
        /// forwarded there instead of to its previous scroll view.
        /// </summary>
        public static void ReplaceDragParent(GameObject go, GameObject scrollViewGo)
        {
            var listener = go.GetComponent<UIDragScrollView>();
            var scrollView = scrollViewGo.GetComponent<UIScrollView>();
            listener.scrollView = scrollView;
        }

        public static void DoAdaption(GameObject go)
        {
            var comp = go.GetComponent<UIAutoLayout>();
            comp.DoAdaption();
        }

        public static UnityEngine.Vector2 GetAutoLayotLastItemPos(GameObject go)
        {
            var comp = go.GetComponent<UIAutoLayout>();
            return comp.GetLastItemPos();
        }

        public static void AddAdaptionWidget(GameObject go, GameObject widget)
        {
            var comp = go.GetComponent<UIAutoLayout>();
            var wdgt = widget.GetComponent<UIWidget>();
            comp.adaptionWidgets.Add(wdgt);
        }

        public static void AddRollingScrollUpdateItemEvent(GameObject go, LuaFunction func)
        {
            var comp = go.GetComponent<UIRollingSwapScroll>();
            if (comp != null)
            {
                comp.onInitializeItem = func.Call;
            }
        }

        public static void SetDoAutoRollingScroll(GameObject go, int delay)
        {
            var comp = go.GetComponent<UIRollingSwapScroll>();
            if (comp != null)
            {
                comp.DoAutoScroll(delay);
            }
        }

        public static void ResetRollingScrollPosition(GameObject go)
        {
            var comp = go.GetComponent<UIRollingSwapScroll>();
            if (comp != null)
            {
                comp.ResetChildPositions();
            }
        }

        /// <summary>
        /// Reads the link under the last world position recorded by UICamera. func is called with
        /// no arguments, and only when a link is found; the link text is not passed on.
        /// </summary>
        public static void UILabelClick(GameObject go, LuaFunction func)
        {
            var comp = go.GetComponent<UILabel>();
            if (comp != null)
            {
                var url = comp.GetUrlAtPosition(UICamera.lastWorldPosition);
                if (!string.IsNullOrEmpty(url))
                {
                    func.Call();
                }
            }
        }

        public static void AddExpandScrollUpdateItemEvent(GameObject go, LuaFunction func)
        {
            var comp = go.GetComponent<UIExpandSwapScroll>();
            if (comp != null)
            {
                comp.onInitializeItem = func.Call;
            }
        }

        public static void SetExpandScrollMaxIndex(GameObject go, int maxIndex, bool reset)
        {
            var comp = go.GetComponent<UIExpandSwapScroll>();
            if (comp != null)
            {
                comp.SetMaxIndex(maxIndex, reset);
            }
        }

        public static void ResetExpandScrollPosition(GameObject go)
        {
            var comp = go.GetComponent<UIExpandSwapScroll>();
            if (comp != null)
            {
                comp.ResetChildPositions();
            }
        }

        public static void ResetExpandScrollToBottom(GameObject go)
        {
            var comp = go.GetComponent<UIExpandSwapScroll>();
            if (comp != null)
            {
                comp.ResetPositionsToBottom();
            }
        }

        public static void ExpandItem(GameObject go, int index, bool isExpand)
        {
            var comp = go.GetComponent<UIExpandSwapScroll>();
            if (comp != null)
            {
                comp.ExpandItem(index, isExpand);
            }
        }

        public static void SetExpandItemSpace(GameObject go, int index, int space)
        {
            var comp = go.GetComponent<UIExpandSwapScroll>();
            if (comp != null)
            {
                comp.SetItemSpace(index, space);
            }
        }

        public static void PlayProgressFillAmount(GameObject go, float time, float toValue, bool isBegin)
        {
            var comp = go.GetComponent<UIProgressFillAmount>();
            comp.Play(time, toValue, isBegin);
        }

        public static void StopProgressFillAmount(GameObject go)
        {
            var comp = go.GetComponent<UIProgressFillAmount>();
            comp.Stop();
        }

        public static void SetProgressFillAmountLuaFunc(GameObject go, LuaFunction func)
        {
            var comp = go.GetComponent<UIProgressFillAmount>();
            comp.SetLuaFunc(func);
        }

        /// <summary>
        /// Adds func.Call to UICamera's global click event. RemoveCameraClick can remove it only
        /// when given the same LuaFunction instance, because delegate equality compares both the
        /// target object and the method.
        /// </summary>
        public static void AddCameraClick(LuaFunction func)
        {
            if (func != null)
            {
                UICamera.onClick += func.Call;
            }
        }

        public static void RemoveCameraClick(LuaFunction func)
        {
            if (func != null)
            {
                UICamera.onClick -= func.Call;
            }
        }

        public static Vector3 GetMousePosition()
        {
            return Input.mousePosition;
        }

        public static int GetScreenWidth()
        {
            return Screen.width;
        }

        public static int GetScreenHeight()
        {
            return Screen.height;
        }

        /// <summary>
        /// Null or empty text is returned as is, without formatting. Otherwise normal composite
        /// formatting applies, so "{0}" with no args throws FormatException.
        /// </summary>
        public static string Format(string text, params object[] args)
        {
            if (!string.IsNullOrEmpty(text))
            {
                text = string.Format(text, args);
            }
            return text;
        }

        /// <summary>
        /// Accepts colors with or without a leading '#', so "ff8800" is parsed as "#ff8800". Null,
        /// empty or unparsable input gives white; the explicit reset keeps white as the fallback
        /// after a failed parse.
        /// </summary>
        public static Color GetColorByString(string colorString)
        {
            Color color = Color.white;
            if (!string.IsNullOrEmpty(colorString))
            {
                if (!colorString.StartsWith("#")) colorString = "#" + colorString;
                if (!ColorUtility.TryParseHtmlString(colorString, out color)) color = Color.white;
            }
            return color;
        }

        public static float VectorDistance(Vector3 v1, Vector3 v2)
        {
            return Vector3.Distance(v1, v2);
        }

        //功能描述：根据名称加载预制，将预制加载成的gameobject挂载在容器上并初始化
        //输入参数：string,Transform
        //返回信息：GameObject
        public static GameObject CreatePrefab(string name, Transform parent)
        {
            // Assigning transform.parent keeps the world transform, so local position and scale
            // are then reset to put the instance at the parent's origin at unit scale. Rotation
            // keeps its world value. SetActive(true) runs last, so the instance is active even if
            // the prefab was saved inactive.
            GameObject res = LoadPrefab(name);
            GameObject go = GameObject.Instantiate(res);
            go.transform.parent = parent;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            return go;
        }

        public static void PlayFlowLightEff(GameObject go)
        {
            var comp = go.GetComponent<EffectFlowLight>();
            if (comp != null)
            {
                comp.Play();
            }
        }

        /// <summary>
        /// The callback is set only when both the component and func exist. With a null func, any
        /// callback assigned earlier is left in place before Play.
        /// </summary>
        public static void PlayFlowLightEff(GameObject go, LuaFunction func)
        {
            var comp = go.GetComponent<EffectFlowLight>();
            if (comp != null && func != null)
            {
                comp.flowLightCallback = func.Call;
            }
            if (comp != null)
            {
                comp.Play();
            }
        }
    }
}
