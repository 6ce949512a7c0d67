/*
 * Wraps static calls into Android classes for ads, payment, sharing, toasts and event logging,
 * created lazily through Instance. Init looks up the Java classes and the current activity, starts
 * the ad and pay sides, then creates the AdVedioCallBack and PayCallback GameObjects and passes
 * their names to Java so results can come back to them. Most methods log, then call Java only if
 * the matching class was found, and isDebug makes callbacks fire locally instead. The PlayerPrefs
 * key IS_ADS_FREE, set by SetAdFree or by a successful payment, stops full-screen ads.
 */
using UnityEngine;
using System.Collections;
using System;

public class Evledex4Unity
{
    private static Evledex4Unity mInstance;

    ///AnDroid端Ad中心类名
    private readonly string AndroidAdClassName;

    //AnDroid端Game中心类名
    private readonly string AndroidGameApiClassName;

    //AnDroid端Activity名
    private readonly string UnityPlayerName;

    /// AnDroid端Pay中心名
    private readonly string AndroidPayClassName;


    ///AnDroid端Ad中心对象(用于调用AnDroid端Ad中心包的方法)
    private AndroidJavaClass mAndroidAdClass = null;

    /// AnDroid端Pay中心名 
    private AndroidJavaClass mAndroidPayClass = null;


    private AndroidJavaObject mActivity = null;
    private AndroidJavaObject mWindow = null;


    //AnDroid端Game中心对象(用于调用AnDroid端Game中心包的方法)
    private AndroidJavaClass mAndroidGameApiClass = null;

    //是否开启日志
    internal bool isDebug;
    internal string debugPayStr;

    private bool isShowVideoIcon;

    public string curIconName;

    public static Evledex4Unity Instance
    {
        get
        {
            // The first read builds the object and runs Init, which creates GameObjects, so this
            // must first be read on Unity's main thread.
            if (mInstance == null)
            {
                mInstance = new Evledex4Unity();
                mInstance.Init();
            }
            return mInstance;
        }
    }

    private void Init()
    {
        // Init runs right after the constructor sets isDebug to false, so on first access this
        // branch is taken.
        if (!isDebug)
        {

            if (mAndroidGameApiClass == null)
            {
                mAndroidGameApiClass = new AndroidJavaClass(AndroidGameApiClassName);
            }

            if (mAndroidAdClass == null)
            {
                mAndroidAdClass = new AndroidJavaClass(AndroidAdClassName);
            }

            if (mAndroidPayClass == null)
            {
                mAndroidPayClass = new AndroidJavaClass(AndroidPayClassName);
            }


            if (mActivity == null)
            {
                // The using block disposes only the UnityPlayer class handle; the activity it
                // returns is kept and passed to later calls.
                using (AndroidJavaClass jc = new AndroidJavaClass(UnityPlayerName))
                {
                    mActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");

                }
            }

            if (mAndroidAdClass != null && mActivity != null)
            {
                mAndroidAdClass.CallStatic("init", mActivity);
            }
            if (mAndroidPayClass != null && mActivity != null)
            {
                mAndroidPayClass.CallStatic("onCreate", mActivity);
            }

            if (mWindow == null && mActivity != null)
            {
                mWindow = mActivity.Call<AndroidJavaObject>("getWindow");
            }
        }


        // AddComponent runs Awake at once, so AdVedioCallBack.Instance and AdPayCallback.Instance
        // are both set when Init returns.
        GameObject gameObject = new GameObject();
        gameObject.name = "AdVedioCallBack";
        // The handle name is sent before the component is added, and it must match the GameObject
        // name.
        SetHandleName(gameObject.name);
        gameObject.AddComponent<AdVedioCallBack>();


        GameObject payGameObject = new GameObject();
        payGameObject.name = "PayCallback";

        if (mAndroidPayClass != null)
        {
            // The pay side gets only the name, while SetHandleName also passes the activity.
            mAndroidPayClass.CallStatic("setHandleName", payGameObject.name);
        }

        payGameObject.AddComponent<AdPayCallback>();
    }

    private void SetHandleName(string name)
    {
        if (!isDebug)
        {
            mAndroidAdClass.CallStatic("setHandleName", mActivity, name);
        }
    }

