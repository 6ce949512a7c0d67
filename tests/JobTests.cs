/*
 * Each test calls Evledex4Unity.Instance, lets the stub engine run frames so that queued Java
 * answers, coroutines, timed invokes and Update calls take effect, and then checks its own
 * callbacks and the lines the stubs printed. The singleton, the engine's queues and the stubs'
 * static fields outlive each test, so the constructor resets the state that tests change before
 * every test.
 */
using System;
using System.IO;
using System.Threading;
using apart.culottes;
using com.unity3d.player;
using UnityEngine;
using Xunit;

// What the program does, through Evledex4Unity.Instance and the engine's frames as the example joins them.
// All tests share one engine, so they stay in this one class, which xunit does not run in parallel.
public class JobTests
{
    /// <summary>
    /// xunit builds a new instance for each test, so each test gets a fresh writer; Console.SetOut
    /// sends the stubs' prints here, and phone.ToString() then holds only this test's output.
    /// </summary>
    readonly StringWriter phone = new StringWriter();
    readonly Evledex4Unity ads = Evledex4Unity.Instance;

    public JobTests()
    {
        Console.SetOut(phone);
        // An earlier test may have turned debug mode on, made the game ads-free through a paid
        // answer or SetAdFree, or left a touch on the screen; without these resets, full-screen
        // ads would be skipped in later tests.
        ads.isDebug = false;
        PlayerPrefs.SetInt("IS_ADS_FREE", 0);
        Input.touches = new Touch[0];
    }

    /// <summary>
    /// Runs frames about 20 ms apart until the given seconds of real time have passed. The do-while
    /// always runs at least one frame, so Frames(0) delivers the answers the Java stubs queued and
    /// advances coroutines once.
    /// </summary>
    static void Frames(double seconds)
    {
        float end = Time.realtimeSinceStartup + (float)seconds;
        do
        {
            Engine.Frame();
            Thread.Sleep(20);
        }
        while (Time.realtimeSinceStartup < end);
    }

    [Fact]
    public void StartBindsTheJavaSideAndCreatesTheCallbackObjects()
    {
        Assert.Equal("AdVedioCallBack", AdVedioCallBack.Instance.gameObject.name);
        Assert.Equal("PayCallback", AdPayCallback.Instance.gameObject.name);
        Assert.Same(UnityPlayer.currentActivity, Fatty.activity);
        Assert.Same(UnityPlayer.currentActivity, Embryo.activity);
        Assert.Equal("AdVedioCallBack", Fatty.handleName);
        Assert.Equal("PayCallback", Embryo.handleName);
    }

    [Fact]
    public void BannerShowsWithAHeightAndCloses()
    {
        ads.ShowBanner("bottom");
        Assert.True(ads.GetBannerHeight() > 0);
        ads.CloseBanner();
        Assert.Equal(0, ads.GetBannerHeight());
    }

    [Fact]
    public void FullScreenAdShowsAfterADelayAndRunsTheCloseCallback()
    {
        bool closed = false;
        AdVedioCallBack.Instance.SetOnClose(() => closed = true);
        ads.ShowFullScreenAd("3");
        // The close callback must not have run by 0.5 s but must have run by 1.5 s, so the ad's
        // delay lies between those two times; AndroidFullAd("4") must not run it within one frame.
        Frames(0.5);
        Assert.False(closed);
        Frames(1);
        Assert.True(closed);
        Assert.Contains("ShowFullScreenAd: 3", phone.ToString());
        closed = false;
        ads.AndroidFullAd("4");
        Frames(0);
        Assert.False(closed);
    }

    [Fact]
    public void PauseAdShowsAfterFiveSecondsWithoutATouch()
    {
        string shown = null;
        AdVedioCallBack.Instance.SetOnClose(() => shown = "closed");
        // The pause ad is expected after 5 s without a touch: not yet at 4.5 s, but shown by 5.5
        // s, with full-screen type 11.
        AdVedioCallBack.Instance.stratPauseTimer();
        Frames(4.5);
        Assert.Null(shown);
        Frames(1);
        Assert.Equal("closed", shown);
        Assert.Contains("ShowFullScreenAd: 11", phone.ToString());
    }

    [Fact]
    public void RewardVideoRunsTheCallbackWhenWatched()
    {
        int rewards = 0;
        Assert.True(ads.IsVideoReadyPlay());
        AdVedioCallBack.Instance.SetCallback(() => rewards++);
        ads.ShowVideoAd("1");
        Frames(0);
        Assert.Equal(1, rewards);
    }

    [Fact]
    public void PaidAnswerRunsTheCallbackAndMakesAdsFree()
    {
        string got = null;
        AdPayCallback.Instance.SetCallback(payStr => got = payStr);
        // Embryo.doCharge answers at once and reads paid then, so the flag is set only around Pay
        // and then cleared to keep later tests unpaid; the answer waits in the engine's queue
        // until Frames(0).
        Embryo.paid = true;
        ads.Pay(2, "100 gold");
        Embryo.paid = false;
        Frames(0);
        Assert.Equal("100 gold", got);
        Assert.Equal(1, PlayerPrefs.GetInt("IS_ADS_FREE", 0));
    }

