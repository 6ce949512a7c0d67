// Stand-ins for the Java side of the phone build, which does not run here: the ad centre, the pay centre,
// the game API and the phone's player, under their Java class names, with only the methods that src/ calls.
// They answer as the phone does, through UnityPlayer.UnitySendMessage, and print one line of what it would show.
using System;
using com.unity3d.player;

namespace android.app
{
    public class Activity
    {
        readonly object window = new object();

        /// <summary>
        /// getWindow returns a plain object here, unlike Android, whose Activity.getWindow returns
        /// the activity's android.view.Window.
        /// </summary>
        public object getWindow()
        {
            return window;
        }
    }
}

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        public static readonly android.app.Activity currentActivity = new android.app.Activity();

        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            UnityEngine.Engine.SendMessage(objectName, methodName, message);
        }
    }
}

namespace com.page.biz
{
    public static class GameApi
    {
        public static void removePage()
        {
            Console.WriteLine("[phone] page removed");
        }
    }
}

namespace apart.culottes
{
    // The ad centre.
    public static class Fatty
    {
        public static object activity;
        public static string handleName;
        static bool bannerShown;

        public static void init(object activity)
        {
            Fatty.activity = activity;
        }

        public static void setHandleName(object activity, string name)
        {
            handleName = name;
        }

        public static void showAd(object activity, string position)
        {
            bannerShown = true;
        }

        public static void closeBannerAd(object activity)
        {
            bannerShown = false;
        }

        public static float getBannerHeight()
        {
            return bannerShown ? 50f : 0f;
        }

        public static void showFullAd(object activity, string type)
        {
            UnityPlayer.UnitySendMessage(handleName, "fullhandleResult", type + "_20");
        }

        public static void showVideo(object activity, string type)
        {
            UnityPlayer.UnitySendMessage(handleName, "handleResult", "1");
        }

        public static bool checkVideoIsReadyToPlay()
        {
            return true;
        }

        public static void shareFb(object activity)
        {
            Console.WriteLine("[phone] share to Facebook");
        }

        public static void showExitDialog(object activity, string message)
        {
            Console.WriteLine("[phone] exit dialog: " + message);
        }

        public static void toast(string s)
        {
            Console.WriteLine("[phone] toast: " + s);
        }

        public static void showAlertDialog(string msg)
        {
            Console.WriteLine("[phone] alert: " + msg);
        }

        public static void showVideoIcon(string imgName, string position, int x, int y, int w, int h, bool animation)
        {
            Console.WriteLine("[phone] video icon " + imgName + " at " + position + " " + x + "," + y + " " + w + "x" + h);
        }

        public static void hiddenVideoIcon()
        {
            Console.WriteLine("[phone] video icon hidden");
        }

        public static void commonLog(string name, string param)
        {
            Console.WriteLine("[phone] event " + name + ": " + param);
        }
    }

    // The pay centre. It answers unpaid; only a test's own call sets paid.
    public static class Embryo
    {
        public static object activity;
        public static string handleName;
        public static bool paid;

        public static void onCreate(object activity)
        {
            Embryo.activity = activity;
        }

        public static void setHandleName(string name)
        {
            handleName = name;
        }

        public static void doCharge(int payid)
        {
            doCharge(payid, "");
        }

        public static void doCharge(int payid, string payStr)
        {
            UnityPlayer.UnitySendMessage(handleName, "handleResult", (paid ? "1," : "0,") + payid + "," + payStr);
        }
    }
}
