/*
 * Runs the main menu. Start restores the 60 fps target, a time scale of 1 and unpaused audio,
 * global settings that gameplay can leave frozen. It then hides all ads unless RemoveAds is 0, in
 * which case it re-enables ads and shows a banner and an interstitial. Each button handler logs an
 * analytics event and then loads a scene by build index, quits, opens the more-fun link, buys or
 * restores the remove-ads product, or shows the leaderboard.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using GameAnalyticsSDK;

public class MainMenu : MonoBehaviour {


    #region UI Panels

    [Header("UI Panels")]
	public GameObject RateUs;
    public GameObject ExitDialog;

    #endregion

    private bool ifScene;
    private string sceneName="BusSelection";

    void Start()
    {
        /// Analytics
        GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "MainMenu");
        Application.targetFrameRate = 60;
        Time.timeScale = 1;
        AudioListener.pause = false;
        /// Disabling all Ads
        ConsoliAds.Instance.HideBanner();
        // Ads start hidden and are re-enabled below only for players without the remove-ads
        // purchase.
        ConsoliAds.Instance.hideAds = true;
        if (Preferences.Instance.RemoveAds == 0)
        {
            /// Allowing ads to Popup
            ConsoliAds.Instance.hideAds = false;
            ConsoliAds.Instance.ShowBanner(0);
            ConsoliAds.Instance.ShowInterstitial(0);
            ConsoliAds.Instance.LogScreen("MainMenu");

            /// Analytics
            GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Undefined, "MainMenu", "ShowInterstitial", 0);
        }
    }
	
	// Update is called once per frame
	void Update () {

        #region Exit game on return key

        // Escape on Android is the back button; while it is held, the exit dialog is kept open
        // rather than quitting.
        if (Application.platform == RuntimePlatform.Android)
        {
            /// return key pressing func
            if (Input.GetKey(KeyCode.Escape))
            {
                ExitDialog.SetActive(true);
            }
        }
		#endregion
	}

    #region MainMenu Buttons

    public void PlayBtn()
    {
        /// Analytics
        GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "MainMenu");
        GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Undefined, "MainMenu", "PlayBtnClick");
        // Loads build index 2 directly, so the scene order in the build settings matters.
        UnityEngine.SceneManagement.SceneManager.LoadScene(2);
    }

    public void Exit()
    {
        /// Analytics
        GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "MainMenu");
        GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Undefined, "MainMenu", "ExitBtnClick");
       Application.Quit();
    }

    public void MoreFunBtn()
    {
        /// Analytics
        GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Undefined, "MainMenu", "MoreFunBtnClick");
        Application.OpenURL(ConsoliAds.Instance.MoreFunURL());
	}

    public void RemoveAdsUp()
    {
        /// Analytics
        GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Undefined, "MainMenu", "RemoveAdsBtnClick");
		// Starts the purchase of product index 0 and logs the click to both analytics services.
		PurchaseController.Instance.BuyProduct (0);
		ConsoliAds.Instance.LogEvent ("ButtonClick", "MainMenu", "RemoveAdsBtn", 0);		
	}

    public void RestorePurchases()
    {
        /// Analytics
        GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Undefined, "MainMenu", "RestorePurchaseBtnClick");
        PurchaseController.Instance.RestoreProduct ();
	}

    #endregion

    #region LeaderBoard
    public void OnShowLeaderBoard()
    {
        /// Analytics
       GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Undefined, "MainMenu", "ShowLeaderBoardBtnClick");
        // Opens the Google Play Games leaderboard only when a network is reachable.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            
            ((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI(GameManager.Instance.leaderBoardID);
        }
    }
    #endregion
}
