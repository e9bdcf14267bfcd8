/*
 * Builds an in-game debug overlay, active only when AppConfig.IsDebug is set, that captures Unity
 * log messages, shows them in a draggable IMGUI window and mirrors them to a daily log file.
 * LogHandler, subscribed in Awake, appends entries to logDatas and updates the per-level counters,
 * page count and alert colour. It also queues a formatted line, which a thread-pool worker drains
 * into the file under a shared lock. OnGUI draws either a small collapsed window or a full-screen
 * one with Console, Network, Memory, System and Environment tabs. Its buttons switch the server
 * host, upload the log file or run a manifest-driven file download as coroutines, while Lua
 * queries through DoString refresh the title and connection state once per second.
 */
using BestHTTP.Forms;
using Extension;
using Framework;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.Profiling;


public class UIDebugView : MonoBehaviour
{
    /// <summary>
    /// 静态实例
    /// </summary>
    private static UIDebugView _instance;
    /// <summary>
    /// 缓存区大小
    /// </summary>
    private const int BUFFER = 40;
    /// <summary>
    /// 按钮宽度
    /// </summary>
    private const int BTN_WIDTH = 120;
    /// <summary>
    /// 按钮高度
    /// </summary>
    private const int BTN_HEIGHT = 45;
    /// <summary>
    /// 按钮块高度
    /// </summary>
    private const int BTN_GROUP_HEIGHT = 180;
    /// <summary>
    /// 收缩时宽度
    /// </summary>
    private const int SHRINK_WIDTH = 140;
    /// <summary>
    /// 收缩时高度
    /// </summary>
    private const int SHRINK_HEIGHT = 70;
    /// <summary>
    /// 滚动条宽度
    /// </summary>
    private const int SCROLL_BAR_WIDTH = 80;
    /// <summary>
    /// 每页日志数量
    /// </summary>
    private const int LOG_PAGE_SIZE = 500;
    /// <summary>
    /// Log的类型数量
    /// </summary>
    private const int LOG_LEVEL_CNT = 3;
    /// <summary>
    /// 日志类型颜色
    /// </summary>
    private static Color[] LOG_COLORS = new Color[] { Color.white, Color.yellow, Color.red };
    /// <summary>
    /// 是否展开
    /// </summary>
    private bool isExpand = false;
    /// <summary>
    /// 收缩矩形块
    /// </summary>
    private Rect shrinkRect;
    /// <summary>
    /// 展开矩形块
    /// </summary>
    private Rect expandRect;
    /// <summary>
    /// 屏幕宽
    /// </summary>
    private int screenWidth;
    /// <summary>
    /// 屏幕高
    /// </summary>
    private int screenHeight;
    /// <summary>
    /// 标题
    /// </summary>
    private string title = string.Empty;
    /// <summary>
    /// Debug类型
    /// </summary>
    private DebugType debugType;
    /// <summary>
    /// 系统Scroll位置
    /// </summary>
    private Vector2 systemScroll = Vector2.zero;
    /// <summary>
    /// 日志数据
    /// </summary>
    private List<LogData> logDatas = new List<LogData>();
    /// <summary>
    /// 当前日志下标
    /// </summary>
    private int currentLogIndex = -1;
    /// <summary>
    /// 当前页
    /// </summary>
    private int currentPage;
    /// <summary>
    /// 总页数
    /// </summary>
    private int totalPage;
    /// <summary>
    /// 日志数量，Info、Warn、Error
    /// </summary>
    private int[] logCounts = new int[LOG_LEVEL_CNT];
    /// <summary>
    /// 显示的日志类型
    /// </summary>
    private bool[] showTypes = new bool[] { true, true, true };
    /// <summary>
    /// 连接服务器状态
    /// </summary>
    private bool isConnect;
    /// <summary>
    /// 帧率
    /// </summary>
    private int fps;
    /// <summary>
    /// 帧数
    /// </summary>
    private int frame;
    /// <summary>
    /// 帧率刷新时间
    /// </summary>
    private float fpsRefreshTime;
    /// <summary>
    /// 控制台Scroll位置
    /// </summary>
    private Vector2 logScroll = Vector2.zero;
    /// <summary>
    /// 详情Scroll位置
    /// </summary>
    private Vector2 detailScroll = Vector2.zero;
    /// <summary>
    /// 字体风格
    /// </summary>
    private GUIStyle fontStyle = new GUIStyle();
    /// <summary>
    /// 网络请求Scroll位置
    /// </summary>
    Vector2[] networkScrolls = new Vector2[4];
    /// <summary>
    /// Latest log entry for each of four message markers, filled by LogHandler: slots 0 and 1 hold
    /// HTTP request and response, slots 2 and 3 socket send and receive, matching the
    /// DrawNetworkLog calls in the Network tab.
    /// </summary>
    LogData[] networkLogs = new LogData[4];
    /// <summary>
    /// Text colour of the expand and collapse buttons; LogHandler turns it yellow when any warning
    /// has been counted and red when any error has, and collapsing or clearing the log resets it to
    /// white.
    /// </summary>
    Color fpsColor = Color.white;

    /// <summary>
    /// Which server the overlay treats as active; InitHostView sets it from the startup HTTP URL,
    /// and DrawHostButton flips it and rewrites the URLs to match.
    /// </summary>
    private Host host;
    /// <summary>
    /// Host name parsed from AppConfig.HttpUrl at startup; DrawHostButton reuses it as the target
    /// whenever it switches to Online.
    /// </summary>
    private string hostUrl;

    /// <summary>
    /// Base address for the hot-update manifest and files; DownloadHotfix appends the manifest name
    /// or a manifest key to it without adding a separator.
    /// </summary>
    const string HOTFIX_URL = "http://hotfix.dev.example/hotfix/com.milelio.rich";
    /// <summary>
    /// Progress text shown on the Hotfix button while isHotfix is true, such as the download
    /// counter or the final result.
    /// </summary>
    string hotfixTip;
    /// <summary>
    /// Set while a DownloadHotfix coroutine is running, so a second press cannot start another one;
    /// every exit path of the coroutine clears it.
    /// </summary>
    bool isHotfix;

