using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Extension;
using Framework;
using LuaInterface;
using Facebook.Unity;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

#if UNITY_IOS
#endif

public class NativeCall : MonoBehaviour
{
    private const string LuaFile = "NativeAgent";    
    private static NativeCall _instance;
    private static LuaManager _luaMgr;

    public static void Create(GameObject go)
    {
        _instance = go.GetComponent<NativeCall>();
        if (_instance == null)
            _instance = go.AddComponent<NativeCall>();
    }

    #region Lua方法
    public static void CallLua(string func,string args) 
    {        
		if (_luaMgr == null)
			_luaMgr = XUtils.GetLuaManager();
        _luaMgr.CallLua(LuaFile + "." + func, args);
    }

    public void NativeCallLua(string str)
    {
        string[] args = str.Split('#');
        CallLua(args[0], args[1]);
    }
    #endregion

    #region Facebook

    #region FacebookResultCode
    private const int FB_Init_Failed = 1;
    private const int FB_Login_Cancel = 2;
    private const int FB_Login_Failed = 3;
    private const int FB_Login_Success = 0;
    #endregion

    private static HideUnityDelegate hidden = delegate (bool isGameShown) {
        XDebug.Log("Game Resume & Pause:" + isGameShown);
    };

    public static void InitFacebook(Action callback)
    {
        if (!FB.IsInitialized)
        {
			FB.Init(delegate () {
				callback.Invoke();
			}, hidden);
        }
        else
        {
            callback.Invoke();
        }
    }

    public static void LoginFacebook(LuaFunction func)
	{
		InitFacebook (() => {
            if (FB.IsInitialized)
            {           
                if (FB.IsLoggedIn) FB.LogOut();
                FB.ActivateApp();
                List<string> permissions = new List<string>() { "public_profile", "email" };
                FB.LogInWithReadPermissions(permissions, delegate (ILoginResult result) {
                    if (result == null)
                    {
                        XDebug.LogError("Facebook login failed:Result is null");
                        func.Call(FB_Login_Failed, "Result is null");
                        return;
                    }
                    if (!string.IsNullOrEmpty(result.Error))
                    {
                        XDebug.LogError("Facebook login Error:" + result.Error);
                        func.Call(FB_Login_Failed, result.Error);
                        return;
                    }
                    if (result.Cancelled)
                    {
                        XDebug.Log("User canceled Facebook login");
                        func.Call(FB_Login_Cancel, "Facebook login canceled!");
                        return;
                    }
                    if (string.IsNullOrEmpty(result.RawResult))
                    {
                        XDebug.LogError("Facebook login exception:RawResult is empty!");
                        func.Call(FB_Login_Failed, "Facebook RawResult is empty!");
                        return;
                    }
                    XDebug.Log("User login Facebook success!");
					func.Call(FB_Login_Success, result.RawResult);
                });
            }
            else
            {
				XDebug.LogError("Failed to Initialize Facebook SDK");
                func.Call(FB_Init_Failed, "Init Facebook failed!");
            }
        });
	}

    public static void LogoutFacebook()
    {
        FB.LogOut();
    }

