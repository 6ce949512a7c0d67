/*
 * Bridges native ad results back into game code and runs a full-screen ad after a pause. Callers
 * register one-shot actions with SetCallback (reward video) and SetOnClose (interstitial), and
 * handleResult or fullhandleResult fire and clear them. In debug mode the action runs at once.
 * Awake sets the single instance when Evledex4Unity adds this component, so Instance stays null
 * until Evledex4Unity.Instance is first read.
 */
using UnityEngine;
using System;

public partial class AdVedioCallBack : MonoBehaviour
{
    private static AdVedioCallBack mInstance;
    private Action onWatchVedioSuccess, onAdClose;
    private float timeAtPauseStart;
    private bool isPause;
    private string delayFullIndex;

    public static AdVedioCallBack Instance
    {
        get
        {
            return mInstance;
        }
    }

    void Awake()
    {
        Debug.Log("+++AdVedioCallBack Awake: ");
        mInstance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void handleResult(string result)
    {
        Debug.Log("+++AdVedioCallBack handleResult: " + result);
        if (!string.IsNullOrEmpty(result))
        {
            // Only "1" fires the reward, and a non-numeric string makes int.Parse throw; the
            // action is cleared after one call, so a repeated "1" does nothing until SetCallback
            // runs again.
            if (int.Parse(result) == 1)
            {
                Debug.Log("+++AdVedioCallBack");
                if (onWatchVedioSuccess != null)
                {
                    onWatchVedioSuccess();
                    onWatchVedioSuccess = null;
                }
            }
        }
    }


    public void showDelayFull(string index)
    {
        // The index is kept in a field because Invoke passes no arguments, so two calls within one
        // second both show the later index.
        delayFullIndex = index;
        Invoke("showDelayOver", 1.0f);
    }

    public void showDelayOver()
    {
        Evledex4Unity.Instance.AndroidFullAd(delayFullIndex);
    }

    //START暫停計數5秒後，如果時間過了，就展示广告
    public void stratPauseTimer()
    {
        Debug.Log("+++ PauseAd Timer Started!");
        timeAtPauseStart = Time.realtimeSinceStartup;
        isPause = true;
    }
    //STOP暫停計數5秒
    public void stopPauseTimer()
    {
        Debug.Log("+++ PauseAd Timer Stoped!");
        isPause = false;
    }

    void Update()
    {

        // Real time keeps counting while Time.timeScale is zero; clearing isPause first shows the
        // ad once per stratPauseTimer call.
        if (isPause && Time.realtimeSinceStartup - timeAtPauseStart > 5.0f)
        {
            isPause = false;
            Evledex4Unity.Instance.AndroidFullAd("11");
        }

        // Any touch restarts the window, so the ad needs five seconds without touches.
        if (isPause && Input.touchCount > 0)
        {
            Debug.Log("+++ PauseAd Timer Restarted!");
            timeAtPauseStart = Time.realtimeSinceStartup;
        }

        Evledex4Unity.Instance.CheckInVideoIconArea();

    }

    public void fullhandleResult(string result)
    {
        Debug.Log("+++AdVedioCallBack fullhandleResult: " + result);
        if (!string.IsNullOrEmpty(result))
        {
            string[] rs = result.Split('_');
            // The part after the first underscore must be 20, as in "3_20"; input with no
            // underscore makes rs[1] throw.
            if (int.Parse(rs[1]) == 20)
            {
                if (onAdClose != null)
                {
                    onAdClose();
                    onAdClose = null;
                }
            }
        }
    }
    //插屏监听
    public void SetOnClose(Action callback)
    {
        onAdClose = callback;
        if (Evledex4Unity.Instance.isDebug)
        {
            onAdClose();
        }
    }
    //激励视频监听
    public void SetCallback(Action action)
    {
        onWatchVedioSuccess = action;
        if (Evledex4Unity.Instance.isDebug)
        {
            Debug.Log("+++ [Debug]VideoAd callback");
            onWatchVedioSuccess();
        }
    }


}