    /// <summary>
    /// 日志数据
    /// </summary>
    public class LogData
    {
        /// <summary>
        /// Capture time as HH:mm:ss; logLevel is the LogLevel value as an int and is used directly
        /// to index logCounts, showTypes and LOG_COLORS, so it must stay within 0..2.
        /// </summary>
        public string time;
        public int logLevel;
        public string message;
        public string stackTrace;
    }

    /// <summary>
    /// Debug类型
    /// </summary>
    enum DebugType
    {
        /// <summary>
        /// Tab order and labels follow these names, because DrawDebugType prints
        /// targetType.ToString() on each button.
        /// </summary>
        Console,
        Network,
        Memory,
        System,
        Environment,
    }

    /// <summary>
    /// 日志类型
    /// </summary>
    enum LogLevel
    {
        /// <summary>
        /// The order matters: the numeric values index logCounts, showTypes and LOG_COLORS, and
        /// Enum.GetName on the int value produces the button and row labels.
        /// </summary>
        Info,
        Warning,
        Error
    }

    /// <summary>
    /// Local or Online server choice; its name is printed on the host button.
    /// </summary>
    protected enum Host
    {
        Local,
        Online
    }

    /// <summary>
    /// Set by InitialStream once the log file is open and cleared by StopWriteLog; it gates
    /// EnqueueMsg and is the loop condition of the background writer thread.
    /// </summary>
    bool isStartWrite = false;
    FileStream logStream;
    StreamWriter logWriter;
    /// <summary>
    /// Guards msgQueue and logWriter, which are touched from the main thread (EnqueueMsg,
    /// CloseStream) and from the thread-pool worker (AutoWriteStream).
    /// </summary>
    object locker = new object();
    /// <summary>
    /// Formatted lines waiting to be written to the file; filled on the main thread and drained one
    /// at a time by AutoWriteStream.
    /// </summary>
    Queue<string> msgQueue = new Queue<string>();
    const string DATE_FORMAT = "yyyyMMdd";
    const string DATE_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss.fff";
    string logPath;
    /// <summary>
    /// Full path of today's log file, built by InitialStream from DATE_FORMAT; UploadLog sends a
    /// copy of this file.
    /// </summary>
    string logFile;

    /// <summary>
    /// Set while an UploadLog coroutine is running, so the upload button shows uploadTip and
    /// ignores further presses.
    /// </summary>
    bool isUploadLog;
    string uploadTip;
    /// <summary>
    /// Endpoint that receives the multipart log upload in UploadLog.
    /// </summary>
    string uploadPath = "http://hotfix.dev.example:30001/upload/";

    /// <summary>
    /// Lazily creates a single GameObject named "_debug" carrying this component and caches it.
    /// Later calls return the cached instance. After Destroy, Unity's overloaded null check makes
    /// _instance compare equal to null, so the next call builds a new one.
    /// </summary>
    public static UIDebugView Create()
    {
        if (_instance == null)
        {
            GameObject go = new GameObject("_debug");
            _instance = go.AddComponent<UIDebugView>();
        }
        return _instance;
    }

    void Awake()
    {
        // All setup is skipped when debug mode is off. Update, OnGUI and OnDestroy make the same
        // check, so the component stays inert in that case.
        if (AppConfig.IsDebug)
        {
            fontStyle.normal.textColor = Color.white;
            fontStyle.fontSize = 18;
            fontStyle.wordWrap = true;

            // Centres the collapsed window at the top edge; on a 1920-wide screen x is (1920 -
            // 140) / 2 = 890.
            shrinkRect = new Rect((Screen.width - SHRINK_WIDTH) / 2, 0, SHRINK_WIDTH, SHRINK_HEIGHT);
            expandRect = new Rect(0, 0, Screen.width, Screen.height);
            // The screen size is cached here so CheckResize can detect a rotation by comparing it
            // with the live Screen values.
            screenWidth = Screen.width;
            screenHeight = Screen.height;
            currentPage = 1;
            totalPage = 1;
            InitHostView();
            // From here on every log message raised through Unity reaches LogHandler, which feeds
            // both the on-screen console and the file queue.
            Application.logMessageReceived += LogHandler;
            StartWriteLog();
            // Both are invoked by name once per second, starting after one second, because the Lua
            // side they query may not be ready at startup.
            InvokeRepeating("GetTitle", 1f, 1f);
            InvokeRepeating("GetNetworkStatus", 1f, 1f);
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (AppConfig.IsDebug)
        {
            if (isExpand)
            {
                // FPS is only measured while the window is expanded; frames are counted until at
                // least one real second has passed, then fps = frame / elapsed, e.g. 58 frames in
                // 1.02 s gives 56.
                frame++;
                float time = Time.realtimeSinceStartup - fpsRefreshTime;
                if (time >= 1f)
                {
                    fps = (int)(frame / time);
                    frame = 0;
                    fpsRefreshTime = Time.realtimeSinceStartup;
                }
            }

            // With two or more fingers on screen, dragging the first finger scrolls the console
            // list; x is subtracted and y added so the content follows the finger in screen
            // coordinates.
            if (Input.touchCount > 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    logScroll.x -= Input.GetTouch(0).deltaPosition.x;
                    logScroll.y += Input.GetTouch(0).deltaPosition.y;
                }
            }
        }
    }

    void OnDestroy()
    {
        if (AppConfig.IsDebug)
        {
            // Unsubscribing stops log callbacks reaching a destroyed object, and StopWriteLog
            // closes the file and lets the writer thread leave its loop.
            Application.logMessageReceived -= LogHandler;
            StopWriteLog();
        }
    }