    //广告条
    public void ShowBanner(string position)
    {
        Debug.Log("+++ ShowBanner: " + position);
        if (mAndroidAdClass != null)
        {
            mAndroidAdClass.CallStatic("showAd", mActivity, position);
        }
    }

    public void CloseBanner()
    {
        Debug.Log("+++ CloseBanner");
        if (mAndroidAdClass != null)
        {
            mAndroidAdClass.CallStatic("closeBannerAd", mActivity);
        }
    }

    /// <summary>
    /// fb 分享
    /// </summary>
    public void FbShare()
    {
        Debug.Log("+++ Share To Fb");
        if (!isDebug)
        {
            mAndroidAdClass.CallStatic("shareFb", mActivity);
        }
    }

    public void SetAdFree()
    {
        Debug.Log("+++ Ads is free now");
        PlayerPrefs.SetInt("IS_ADS_FREE", 1);
    }

    public void AndroidFullAd(string type)
    {
        // Once ads are free no full-screen ad is requested, including the pause ad fired by
        // AdVedioCallBack.
        if (PlayerPrefs.GetInt("IS_ADS_FREE", 0) == 1)
        {
            Debug.Log("+++ FullAd: " + type + " is Free");
            return;
        }

        Debug.Log("+++ ShowFullScreenAd: " + type);
        if (mAndroidAdClass != null)
        {
            mAndroidAdClass.CallStatic("showFullAd", mActivity, type);
        }
    }

    public void ShowFullScreenAd(string type)
    {
        // Goes through AdVedioCallBack, so the ad is requested one second later by showDelayOver
        // calling AndroidFullAd.
        AdVedioCallBack.Instance.showDelayFull(type);
    }

    /// <summary>
    /// 展示视频广告
    /// </summary>
    /// <param name="type"></param>
    public void ShowVideoAd(string type)
    {
        Debug.Log("+++ ShowVideoAd: " + type);
        if (mAndroidAdClass != null)
        {
            mAndroidAdClass.CallStatic("showVideo", mActivity, type);
        }
    }


    /// <summary>
    /// 退出游戏
    /// </summary>
    public void ExitGame()
    {
        Debug.Log("+++ ExitGame: ");
        if (mAndroidAdClass != null)
        {
            mAndroidAdClass.CallStatic("showExitDialog", mActivity, "Are you sure exit game?");
        }
    }




    public void Pay(int payid)
    {
        Debug.Log("+++ pay id: " + payid);
        if (mAndroidPayClass != null)
        {
            mAndroidPayClass.CallStatic("doCharge", payid);
        }
    }

    public void Pay(int payid, string payStr)
    {
        Debug.Log("+++ pay id: " + payid + "   payStr: " + payStr);
        // Kept so that in debug mode AdPayCallback can hand this string back as a success.
        debugPayStr = payStr;
        if (mAndroidPayClass != null)
        {
            mAndroidPayClass.CallStatic("doCharge", payid, payStr);
        }
    }

    /// <summary>
    /// 打印吐司
    /// </summary>
    /// <param name="s"></param>
    public void ShowToast(string s)
    {
        Debug.Log("+++Show Tosat：" + s);
        if (mAndroidPayClass != null)
        {
            mAndroidAdClass.CallStatic("toast", s);
        }
    }

    public long getFakeServerTime()
    {
        // Whole seconds since the Unix epoch from the device clock in UTC; integer division drops
        // the fraction, so 15,000,000 ticks give 1.
        TimeSpan span = DateTime.UtcNow - DateTime.UnixEpoch;
        return span.Ticks / TimeSpan.TicksPerSecond;
    }

    public void Toast(string msg)
    {
        Debug.Log("+++ Show Toast:" + msg);
        if (mAndroidPayClass != null)
        {
            mAndroidAdClass.CallStatic("showAlertDialog", msg);
        }
    }

    public void ShowVideoRewardDlg(int gold)
    {
        string message = string.Format("Congratulations! Get a double rewards, Gold: {0}", gold);
        Toast(message);
    }

