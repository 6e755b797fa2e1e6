// Stand-in for the lygame ad, analytics, account and leaderboard SDK: writes a line per call and answers as a device with ads would; not the SDK.
using System;

namespace lygame
{
    public delegate void OpenAdResultCallback(bool isSuccess);
    public delegate void OnAdClosedCallback(bool isReward);
    public delegate void OnLoginSuccessListener(LoginData data);
    public delegate void OnLoginFailListener(string msg);

    public class LoginData { public string openId; }

    public class UserInfo
    {
        public string userName, headImgUrl, score_all, score_week;
        public int sex;
    }

    public static class SdkLoader
    {
        public static void init() { Console.WriteLine("[sdk] init"); }
    }

    public static class LyAds
    {
        // Whether a rewarded video is there to show (tests clear it).
        public static bool videoReady = true;

        // With callbacks it is a rewarded video: watched to the end when one is ready, else only result(false).
        public static void openAd(string pos, OpenAdResultCallback result = null, OnAdClosedCallback closed = null)
        {
            bool shown = result == null || videoReady;
            Console.WriteLine("[ad] openAd " + pos + (shown ? "" : " (no ad)"));
            if (result != null) result(shown);
            if (shown && closed != null) closed(true);
        }

        public static void loadExpressAd(string pos, int width, int height) { Console.WriteLine("[ad] loadExpressAd " + pos + " " + width + "x" + height); }

        public static void openExpressAd(string pos, int width, int height, int left, int top, OpenAdResultCallback result, OnAdClosedCallback closed)
        {
            Console.WriteLine("[ad] openExpressAd " + pos + " " + width + "x" + height + " at " + left + "," + top);
        }

        public static void closeAd(string pos) { Console.WriteLine("[ad] closeAd " + pos); }
        public static void closeAllBannerAd() { Console.WriteLine("[ad] closeAllBannerAd"); }
    }

    public static class LyGames
    {
        // Whether the user has agreed to the user agreement (tests clear it).
        public static bool agreed = true;

        public static bool isAgreeUserAgreement() => agreed;
        public static bool isAppMustUserAgreement() => true;
        // Whether the agreement links may be shown (tests clear it).
        public static bool showAgreementBtn = true;
        public static bool isShowUserAgreementBtn() => showAgreementBtn;
        public static void openUserAgreement() { Console.WriteLine("[sdk] user agreement"); }
        public static void openPrivacyPolicy() { Console.WriteLine("[sdk] privacy policy"); }
        public static void showToast(string text) { Console.WriteLine("[toast] " + text); }

        // The exit dialog; the user confirms.
        public static void openExitGame(Action<bool> onResult)
        {
            Console.WriteLine("[ad] exit dialog");
            onResult(true);
        }
    }

    public static class LyAnalytics
    {
        public static void finishLevel(string level, string info) { Console.WriteLine("[analytics] finishLevel " + level + " " + info); }
        public static void eventNum(string eventId) { Console.WriteLine("[analytics] eventNum " + eventId); }
    }

    public static class LyAccount
    {
        public static bool isSupportLogin(string platform) => platform == "wx";

        public static void login(string platform, OnLoginSuccessListener success, OnLoginFailListener fail)
        {
            Console.WriteLine("[account] login " + platform);
            if (isSupportLogin(platform)) success(new LoginData { openId = "10001" });
            else fail("login not supported: " + platform);
        }
    }

    public static class GameRank
    {
        public static void setDefaultUserInfo(string modeId, UserInfo info)
        {
            Console.WriteLine("[rank] default user " + info.userName + " in mode " + modeId);
        }
    }
}