    [Fact]
    public void AdsFreeSkipsFullScreenAds()
    {
        bool closed = false;
        AdVedioCallBack.Instance.SetOnClose(() => closed = true);
        ads.SetAdFree();
        ads.ShowFullScreenAd("2");
        Frames(1.2);
        Assert.False(closed);
        Assert.Contains("FullAd: 2 is Free", phone.ToString());
    }

    [Fact]
    public void MessagesShowOnThePhone()
    {
        ads.ShowToast("saved");
        ads.Toast("hello");
        ads.ShowVideoRewardDlg(300);
        Assert.Contains("[phone] toast: saved", phone.ToString());
        Assert.Contains("[phone] alert: hello", phone.ToString());
        Assert.Contains("[phone] alert: Congratulations! Get a double rewards, Gold: 300", phone.ToString());
    }

    [Fact]
    public void ExitShowsTheDialogAndCloseRemovesThePage()
    {
        ads.ExitGame();
        ads.CloseWindow();
        Assert.Contains("[phone] exit dialog: Are you sure exit game?", phone.ToString());
        Assert.Contains("[phone] page removed", phone.ToString());
    }

    [Fact]
    public void ShareAndEventsReachTheAdCentre()
    {
        ads.FbShare();
        ads.LogEvent("level", "3");
        Assert.Contains("[phone] share to Facebook", phone.ToString());
        Assert.Contains("[phone] event level: 3", phone.ToString());
    }

    [Fact]
    public void VideoIconShowsAndHides()
    {
        ads.ShowVideoIcon("gift", "right", 10, 20, 64, 64, true);
        Assert.Equal("gift", ads.curIconName);
        Assert.Contains("[phone] video icon gift at right 10,20 64x64", phone.ToString());
        ads.HiddenVideoIcon();
        Assert.Equal("", ads.curIconName);
        Assert.Contains("[phone] video icon hidden", phone.ToString());
    }

    [Fact]
    public void ServerTimeIsTheSecondsSince1970()
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        Assert.InRange(ads.getFakeServerTime(), now - 2, now + 2);
    }

    [Fact]
    public void DebugModeAnswersWithoutTheJavaSide()
    {
        int runs = 0;
        string got = null;
        ads.isDebug = true;
        // In debug mode, SetCallback and SetOnClose must run their callbacks at once, and Pay must
        // reach a pay callback registered after it, but only on the next frame.
        AdVedioCallBack.Instance.SetCallback(() => runs++);
        AdVedioCallBack.Instance.SetOnClose(() => runs++);
        Assert.Equal(2, runs);
        ads.Pay(3, "gems");
        AdPayCallback.Instance.SetCallback(payStr => got = payStr);
        Assert.Null(got);
        Frames(0);
        Assert.Equal("gems", got);
    }

    [Fact]
    public void RewardIsGivenOnceAndNotOnAnotherAnswer()
    {
        int rewards = 0;
        AdVedioCallBack.Instance.SetCallback(() => rewards++);
        // A "0" answer sent straight from the player side gives no reward; the two ShowVideoAd
        // calls each queue a "1" answer from the stub, yet only one reward is expected.
        UnityPlayer.UnitySendMessage("AdVedioCallBack", "handleResult", "0");
        Frames(0);
        Assert.Equal(0, rewards);
        ads.ShowVideoAd("1");
        ads.ShowVideoAd("1");
        Frames(0);
        Assert.Equal(1, rewards);
    }

    [Fact]
    public void UnpaidAnswerRunsTheFailureCallbackOnly()
    {
        bool paid = false;
        bool failed = false;
        AdPayCallback.Instance.SetCallback(payStr => paid = true);
        AdPayCallback.Instance.SetCallbackFailed(() => failed = true);
        // Embryo.paid is false, so the stub's answer starts with "0,", and only the failure
        // callback may run.
        ads.Pay(4);
        Frames(0);
        Assert.True(failed);
        Assert.False(paid);
        Assert.Equal(0, PlayerPrefs.GetInt("IS_ADS_FREE", 0));
    }

    [Fact]
    public void TouchRestartsThePauseCountAndStopEndsIt()
    {
        bool shown = false;
        AdVedioCallBack.Instance.SetOnClose(() => shown = true);
        AdVedioCallBack.Instance.stratPauseTimer();
        // Three seconds, a touch for one frame, then three more seconds make six seconds with no
        // ad, so the touch restarts the five-second count; after stopPauseTimer, 2.5 more seconds
        // (5.5 s after the touch) still show nothing.
        Frames(3);
        Input.touches = new Touch[1];
        Frames(0);
        Input.touches = new Touch[0];
        Frames(3);
        Assert.False(shown);
        AdVedioCallBack.Instance.stopPauseTimer();
        Frames(2.5);
        Assert.False(shown);
    }
}