    public void ShowVideoIcon(string imgName, string position, int x, int y, int w, int h, bool animation)
    {
        isShowVideoIcon = true;
        // HiddenVideoIcon resets this to an empty string and clears isShowVideoIcon.
        curIconName = imgName;
        if (mAndroidAdClass != null)
        {
            mAndroidAdClass.CallStatic("showVideoIcon", imgName, position, x, y, w, h, animation);
        }
    }

    public void HiddenVideoIcon()
    {
        isShowVideoIcon = false;
        curIconName = "";
        if (mAndroidAdClass != null)
        {
            mAndroidAdClass.CallStatic("hiddenVideoIcon");
        }
    }

    public bool CheckInVideoIconArea()
    {
        if (!isShowVideoIcon)
        {
            return false;
        }
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            TouchPhase phase = touch.phase;
        }
        return false;
    }

    public Evledex4Unity()
    {
        AndroidAdClassName = "apart.culottes.Fatty";
        AndroidGameApiClassName = "com.page.biz.GameApi";
        UnityPlayerName = "com.unity3d.player.UnityPlayer";
        AndroidPayClassName = "apart.culottes.Embryo";
        isDebug = false;
        debugPayStr = "";

        curIconName = "";

    }

    public bool IsVideoReadyPlay()
    {
        if (!isDebug)
        {
            if (mAndroidAdClass != null)
            {
                return mAndroidAdClass.CallStatic<bool>("checkVideoIsReadyToPlay");
            }
        }

        // Returns true in debug mode or when the ad class was not found, so a caller would go on
        // to ShowVideoAd.
        return true;
    }

    public void CloseWindow()
    {
        Debug.Log("+++ CloseWindow");
        if (mAndroidGameApiClass != null)
        {
            mAndroidGameApiClass.CallStatic("removePage");
        }
    }

    public float GetBannerHeight()
    {
        if (mAndroidAdClass != null)
        {
            // Returns 0 below when the ad class was not found.
            return mAndroidAdClass.CallStatic<float>("getBannerHeight");
        }

        return 0;
    }

    public void LogEvent(string name, string param)
    {
        Debug.Log("+++ LogEvent: " + name + "..." + param);
        if (mAndroidAdClass != null)
        {
            mAndroidAdClass.CallStatic("commonLog", name, param);
        }
    }
}



public partial class AdPayCallback : MonoBehaviour
{
    private static AdPayCallback mInstance;
    /// <summary>
    /// One pending success action and one failure action; each Set call replaces the earlier one.
    /// </summary>
    private System.Action<string> callback;
    private System.Action callbackFailed;

    public static AdPayCallback Instance
    {
        get
        {
            return mInstance;
        }
    }

    void Awake()
    {
        Debug.Log("+++AdPayCallback Awake: ");
        mInstance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void handleResult(string result)
    {
        Debug.Log("+++AdPayCallback handleResult: " + result);
        if (!string.IsNullOrEmpty(result))
        {
            // Expects comma-separated fields with the status first, then the pay id and pay
            // string.
            string[] paySign = result.Split(new[] { ',' });

            // Success needs "1" first and at least three fields, so "1,5,gems" hands "gems" to the
            // callback; with no callback registered it returns before IS_ADS_FREE is set.
            if (paySign[0].Equals("1"))
            {
                Debug.Log("+++AdPayCallback payid : " + paySign[1]);
                Debug.Log("+++AdPayCallback payStr : " + paySign[2]);

                if (callback == null)
                {
                    return;
                }
                callback(paySign[2]);
                callback = null;
                PlayerPrefs.SetInt("IS_ADS_FREE", 1);
            }
            else
            {
                // Any other first field reports failure, and the success callback stays
                // registered.
                if (callbackFailed != null)
                {
                    callbackFailed();
                    callbackFailed = null;
                }
            }
        }
    }
    public void SetCallback(System.Action<string> action)
    {
        callback = action;
        if (Evledex4Unity.Instance.isDebug)
        {
            StartCoroutine(PayCallback());
        }
    }
    IEnumerator PayCallback()
    {
        // Waits one frame, so the debug success arrives after SetCallback returns and carries the
        // pay string saved by the last two-argument Pay call.
        yield return null;
        callback(Evledex4Unity.Instance.debugPayStr);
    }

    public void SetCallbackFailed(System.Action action)
    {
        callbackFailed = action;
    }
}
