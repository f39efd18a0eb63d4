// Stand-in for the ConsoliAds ad SDK (ad service): shows are logged, and skipped while hideAds is set.
using UnityEngine;

public class ConsoliAds
{
    public static readonly ConsoliAds Instance = new ConsoliAds();
    public bool hideAds;
    /// <summary>The more-games page, a setting of the SDK's dashboard.</summary>
    public string moreFunURL = "market://search?q=more+games";

    void Show(string ad)
    {
        Debug.Log(hideAds ? "Ad skipped: " + ad : "Ad shown: " + ad);
    }

    public void ShowBanner(int sequence) { Show("banner " + sequence); }
    public void HideBanner() { Debug.Log("Ad hidden: banner"); }
    public void ShowInterstitial(int sequence) { Show("interstitial " + sequence); }
    public void LoadNativeAd(int sequence) { Debug.Log("Ad loaded: native " + sequence); }
    public void ShowNativeAd() { Show("native"); }
    public void HideNativeAd() { Debug.Log("Ad hidden: native"); }
    public void LogScreen(string screen) { Debug.Log("Ad screen " + screen); }
    public void LogEvent(string category, string screen, string label, int value) { Debug.Log("Ad event " + category + " " + screen + " " + label + " " + value); }
    public string MoreFunURL() { return moreFunURL; }
}