    /// <summary>
    /// Log处理
    /// </summary>
    /// <param name="condition"></param>
    /// <param name="stackTrace"></param>
    /// <param name="type"></param>
    void LogHandler(string condition, string stackTrace, LogType type)
    {
        // Turns one Unity log callback into a LogData entry. The LogType is mapped to one of three
        // levels, that level's counter is raised, and a line tagged E, W or D is queued for the
        // file. Error, Exception and Assert all count as Error.
        LogData log = new LogData();
        log.time = DateTime.Now.ToString("HH:mm:ss");
        log.message = condition;
        log.stackTrace = stackTrace;
        if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
        {
            log.logLevel = (int)LogLevel.Error;
            logCounts[log.logLevel]++;
            EnqueueMsg(condition, "E");
            // The first error raised while the window is collapsed expands it and selects that
            // error, so its message and stack trace open in the detail pane. logDatas.Count is
            // read before the Add below, so it is exactly the index the new entry will get.
            if (!isExpand)
            {
                currentLogIndex = logDatas.Count;
                isExpand = true;
            }
        }
        else if (type == LogType.Warning)
        {
            log.logLevel = (int)LogLevel.Warning;
            logCounts[log.logLevel]++;
            EnqueueMsg(condition, "W");
        }
        else if (type == LogType.Log)
        {
            log.logLevel = (int)LogLevel.Info;
            logCounts[log.logLevel]++;
            EnqueueMsg(condition, "D");
        }
        logDatas.Add(log);
        // The view keeps following new entries only if the user was already on the last page.
        // Example: 501 entries give CeilToInt(501 / 500) = 2 pages, and a reader on page 1 of 2
        // stays there.
        var wasOnLastPage = currentPage == totalPage;
        totalPage = Mathf.CeilToInt(1f * logDatas.Count / LOG_PAGE_SIZE);
        if (wasOnLastPage)
        {
            currentPage = totalPage;
        }
        //提示有日志提示和错误提示
        if (logCounts[(int)LogLevel.Warning] > 0)
        {
            fpsColor = Color.yellow;
        }
        if (logCounts[(int)LogLevel.Error] > 0)
        {
            fpsColor = Color.red;
        }

        // Each marker is matched exactly as written, including spacing, and only the newest
        // matching message per slot is kept for the Network tab.
        if (log.message.Contains("Request  >>>"))
        {
            networkLogs[0] = log;
        }
        else if (log.message.Contains("Response <<<"))
        {
            networkLogs[1] = log;
        }
        else if (log.message.Contains("Message >>>"))
        {
            networkLogs[2] = log;
        }
        else if (log.message.Contains("Message <<<"))
        {
            networkLogs[3] = log;
        }
    }

    /// <summary>
    /// GUI
    /// </summary>
    void OnGUI()
    {
        // Both states use window id 0 and only one of them is drawn per frame. GUI.Window returns
        // the rect after any drag, and it is stored back so the position persists.
        if (AppConfig.IsDebug)
        {
            if (!isExpand)
            {
                shrinkRect = GUI.Window(0, shrinkRect, ShrinkGUIWindow, title);
            }
            else
            {
                expandRect = GUI.Window(0, expandRect, ExpansionGUIWindow, title);
            }
        }
    }

    /// <summary>
    /// 屏幕旋转适配
    /// </summary>
    Rect CheckResize(Rect rect)
    {
        // A rotation is recognised only when both width and height have changed. A window past the
        // middle of an axis keeps its distance from the far edge: with width going from 1920 to
        // 1080, x = 1700 becomes 1080 - (1920 - 1700) = 860.
        if (screenWidth != Screen.width && screenHeight != Screen.height)
        {
            if (rect.x / screenWidth > 0.5f)
            {
                rect.x = Screen.width - (screenWidth - rect.x);
            }
            if (rect.y / screenHeight > 0.5f)
            {
                rect.y = Screen.height - (screenHeight - rect.y);
            }
            // The new size is cached so the next call treats the screen as unchanged and falls
            // through to the clamping branch.
            screenWidth = Screen.width;
            screenHeight = Screen.height;
        }
        else
        {
            if (isExpand)
            {
                // The expanded window may be dragged mostly off screen, but at least BUFFER (40)
                // pixels always remain visible so it can be dragged back.
                rect.x = Mathf.Clamp(rect.x, -rect.width + BUFFER, screenWidth - BUFFER);
                rect.y = Mathf.Clamp(rect.y, -rect.height + BUFFER, screenHeight - BUFFER);
            }
            else
            {
                // The collapsed window is kept fully inside the screen.
                rect.x = Mathf.Clamp(rect.x, 0, screenWidth - rect.width);
                rect.y = Mathf.Clamp(rect.y, 0, screenHeight - rect.height);
            }
        }
        return rect;
    }

    /// <summary>
    /// 收缩时UI响应
    /// </summary>
    /// <param name="windowId"></param>
    void ShrinkGUIWindow(int windowId)
    {
        // Applies rotation handling and clamping before anything is drawn, then makes the top
        // 20-pixel strip a drag handle.
        shrinkRect = CheckResize(shrinkRect);
        GUI.DragWindow(new Rect(0, 0, 10000, 20));
        GUI.contentColor = fpsColor;
        if (GUILayout.Button("展开", GUILayout.Width(BTN_WIDTH), GUILayout.Height(BTN_HEIGHT)))
        {
            isExpand = true;
        }
        GUI.contentColor = Color.white;
        // A second DragWindow over the whole window comes after the button, so the button still
        // receives its clicks and the rest of the small window can be dragged.
        GUI.DragWindow(new Rect(0, 0, shrinkRect.width, shrinkRect.height));
    }

