// The host's part, as the engine and the phone's player play it: the game's calls, then the engine's
// frames until the answers from the Java side have come back through their callbacks.
using System;
using System.Threading;
using UnityEngine;

Evledex4Unity ads = Evledex4Unity.Instance;
int answers = 0;

ads.ShowBanner("bottom");
Console.WriteLine("banner height: " + ads.GetBannerHeight());
ads.CloseBanner();

AdVedioCallBack.Instance.SetCallback(() => { Console.WriteLine("reward video watched"); answers++; });
ads.ShowVideoAd("1");

AdPayCallback.Instance.SetCallback(payStr => { Console.WriteLine("paid: " + payStr); answers++; });
AdPayCallback.Instance.SetCallbackFailed(() => { Console.WriteLine("payment failed"); answers++; });
ads.Pay(1, "100 gold");

AdVedioCallBack.Instance.SetOnClose(() => { Console.WriteLine("full-screen ad closed"); answers++; });
ads.ShowFullScreenAd("3");
AdVedioCallBack.Instance.stratPauseTimer();

ads.ExitGame();

FramesUntil(3);
AdVedioCallBack.Instance.SetOnClose(() => { Console.WriteLine("pause ad closed"); answers++; });
FramesUntil(4);

void FramesUntil(int wanted)
{
    while (answers < wanted)
    {
        Engine.Frame();
        Thread.Sleep(20);
    }
}