    public static void InviteFbFriends(string message, LuaFunction func)
	{
		InitFacebook (() => {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
                List<object> AppRequestFilters = new List<object> { "app_non_users" };
                FB.AppRequest(message, null, AppRequestFilters, null, null, null, null, delegate (IAppRequestResult result) {
                    if (result == null)
                    {
                        XDebug.LogError("Facebook invite failed:Result is null");
                        func.Call(FB_Login_Failed, "Facebook result is null");
                        return;
                    }
                    if (!string.IsNullOrEmpty(result.Error))
                    {
                        XDebug.LogError("Facebook invite Error:" + result.Error);
                        func.Call(FB_Login_Failed, result.Error);
                        return;
                    }
                    if (result.Cancelled)
                    {
                        XDebug.Log("User canceled Facebook invite");
                        func.Call(FB_Login_Cancel, "Facebook login canceled!");
                        return;
                    }
                    if (string.IsNullOrEmpty(result.RawResult))
                    {
                        XDebug.LogError("Facebook invite exception:RawResult is empty!");
                        func.Call(FB_Login_Failed, "Facebook RawResult is empty!");
                        return;
                    }
                    XDebug.Log("User invite Facebook success!");
					func.Call(FB_Login_Success, result.RawResult);
                });
            }
            else
            {
                XDebug.LogError("Failed to Initialize Facebook SDK");
                func.Call(FB_Init_Failed, "Init Facebook failed!");
            }
        });
	}

    public static void InviteFbFriends(string message, string[] to, LuaFunction func)
    {
        InitFacebook(() => {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
                FB.AppRequest(message, to, null, null, null, null, null, delegate (IAppRequestResult result) {
                    if (result == null)
                    {
                        XDebug.LogError("Facebook invite failed:Result is null");
                        func.Call(FB_Login_Failed, "Facebook Result is null");
                        return;
                    }
                    if (!string.IsNullOrEmpty(result.Error))
                    {
                        XDebug.LogError("Facebook invite Error:" + result.Error);
                        func.Call(FB_Login_Failed, result.Error);
                        return;
                    }
                    if (result.Cancelled)
                    {
                        XDebug.Log("User canceled Facebook invite");
                        func.Call(FB_Login_Cancel, "Facebook login canceled!");
                        return;
                    }
                    if (string.IsNullOrEmpty(result.RawResult))
                    {
                        XDebug.LogError("Facebook invite exception:RawResult is empty!");
                        func.Call(FB_Login_Failed, "Facebook RawResult is empty!");
                        return;
                    }
                    XDebug.Log("User invite Facebook success!");
					func.Call(FB_Login_Success, result.RawResult);
                });
            }
            else
            {
                XDebug.LogError("Failed to Initialize Facebook SDK");
                func.Call(FB_Init_Failed, "Init Facebook failed!");
            }
        });
    }

    public static void GetFBUserInfo(string query, LuaFunction func)
    {
        InitFacebook(() => {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
                FB.API(query, HttpMethod.GET, delegate(IGraphResult result) {
                    if(result != null && !string.IsNullOrEmpty(result.RawResult)){
                        func.Call(result.RawResult);  
                    }                   
                    else{
                        XDebug.LogError("Get Facebook user info failed:" + (result != null ? result.Error : "Result is null"));
                        func.Call(string.Empty);                                          
                    }
                });
            }
        });
    }

    public static void FBShare(string appUrl, string title, string content, string photoUrl, LuaFunction func)
    {      
        Uri gameUrl = new Uri(appUrl);
		
		InitFacebook(delegate() 
		{
			if (!FB.IsInitialized)
			{
				return;
			}
		
			FB.ActivateApp();
			FB.ShareLink(gameUrl, title, content, null, delegate(IShareResult result) {
				if (result == null)
				{
                    XDebug.LogError("Facebook share failed:Result is null");
					func.Call(FB_Login_Failed, "Facebook Result is null");	   
					return;
				}			

				if (!string.IsNullOrEmpty(result.Error))
				{
                    XDebug.LogError("Facebook share Error:" + result.Error);
					func.Call(FB_Login_Failed, result.Error);	    
					return;
				}
				
				if (result.Cancelled)
				{
					XDebug.Log("User canceled Facebook share");
					func.Call(FB_Login_Cancel, "Facebook login canceled!");		    
					return;
				}
			
				if (string.IsNullOrEmpty(result.RawResult))
				{
                    XDebug.LogError("Facebook share exception:RawResult is empty!");
					func.Call(FB_Login_Failed, "Facebook RawResult is empty!");     
					return;
				}
                   
                XDebug.Log("User share Facebook success!");              
                func.Call(result.RawResult);                    
			});            
		});
    }

    public static void LineShareText(string text)
    {
        Application.OpenURL(string.Format("line://msg/text/{0}", Uri.EscapeDataString(text)));
    }

    public static void WhatsAppShareText(string text)
    {
        Application.OpenURL(string.Format("whatsapp://send?text={0}", Uri.EscapeDataString(text)));
    }

    public static void MessengerShareText(string title, string message, string url)
    {
        Call("_sendToMessenger", title, message, url);
    }

    public static void LogActiveApp()
    {
        InitFacebook(() => {
            FB.ActivateApp();
        });
    }

    public static void LogFBEvent(string eventName, string eventKey, string eventValue)
    {
        InitFacebook(() => {
            if (string.IsNullOrEmpty(eventKey))
            {
                FB.LogAppEvent(eventName);
            }
            else
            {
                if (string.IsNullOrEmpty(eventValue))
                {
                    eventValue = "1";
                }

                var parameters = new Dictionary<string, object>();
                parameters.Add(eventKey, eventValue);
                FB.LogAppEvent(eventName, 1.0f, parameters);
            }
        });
    }

	public static void LogFBEvent(string eventName, float eventValue)
	{
        InitFacebook(() => {
            FB.LogAppEvent(eventName, eventValue);
        });
	}

	public static void LogFBPurchase(float purchase, string currency)
	{
		InitFacebook(()=>{
			FB.LogPurchase(purchase, currency);
		});
	}

    #endregion

    #region CallAndroid
    private static T Call<T>(string methodName, params object[] args)
	{
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        return jo.Call<T>(methodName, args); 
    }
    private static void Call(string methodName, params object[] args)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call(methodName, args);
    }
    private static T CallMgr<T>(string mgrGetter, string mgrMethod, params object[] args)
    {
        AndroidJavaObject mgr = Call<AndroidJavaObject>("_getManagement");
        AndroidJavaObject instance = mgr.Call<AndroidJavaObject>(mgrGetter);
        return instance.Call<T>(mgrMethod, args);
    }
    private static void CallMgr(string mgrGetter, string mgrMethod, params object[] args)
    {
        AndroidJavaObject mgr = Call<AndroidJavaObject>("_getManagement");
        AndroidJavaObject instance = mgr.Call<AndroidJavaObject>(mgrGetter);
        instance.Call(mgrMethod, args);
    }
    #endregion

    #region Google Pay
    public static void InitGooglePay()
	{
		XDebug.Log("Google pay initialize!");
		CallMgr("_getIabManager", "_initialize");
	}

	public static void UnInitGooglePay()
	{
		XDebug.Log("Google pay uninitialize!");
		CallMgr ("_getIabManager", "_uninitialize");
	}

	public static void QueryInventory(string json)
	{
		XDebug.Log (json);
		CallMgr ("_getIabManager", "_queryInventory", json);
	}

	public static string GetGLPrice(string sku)
	{
		return CallMgr<string> ("_getIabManager", "_getPrice", sku);
	}

	public static void PayGoogle(string json)
	{
		XDebug.Log (json);
		CallMgr ("_getIabManager", "_payByGoogle", json);
	}

	/// <summary>
	/// Logins the google.
	/// </summary>
    public static void LoginGoogle()
	{
		XDebug.Log ("Login Google");
		CallMgr ("_getGoogleManager", "_doLogin");
	}
 
	public static void LogoutGoogle()
	{
		XDebug.Log ("Logout Google");
		CallMgr ("_getGoogleManager", "_doLogout");
	}
	#endregion

	#region AppleStore Pay
	public static void InitApplePay()
	{
		XDebug.Log ("Apple pay initialize!");
	}

	public static string GetIOSPrice(string sku)
	{
		return string.Empty;
	}

	public static void QueryProducts(string json){
		XDebug.Log (json);
	}

	public static void PayApple(string json)
	{
		XDebug.Log (json);
	}
	#endregion

	public static void DoWithWebView(string url)
	{
        if (url.StartsWith("http:") || url.StartsWith("https:"))
        {
            UIWebView webView = UIWebView.Create(() => {
                _instance.NativeCallLua("WebViewResult#{\"code\":0}");
            });
            webView.OpenWebView(url);
        }
        else
        {
            XUtils.OpenURL(url);
        }
    }


    #region Oppo
    public static void LoginOppo()
    {
        XDebug.Log("Login Oppo");
        CallMgr("_getOppoManager", "_doLogin");
    }

    public static void PayOppo(string json)
    {
        XDebug.Log(json);
        CallMgr("_getOppoManager", "_doPay", json);
    }
    #endregion

    #region Vivo
    public static void LoginVivo()
    {
        XDebug.Log("Login Vivo");
        CallMgr("_getVivoManager", "_doLogin");
    }

    public static void PayVivoCheckout(string json)
    {
        XDebug.Log(json);
        CallMgr("_getVivoManager", "_doPaymentCheckout", json);
    }

    public static void PayVivoSms(string json)
    {
        XDebug.Log(json);
        CallMgr("_getVivoManager", "_doPaymentSms", json);
    }
    #endregion

    #region 拍照 图片
    public static void OpenCamera()
    {
        XDebug.Log("Select photo with camera");
        CallMgr("_getImageManager", "_openCamera");
    }

    public static void OpenImages(bool isFixedSize)
    {
        XDebug.Log("Select photo from image");
        CallMgr("_getImageManager", "_openImages", isFixedSize);
    }

    public static string GetImageDir()
    {
        return CallMgr<string>("_getImageManager", "_getImageDir");
    }

    /// <summary>
    /// 判断是否64位运行
    /// </summary>
    /// <returns></returns>
    public static bool IsRunTimeARM64()
    {
        return IntPtr.Size >= 8;
    }
    #endregion

    #region 获得UUID
    public static string GetUUID()
    {
        string uuid = SystemInfo.deviceUniqueIdentifier;
		uuid = Call<string> ("_getUUID");
        return uuid;
    }
    #endregion

    #region 获得SIM卡信息
    public static string GetIMSI()
    {
        return string.Empty;
    }
    #endregion

    #region SHARE
    public static void OpenFacebook(string url)
    {
        Call("_openFacebook", url);
    }

    public static void OpenApplication(string url)
    {
        Call("_openApplication", url);
    }

    public static void OpenSmsView(string message)
    {
        Call("_openSmsView", message);
    }

    public static string CaptureScreenshot()
    {
        ScreenCapture.CaptureScreenshot(Application.persistentDataPath + "/CaptureScreenshot.png");
        return Application.persistentDataPath + "/CaptureScreenshot.png";
    }

    public static void OpenShareView(string title, string message, string url)
    {
        Call("_openShareView", title, message, url);
    }

    public static void OpenShareView(string title, string message)
    {
        Call("_openShareView", title, message, string.Empty);
    }
    #endregion

    #region IP
    public static string GetIPAddress(string host)
    {
        return host + "&&" + "ipv4";
    }
    #endregion

    #region 计费
	//统计打点
	public static void LogEvent(string eventName, string eventKey, string eventValue)
	{
        LogFBEvent(eventName, eventKey, eventValue);
        LogAFEvent(eventName, eventKey, eventValue);
    }

	public static void LogEvent(string eventName, float eventValue)
	{
        LogFBEvent(eventName, eventValue);
    }

	public static void LogPurchase(float purchase, string currency)
	{
	}
	#endregion

	#region 剪切板
	public static void SetClipboard(string text)
	{
		Call ("_setClipboard", text);
	}

	public static string GetClipboard()
	{
		return Call<string>("_getClipboard");
	}
    #endregion

    #region 唤醒
    public static string GetSchemeData()
    {
		return Call<string> ("_getSchemeData");
    }

	public static void ClearSchemeData()
	{
		Call ("_clearSchemeData");
	}
	#endregion

	#region 时间选择器
	public static void ShowDatepicker()
    {
		Call("_showDatepicker");
    }
    #endregion

    #region ENV Check
	public static void CheckEnv()
	{
		Call ("_checkEnv", AppConfig.IsDebug);
	}
	#endregion

    #region AppsFlyer
    public static void LogAFEvent(string eventName, string eventKey, string eventValue)
    {
        if (string.IsNullOrEmpty(eventKey))
        {
            eventKey = eventName;
        }

        if (string.IsNullOrEmpty(eventValue))
        {
            eventValue = "1";
        }

        Dictionary<string, string> userParam = new Dictionary<string, string>();
        userParam.Add(eventKey, eventValue);
        AppsFlyerSDK.AppsFlyer.sendEvent(eventName, userParam);
    }

	public static void LogAFPurchase(float purchase, string currency)
    {        
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("af_currency", currency);
        eventValue.Add("af_revenue", purchase.ToString());
        eventValue.Add("af_quantity", "1");
        AppsFlyerSDK.AppsFlyer.sendEvent("af_purchase", eventValue);
    }

    public static string GetAttribute()
    {
        return AppsFlyerObjectScript.strAttribute;
    }
    #endregion

    #region SDK manager

    public static void SetSdkUserId(string userId)
    {
        BuglyAgent.SetUserId(userId);
        AppsFlyerSDK.AppsFlyer.setCustomerUserId(userId);
    }

    public static void AddSceneData(SceneData key,string value)
    {
        BuglyAgent.AddSceneData(key.ToString(), value);
    }
    #endregion

    #region Event Report
    public static void ReportEvent(string data)
    {
        var encData = Encoding.Default.GetBytes(data);
        var b64 = Convert.ToBase64String(encData);
        var sign = XUtils.MD5(XNetwork.EventKey + b64);
        _instance.StartCoroutine(NativeCall.DoEvent(sign, data));        
    }

    private static IEnumerator DoEvent(string sign, string data)
    {
        WWWForm form = new WWWForm();
        form.AddField("sign", sign);
        form.AddField("data", data);
        WWW www = new WWW(AppConfig.EventUrl, form);
        yield return www;        
        if (string.IsNullOrEmpty(www.error))
            XDebug.Log("Event report success:" + data);
        else
            XDebug.Log("Event report failure:" + www.error + ",  " + data);
    }
    #endregion

    #region GPS
    public static void GetLocationInfo(LuaFunction callback)
    {
        _instance.StartCoroutine(NativeCall.GetGPS(callback));
    }

    private static IEnumerator GetGPS(LuaFunction callback)
	{
        string gpsInfo = string.Empty;
        if (!Input.location.isEnabledByUser) {
            if (callback != null)
            {
                callback.Call(gpsInfo);              
            }
            yield break;
        }
            
		Input.location.Start (10f, 10f);
        int maxWait = 5;
        while ((Input.location.status == LocationServiceStatus.Initializing) && (maxWait > 0))
        {
            yield return new WaitForSeconds(1);
            maxWait--;
        }

        if (maxWait < 1)
        {
            Input.location.Stop ();
            if (callback != null)
            {
                callback.Call(gpsInfo);              
            }
            yield break;
        }
            
        if (Input.location.status == LocationServiceStatus.Failed)
        {
            Input.location.Stop ();
            if (callback != null)
            {
                callback.Call(gpsInfo);
            }
            yield break;
        }
           
		gpsInfo = Input.location.lastData.latitude.ToString(CultureInfo.InvariantCulture) + "," + Input.location.lastData.longitude.ToString (CultureInfo.InvariantCulture);
        Input.location.Stop ();

        if (callback != null)
        {
            callback.Call(gpsInfo);          
        }
    }
    #endregion
}