    /// <summary>
    /// 展开时UI响应
    /// </summary>
    /// <param name="windowId"></param>
    void ExpansionGUIWindow(int windowId)
    {
        // The expanded window is resized to the current screen each frame before CheckResize, so
        // it always covers the full screen even after a rotation.
        expandRect.width = Screen.width;
        expandRect.height = Screen.height;
        expandRect = CheckResize(expandRect);
        GUI.DragWindow(new Rect(0, 0, 10000, 20));

        GUILayout.BeginHorizontal();
        GUI.contentColor = Color.white;
        DrawHostButton();
        DrawUploadLog();
        DrawHotfixButton();
        GUI.contentColor = fpsColor;
        // Collapsing resets the colour and the error count but keeps the warning count, so the
        // next log call turns the colour yellow again if warnings were seen.
        if (GUILayout.Button("收起", GUILayout.Height(BTN_HEIGHT)))
        {
            isExpand = false;
            fpsColor = Color.white;
            logCounts[(int)LogLevel.Error] = 0;
        }
        GUILayout.EndHorizontal();

        //功能分页
        GUILayout.BeginHorizontal();
        GUI.contentColor = Color.white;
        DrawDebugType(DebugType.Console);
        DrawDebugType(DebugType.Network);
        DrawDebugType(DebugType.Memory);
        DrawDebugType(DebugType.System);
        DrawDebugType(DebugType.Environment);
        GUI.contentColor = Color.white;
        GUILayout.EndHorizontal();

        //console
        if (debugType == DebugType.Console)
        {
            GUILayout.BeginHorizontal();
            // Clearing resets the selection to -1 and the paging to 1/1 along with the data, so
            // the detail pane and page range never point past the emptied list.
            if (GUILayout.Button("清除日志", GUILayout.Height(BTN_HEIGHT)))
            {
                logDatas.Clear();
                logCounts[(int)LogLevel.Info] = 0;
                logCounts[(int)LogLevel.Warning] = 0;
                logCounts[(int)LogLevel.Error] = 0;
                currentLogIndex = -1;
                currentPage = 1;
                totalPage = 1;
                fpsColor = Color.white;
            }
            for (int i = 0; i < LOG_LEVEL_CNT; i++)
            {
                GUI.contentColor = showTypes[i] ? Color.white : Color.gray;
                // Each level button shows its name and count and toggles that level's visibility;
                // a hidden level is drawn grey. Paging restarts at page 1.
                if (GUILayout.Button(string.Format("{0} [{1}]", Enum.GetName(typeof(LogLevel), i), logCounts[i]), GUILayout.Height(BTN_HEIGHT)))
                {
                    showTypes[i] = !showTypes[i];
                    currentPage = 1;
                }
            }
            GUI.contentColor = Color.white;
            GUILayout.EndHorizontal();

            // GUI.skin is shared, so this widens vertical scrollbars for every later GUI draw
            // using the same skin, not only this window.
            GUI.skin.verticalScrollbar.fixedWidth = SCROLL_BAR_WIDTH;
            GUI.skin.verticalScrollbarThumb.fixedWidth = SCROLL_BAR_WIDTH;

            float height;
            //detail
            if (currentLogIndex != -1)
            {
                height = expandRect.height - BTN_GROUP_HEIGHT;
                height = height * 2 / 3;
                var log = logDatas[currentLogIndex];
                GUI.contentColor = LOG_COLORS[log.logLevel];
                detailScroll = GUILayout.BeginScrollView(detailScroll, "Box", GUILayout.Height((expandRect.height - BTN_GROUP_HEIGHT) / 3));
                GUILayout.TextArea(log.message + "\r\n\r\n" + log.stackTrace, fontStyle);
                GUILayout.EndScrollView();
                GUI.contentColor = Color.white;
            }
            else
            {
                height = expandRect.height - BTN_GROUP_HEIGHT;
            }
            //log
            if (totalPage > 1)
            {
                height -= BTN_HEIGHT;
            }
            logScroll = GUILayout.BeginScrollView(logScroll, "Box", GUILayout.Height(height));
            // Pages are cut by raw index into logDatas, before any level filter, so hidden entries
            // still take page slots. On page 2 with 501 entries, start is 500 and end is
            // Clamp(1000, 500, 501) = 501.
            var start = (currentPage - 1) * LOG_PAGE_SIZE;
            var end = Mathf.Clamp(currentPage * LOG_PAGE_SIZE, start, logDatas.Count);
            for (int i = start; i < end; i++)
            {
                var log = logDatas[i];
                var show = showTypes[log.logLevel];
                var color = LOG_COLORS[log.logLevel];
                if (show)
                {
                    GUILayout.BeginHorizontal();
                    var content = string.Format("[{0} {1}] {2}", log.time, Enum.GetName(typeof(LogLevel), log.logLevel), log.message);
                    // Row text is cut at 1000 characters to keep each row short; the full message
                    // stays available in the detail pane.
                    if (content.Length > 1000)
                    {
                        content = content.Substring(0, 1000);
                    }
                    GUI.contentColor = color;
                    var toggle = currentLogIndex == i;
                    // GUILayout.Toggle returns the new state; a change means the row was clicked.
                    // Clicking the selected row clears the selection, and clicking any other row
                    // selects it by its absolute index.
                    if (toggle != GUILayout.Toggle(toggle, content, fontStyle))
                    {
                        if (currentLogIndex == i)
                        {
                            currentLogIndex = -1;
                        }
                        else
                        {
                            currentLogIndex = i;
                        }
                    }
                    GUILayout.FlexibleSpace();
                    GUI.contentColor = Color.white;
                    GUILayout.EndHorizontal();
                }
            }
            GUILayout.EndScrollView();

            if (totalPage > 1)
            {
                GUILayout.BeginHorizontal("Box");
                if (GUILayout.Button("首页", GUILayout.Height(BTN_HEIGHT)))
                {
                    currentPage = 1;
                }
                if (GUILayout.Button("上一页", GUILayout.Height(BTN_HEIGHT)))
                {
                    // Previous and Next are clamped to 1..totalPage, so pressing them at either
                    // end leaves the page unchanged.
                    currentPage = Mathf.Clamp(currentPage - 1, 1, totalPage);
                }
                // Drawn as a button only to show the page counter; its click result is ignored.
                GUILayout.Button(string.Format("当前页: {0} / {1}", currentPage, totalPage), GUILayout.Height(BTN_HEIGHT));
                if (GUILayout.Button("下一页", GUILayout.Height(BTN_HEIGHT)))
                {
                    currentPage = Mathf.Clamp(currentPage + 1, 1, totalPage);
                }
                if (GUILayout.Button("尾页", GUILayout.Height(BTN_HEIGHT)))
                {
                    currentPage = totalPage;
                }
                GUILayout.EndHorizontal();
            }
        }
        //network
        else if (debugType == DebugType.Network)
        {
            GUILayout.BeginVertical("Box");
            GUILayout.BeginHorizontal();
            // isConnect is the value last refreshed by GetNetworkStatus, not a live check; the
            // label uses rich-text colour tags for green or red.
            GUILayout.Label("连接服务器：" + (isConnect ? "<color=#00FF00>已连接</color>" : "<color=#FF0000>未连接</color>"));
            GUILayout.Label("网络状态：" + Enum.GetName(typeof(NetworkReachability), XDevice.GetNetworkType()));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Http Request");
            GUILayout.Label("Http Response");
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            DrawNetworkLog(0);
            DrawNetworkLog(1);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Socket Request");
            GUILayout.Label("Socket Response");
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            DrawNetworkLog(2);
            DrawNetworkLog(3);
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();
        }
        //memory
        else if (debugType == DebugType.Memory)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Memory Information");
            GUILayout.EndHorizontal();

            GUILayout.BeginVertical("Box");
            GUILayout.Label("FPS：" + fps.ToString());
            // Profiler byte counts are divided by 1,000,000 with integer division, so values are
            // whole decimal megabytes rounded down.
            GUILayout.Label("总内存：" + Profiler.GetTotalReservedMemoryLong() / 1000000 + "MB");
            GUILayout.Label("已占用内存：" + Profiler.GetTotalAllocatedMemoryLong() / 1000000 + "MB");
            GUILayout.Label("空闲中内存：" + Profiler.GetTotalUnusedReservedMemoryLong() / 1000000 + "MB");
            GUILayout.Label("总Mono堆内存：" + Profiler.GetMonoHeapSizeLong() / 1000000 + "MB"); // 可用的Mono
            GUILayout.Label("已占用Mono堆内存：" + Profiler.GetMonoUsedSizeLong() / 1000000 + "MB"); // 已用的Mono
            GUILayout.EndVertical();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("卸载未使用的资源", GUILayout.Height(BTN_HEIGHT)))
            {
                // Both actions run synchronously in the click frame; the figures above change on
                // later frames.
                Resources.UnloadUnusedAssets();
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("使用GC垃圾回收", GUILayout.Height(BTN_HEIGHT)))
            {
                GC.Collect();
            }
            GUILayout.EndHorizontal();
        }
        //system
        else if (debugType == DebugType.System)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("System Information");
            GUILayout.EndHorizontal();

            systemScroll = GUILayout.BeginScrollView(systemScroll, "Box");
            // Identifiers are shown in text fields rather than labels so they can be selected and
            // copied on the device.
            GUILayout.TextField("设备标识：" + SystemInfo.deviceUniqueIdentifier);
            GUILayout.TextField("UDID：" + XDevice.GetUDID());
            GUILayout.TextField("UUID：" + XDevice.GetUUID());
            GUILayout.TextField("IMSI：" + XDevice.GetIMSI());
            GUILayout.Label("LanguageCode：" + XDevice.GetLanguageCode());
            GUILayout.Label("LanguageName：" + XDevice.GetLanguageName());
            GUILayout.Label("分辨率：" + Screen.currentResolution.ToString());
            GUILayout.Label("DPI：" + Screen.dpi);
            GUILayout.Label("操作系统：" + SystemInfo.operatingSystem);
            GUILayout.Label("系统内存：" + SystemInfo.systemMemorySize + "MB");
            GUILayout.Label("处理器：" + SystemInfo.processorType);
            GUILayout.Label("处理器数量：" + SystemInfo.processorCount);
            GUILayout.Label("显卡：" + SystemInfo.graphicsDeviceName);
            GUILayout.Label("显卡类型：" + SystemInfo.graphicsDeviceType);
            GUILayout.Label("显存：" + SystemInfo.graphicsMemorySize + "MB");
            GUILayout.Label("显卡标识：" + SystemInfo.graphicsDeviceID);
            GUILayout.Label("显卡供应商：" + SystemInfo.graphicsDeviceVendor);
            GUILayout.Label("显卡供应商标识码：" + SystemInfo.graphicsDeviceVendorID);
            GUILayout.Label("设备模式：" + SystemInfo.deviceModel);
            GUILayout.Label("设备名称：" + SystemInfo.deviceName);
            GUILayout.Label("设备类型：" + SystemInfo.deviceType);
            GUILayout.Label("屏幕旋转：" + Screen.orientation.ToString());
            GUILayout.EndScrollView();
        }
        //environment
        else if (debugType == DebugType.Environment)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Environment Information");
            GUILayout.EndHorizontal();

            GUILayout.BeginVertical("Box");
            GUILayout.Label("项目名称：" + Application.productName);
            GUILayout.Label("产品ID：" + AppConfig.ProductId);
            GUILayout.Label("项目ID：" + Application.identifier);
            GUILayout.Label("Unity版本：" + Application.unityVersion);
            GUILayout.Label("公司名称：" + Application.companyName);
            GUILayout.Label("产品名称：" + AppConfig.ProductName);
            GUILayout.Label("项目版本：" + Application.version);
            GUILayout.Label("资源版本：" + AppConfig.DataVersion);
            GUILayout.Label("包名：" + AppConfig.Package);
            GUILayout.Label("包ID：" + AppConfig.PackageId);
            // title holds the host, version and support string built by GetTitle.
            GUILayout.Label("Version：" + title);
            GUILayout.EndVertical();

            GUILayout.BeginVertical();
            if (GUILayout.Button("游客登录", GUILayout.Height(BTN_HEIGHT)))
            {
                // Runs a Lua snippet through the Lua manager; nothing happens if no Lua manager
                // exists.
                DoString("LoginManager.OnGuestClick();");
            }
            if (GUILayout.Button("关闭DebugView", GUILayout.Height(BTN_HEIGHT)))
            {
                // Destroying the object fires OnDestroy, which detaches the log handler and closes
                // the log file.
                Destroy(gameObject);
            }
            if (GUILayout.Button("退出程序", GUILayout.Height(BTN_HEIGHT)))
            {
                Application.Quit();
            }
            GUILayout.EndVertical();
        }

        // A 20-pixel drag strip along the bottom of the screen, added last so the controls above
        // keep priority for input.
        GUI.DragWindow(new Rect(0, Screen.height - 20, expandRect.width, 20));
    }

    /// <summary>
    /// 功能类型按钮
    /// </summary>
    void DrawDebugType(DebugType targetType)
    {
        // The selected tab is drawn grey; pressing any tab only changes debugType, and the content
        // switch above picks it up on the next GUI pass.
        GUI.contentColor = targetType == this.debugType ? Color.gray : Color.white;
        if (GUILayout.Button(targetType.ToString(), GUILayout.Height(BTN_HEIGHT)))
        {
            this.debugType = targetType;
        }
    }

    /// <summary>
    /// 绘制网络类型
    /// </summary>
    /// <param name="index"></param>
    void DrawNetworkLog(int index)
    {
        // Each pane is half the window width less BUFFER and half the space below the button
        // block; on a 1920x1080 screen that is (1920 - 40) / 2 = 940 by (1080 - 180 - 40) / 2 =
        // 430.
        networkScrolls[index] = GUILayout.BeginScrollView(networkScrolls[index], "Box",
            GUILayout.Width((expandRect.width - BUFFER) / 2),
            GUILayout.Height((expandRect.height - BTN_GROUP_HEIGHT - BUFFER) / 2));
        if (networkLogs[index] != null)
        {
            GUILayout.TextArea(networkLogs[index].message, fontStyle);
        }
        GUILayout.EndScrollView();
    }

    string GetTitle()
    {
        title = host == Host.Local ? "本地" : "线上";
        object version = DoString("if Version ~= nil then return Version.version end;");
        object support = DoString("if Version ~= nil then return Version.support end;");
        title += "_2.2.5." + (version ?? AppConfig.DataVersion);
        title += "_" + (support ?? AppConfig.DataSupport);
        return title;
    }

    bool GetNetworkStatus()
    {
        // A null result leaves isConnect at its previous value, so the Network tab keeps showing
        // the last known state while Lua is unavailable.
        object connect = DoString("if Network ~= nil then return Network.IsConnected() end;");
        if (connect != null)
        {
            isConnect = (bool)connect;
        }
        return isConnect;
    }

    /// <summary>
    /// Runs a Lua string through the manager from XUtils and returns its value as object, or null
    /// when no Lua manager is found.
    /// </summary>
    object DoString(string lua)
    {
        object result = null;
        var luaManager = XUtils.GetLuaManager();
        if (luaManager != null)
        {
            result = luaManager.InvokeString<object>(lua);
        }
        return result;
    }

    void InitHostView()
    {
        // Only the host name of the configured HTTP URL is kept, and whether it contains the fixed
        // substring decides Local or Online.
        hostUrl = new Uri(AppConfig.HttpUrl).Host;
        if (hostUrl.Contains("dev.example"))
        {
            host = Host.Local;
        }
        else
        {
            host = Host.Online;
        }
    }

    void DrawHostButton()
    {
        // Switching only goes ahead while an object named LoginView or HotfixPromptView exists;
        // when neither is found, the press does nothing.
        if (GUILayout.Button(host.ToString(), GUILayout.Height(BTN_HEIGHT)))
        {
            var login = GameObject.Find("LoginView");//如果在游戏内则不可以切换
            var hotfix = GameObject.Find("HotfixPromptView");//如果在游戏内则不可以切换
            if (login == null && hotfix == null)
            {
                return;
            }
            string url = string.Empty;
            // Local switches to the host name captured at startup, and Online switches to the
            // fixed address from GetLocalUrl. Both the API and event URLs are rebuilt from the
            // chosen host.
            switch (host)
            {
                case Host.Local:
                    host = Host.Online;
                    url = hostUrl;
                    break;
                case Host.Online:
                    host = Host.Local;
                    url = GetLocalUrl();
                    break;
            }
            AppConfig.HttpUrl = string.Format("http://{0}/api.php", url);
            AppConfig.EventUrl = string.Format("http://{0}/report.php", url);
            var luaManager = XUtils.GetLuaManager();
            if (luaManager != null)
            {
                // Lua is told to reload its HTTP settings after AppConfig changes, and the title
                // is rebuilt so the new host label shows immediately.
                luaManager.CallLua("Http.UpdateHttp");
            }
            GetTitle();
        }
    }

    string GetLocalUrl()
    {
        return "api.dev.example/india_ucenter/web";
    }

    void DrawHotfixButton()
    {
        if (GUILayout.Button(isHotfix ? hotfixTip : "Hotfix", GUILayout.Height(BTN_HEIGHT)))
        {
            // A new download starts only when none is running and debug mode is on; while it runs,
            // the button shows hotfixTip.
            if (!isHotfix && AppConfig.IsDebug)
            {
                isHotfix = true;
                StartCoroutine(DownloadHotfix());
            }
        }
    }

    /// <summary>
    /// Coroutine that fetches the server manifest, compares it with the local one, downloads what
    /// differs, and rewrites the local manifest. Manifests are lines of the form key|value read by
    /// GetFileList. The server manifest name includes AppConfig.ProductId, and the local one sits
    /// in XUtils.DataPath() named after AppConfig.DataName.
    /// </summary>
    IEnumerator DownloadHotfix()
    {
        string serverText = string.Empty;
        string localText = string.Empty;
        var serverFile = HOTFIX_URL + string.Format("/data_v{0}.txt", AppConfig.ProductId);
        XDebug.Log("Server file " + serverFile);
        var www = new WWW(serverFile);
        yield return www;
        // A network error or an empty manifest ends the run and clears isHotfix, so the button can
        // be pressed again.
        if (www.error != null)
        {
            XDebug.LogError(www.error);
            isHotfix = false;
            yield break;
        }
        else if (www.isDone)
        {
            if (!string.IsNullOrEmpty(www.text))
            {
                serverText = www.text;
            }
            else
            {
                XDebug.LogError("服务器清单文件缺失");
                isHotfix = false;
                yield break;
            }
        }
        var localFile = string.Format("{0}{1}.txt", XUtils.DataPath(), AppConfig.DataName);
        XDebug.Log("Local file " + localFile);
        // A missing local manifest gives empty text, so every server key counts as new.
        if (File.Exists(localFile))
        {
            localText = File.ReadAllText(localFile);
        }

        var serverFiles = GetFileList(serverText);
        var localFiles = GetFileList(localText);

        List<string> downloadList = new List<string>();
        foreach (var key in serverFiles.Keys)
        {
            // The "version" key is compared as an integer, with 0 when there is no local value. If
            // the server number is higher, the whole server key list replaces anything queued so
            // far and the scan stops, forcing a full download. Any other key is queued when it is
            // missing locally or its value differs.
            if (key.Equals("version"))
            {
                if (!localFiles.ContainsKey(key) || !serverFiles[key].Equals(localFiles[key]))
                {
                    int localVersion = localFiles.ContainsKey(key) ? int.Parse(localFiles[key].Trim()) : 0;
                    int serverVersion = int.Parse(serverFiles[key].Trim());
                    if (serverVersion > localVersion)
                    {
                        downloadList.Clear();
                        downloadList.AddRange(serverFiles.Keys);
                        break;
                    }
                }
            }
            else
            {
                if (!localFiles.ContainsKey(key) || !serverFiles[key].Equals(localFiles[key]))
                {
                    downloadList.Add(key);
                }
            }
        }

        XDebug.Log("Download list count: " + downloadList.Count);
        // With nothing to fetch, the button shows its no-update text for three seconds before
        // returning to normal.
        if (downloadList.Count == 0)
        {
            hotfixTip = "无更新";
            yield return new WaitForSeconds(3f);
            hotfixTip = string.Empty;
            isHotfix = false;
        }
        else
        {
            int total = downloadList.Count;
            int succeed = 0;
            for (int i = 0; i < total; i++)
            {
                string file = downloadList[i];
                bool isSuccess = false;
                // The "version" entry has no file to fetch; it counts as a success so its new
                // value is written into the local manifest.
                if (file.Equals("version"))
                {
                    isSuccess = true;
                }
                else
                {
                    // The manifest key is appended directly to the base address for the URL. The
                    // local path drops the key's first character and appends the rest to the data
                    // folder.
                    string url = HOTFIX_URL + file;
                    XDebug.Log(string.Format("Download current {0}, total {1},\nUrl {2}", i + 1, total, url));
                    hotfixTip = string.Format("下载 {0}/{1}", i + 1, total);
                    www = new WWW(url);
                    yield return www;
                    if (www.error != null)
                    {
                        XDebug.LogError(string.Format("下载文件失败, url {0},\n文件:{1},\nError:{2}", url, file, www.error));
                    }
                    else if (www.isDone)
                    {
                        if (www.bytes != null && www.bytes.Length > 0)
                        {
                            try
                            {
                                string local = XUtils.DataPath() + file.Substring(1);
                                // Any key resolving outside the data folder raises an exception.
                                // The catch below logs it and the file counts as failed.
                                if (!IsInsideFolder(XUtils.DataPath(), local))
                                {
                                    throw new IOException("Invalid file path: " + file);
                                }
                                string dir = Path.GetDirectoryName(local);
                                if (!Directory.Exists(dir))
                                {
                                    Directory.CreateDirectory(dir);
                                }
                                XDebug.Log("Save file " + local + ", size " + www.bytes.Length);
                                File.WriteAllBytes(local, www.bytes);
                                isSuccess = true;
                            }
                            catch (Exception e)
                            {
                                XDebug.LogError(e.Message);
                            }
                        }
                    }
                }
                // Only successful entries take the server value into localFiles, so a failed file
                // keeps its old value and differs again on the next run.
                if (isSuccess)
                {
                    if (localFiles.ContainsKey(file))
                    {
                        localFiles[file] = serverFiles[file];
                    }
                    else
                    {
                        localFiles.Add(file, serverFiles[file]);
                    }
                    succeed++;
                }
            }

            // The local manifest is fully rewritten from localFiles, preserving keys that the
            // server manifest no longer lists.
            StringBuilder sb = new StringBuilder();
            foreach (var key in localFiles.Keys)
            {
                sb.Append(key + "|" + localFiles[key] + "\n");
            }
            File.WriteAllText(localFile, sb.ToString());
            hotfixTip = string.Format("完成{0}/{1}", succeed, total);
            XDebug.Log(string.Format("Download finish, succeed {0}, total {1} ", succeed, total));
            yield return new WaitForSeconds(1f);
            hotfixTip = string.Empty;
            isHotfix = false;
            // The application quits only when every queued entry succeeded; with 4 of 5 done, the
            // button shows 完成4/5 and the app keeps running.
            if (succeed == total)
            {
                Application.Quit();
            }
        }
    }

    private static bool IsInsideFolder(string baseDir, string path)
    {
        // Normalises the base folder, using the current directory when it is empty, and forces a
        // trailing separator, so a base of /data does not accept /data2/file. The comparison is
        // ordinal and therefore case-sensitive.
        string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
        {
            root += Path.DirectorySeparatorChar;
        }
        string full = Path.GetFullPath(path);
        return full.StartsWith(root, StringComparison.Ordinal);
    }

    /// <summary>
    /// Parses manifest text into a key-to-value map: lines split on '\n' and fields on '|', both
    /// trimmed, so '\r' line endings are removed. Blank lines and lines without '|' are skipped,
    /// and fields after the second are ignored. A duplicate key makes Add throw; the catch logs it
    /// and returns the entries parsed so far.
    /// </summary>
    public static Dictionary<string, string> GetFileList(string text)
    {
        var result = new Dictionary<string, string>();
        if (!string.IsNullOrEmpty(text))
        {
            try
            {
                string[] files = text.Split('\n');
                foreach (var item in files)
                {
                    if (!string.IsNullOrEmpty(item.Trim()))
                    {
                        string[] values = item.Split('|');
                        if (values.Length >= 2)
                        {
                            result.Add(values[0].Trim(), values[1].Trim());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                XDebug.LogError(e.Message);
            }
        }
        return result;
    }

    private void EnqueueMsg(string content, string level)
    {
        // Nothing is queued before the log file is opened or after it is closed. Messages
        // containing the fixed marker string are left out of the file but still appear on screen.
        if (isStartWrite)
        {
            if (content.Contains("0x1001"))
            {
                return;
            }
            var msg = string.Format("[{0} {1}] {2}", DateTime.Now.ToString(DATE_TIME_FORMAT), level, content);
            // The lock is needed because AutoWriteStream dequeues from the same queue on a
            // thread-pool thread.
            lock (locker)
            {
                msgQueue.Enqueue(msg);
            }
        }
    }

    /// <summary>
    /// 开始写日志
    /// </summary>
    private void StartWriteLog()
    {
        if (!isStartWrite)
        {
            // The worker is queued even if InitialStream failed; with isStartWrite still false,
            // its loop exits at once.
            InitialStream();
            ThreadPool.QueueUserWorkItem(AutoWriteStream);
        }
    }

    /// <summary>
    /// 初始化流
    /// </summary>
    private void InitialStream()
    {
        try
        {
            // One file per day, named log_ plus the yyyyMMdd date; later starts on the same day
            // append to it.
            var today = DateTime.Now.ToString(DATE_FORMAT);
            logPath = Path.Combine(Application.persistentDataPath, "logs");
            logFile = logPath + "/log_" + today + ".txt";
            if (!Directory.Exists(logPath))
            {
                Directory.CreateDirectory(logPath);
            }
            if (!File.Exists(logFile))
            {
                File.Create(logFile).Close();
            }
            if (File.Exists(logFile))
            {
                logStream = new FileStream(logFile, FileMode.Append);
                logWriter = new StreamWriter(logStream, Encoding.UTF8);
            }
            // Only reached when no exception occurred; on failure the catch leaves writing
            // disabled and logs the reason.
            isStartWrite = true;
        }
        catch (Exception ex)
        {
            isStartWrite = false;
            Debug.LogError("Initial log failed!" + ex.Message + ex.StackTrace);
        }
    }

    /// <summary>
    /// 停止写日志
    /// </summary>
    private void StopWriteLog()
    {
        // Closing under the lock means the worker, which checks logWriter for null inside the same
        // lock, never writes to a closed writer. Clearing the flag then ends its loop.
        CloseStream();
        isStartWrite = false;
    }

    /// <summary>
    /// 关闭流
    /// </summary>
    private void CloseStream()
    {
        try
        {
            lock (locker)
            {
                if (logWriter != null)
                {
                    logWriter.Close();
                }
                if (logStream != null)
                {
                    logStream.Close();
                }
                logWriter = null;
                logStream = null;
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Close log failed." + ex.Message + ex.StackTrace);
        }
    }

    /// <summary>
    /// 自动写入流
    /// </summary>
    /// <param name="state"></param>
    private void AutoWriteStream(object state)
    {
        // Writes one queued line per pass and sleeps 500 ms when the queue is empty. The thread
        // stops within one pass after isStartWrite is cleared. Each line is flushed at once, so
        // the file on disk is current when it is uploaded.
        while (isStartWrite)
        {
            string message = string.Empty;
            lock (locker)
            {
                if (msgQueue.Count > 0)
                {
                    message = msgQueue.Dequeue();
                }
            }
            if (string.IsNullOrEmpty(message))
            {
                Thread.Sleep(500);
            }
            else
            {
                try
                {
                    // The writer is used under the same lock as CloseStream, so it cannot be
                    // closed in the middle of a write.
                    lock (locker)
                    {
                        if (logWriter != null)
                        {
                            logWriter.WriteLine(message);
                            logWriter.Flush();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError("Write log into file failed." + ex.Message + ex.StackTrace);
                }
            }
        }
    }

    void DrawUploadLog()
    {
        if (GUILayout.Button(isUploadLog ? uploadTip : "上传日志", GUILayout.Height(BTN_HEIGHT)))
        {
            // A new upload starts only when none is running and debug mode is on; while it runs,
            // the button shows uploadTip.
            if (!isUploadLog && AppConfig.IsDebug)
            {
                isUploadLog = true;
                StartCoroutine(UploadLog());
            }
        }
    }

    /// <summary>
    /// Coroutine that uploads the current day's log as a multipart POST. It copies the file to
    /// log_temp.txt in the same folder and sends the copy's bytes, so the upload is a fixed
    /// snapshot while the background writer may keep appending. The request callback sets isFinish,
    /// and the coroutine polls it every half second.
    /// </summary>
    IEnumerator UploadLog()
    {
        string fileName = Path.GetFileName(logFile);
        string newFileName = "log_temp.txt";
        string newFile = logFile.Replace(fileName, newFileName);

        bool isFinish = false;
        try
        {
            if (!string.IsNullOrEmpty(logFile) && File.Exists(logFile))
            {
                XDebug.Log(string.Format("Upload file:{0}\nUpload url: {1}", logFile, uploadPath));
                // In the callback, a finished request shows the server's response text on the
                // button. Errors and any other end state, such as a timeout or abort, show the
                // failure text instead.
                var request = new BestHTTP.HTTPRequest(new Uri(uploadPath), BestHTTP.HTTPMethods.Post, (req, resp) =>
                {
                    isFinish = true;
                    if (req.State == BestHTTP.HTTPRequestStates.Finished)
                    {
                        uploadTip = resp.DataAsText;
                        XDebug.Log("Upload finish " + resp.DataAsText);
                    }
                    else if (req.State == BestHTTP.HTTPRequestStates.Error)
                    {
                        uploadTip = "上传失败";
                        XDebug.LogError("Upload failed\n" + req.Exception.Message + "\n" + req.Exception.StackTrace);
                    }
                    else
                    {
                        uploadTip = "上传失败";
                        XDebug.LogError("Upload failed timeout");
                    }
                });
                // The connection must open within 3 seconds and the whole request finish within
                // 10, so the polling loop below cannot wait indefinitely for the callback.
                request.ConnectTimeout = TimeSpan.FromSeconds(3);
                request.Timeout = TimeSpan.FromSeconds(10);

                File.Copy(logFile, newFile, true);
                var bytes = File.ReadAllBytes(newFile);
                if (bytes != null && bytes.Length > 0)
                {
                    object playerId = DoString("if GamePlayer ~= nil then return GamePlayer.playerId end;");
                    HTTPMultiPartForm form = new HTTPMultiPartForm();
                    form.AddField("package", AppConfig.Package);
                    // The uploaded file name combines the Lua player id, or the device name when
                    // that is null, with the UDID and a _log.txt suffix.
                    form.AddField("fileName", (playerId ?? XDevice.GetDeviceName()) + "_" + XDevice.GetUDID() + "_log.txt");
                    form.AddBinaryData("file", bytes);
                    request.SetForm(form);
                    request.Send();
                }
                else
                {
                    // An empty log file sends nothing, and the coroutine finishes without changing
                    // uploadTip.
                    isFinish = true;
                }
            }
            else
            {
                isFinish = true;
                uploadTip = "日志文件不存在";
                XDebug.LogError("Upload failed, file not exist");
            }
        }
        catch (Exception e)
        {
            isFinish = true;
            uploadTip = "上传失败";
            XDebug.LogError("Upload error\n" + e.Message + "\n" + e.StackTrace);
        }
        // Every branch above either sets isFinish directly or sends a request whose callback sets
        // it.
        while (!isFinish)
        {
            yield return new WaitForSeconds(0.5f);
        }
        // The result stays on the button for one more second before the flag is cleared and the
        // button accepts presses again.
        yield return new WaitForSeconds(1f);
        isUploadLog = false;
    }
}
