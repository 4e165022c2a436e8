// Stand-in for the ad service, which is not available here: LoadAds readies an ad, and ShowAds
// shows a ready one as a line of output.
public static class Monotization
{
    public static bool adReady;
    public static int adsShown;

    public static void LoadAds()
    {
        adReady = true;
    }

    public static void ShowAds()
    {
        if (!adReady) return;
        adReady = false;
        adsShown++;
        System.Console.WriteLine("[ad shown]");
    }
}
