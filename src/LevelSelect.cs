/*
 * Drives the level selection screen. Start resets the loading bar and disables buttons for levels
 * not yet unlocked. PlayLevel stores the chosen level in GameManager with an ONGOING session, then
 * shows the loading screen and, without the remove-ads purchase, a native ad. AdWait then waits
 * five seconds and LevelStart loads the GamePlay scene asynchronously while Update copies its
 * progress into the slider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using GameAnalyticsSDK;

public class LevelSelect : MonoBehaviour
{

    public GameObject Load_Screen;
    public bool Locked;
    /// <summary>
    /// Null until LevelStart begins loading; Update only drives FillBar once it is set.
    /// </summary>
    AsyncOperation async;
    public Slider FillBar;

    #region Level Buttons
    [Header("Level Buttons")]
    public List<Button> LevelButtons = new List<Button>();
    #endregion

    void Start()
    {
        // Analytics
        GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "LevelSelection");

        FillBar.value = 0;
        LevelStatus();

        if (Preferences.Instance.RemoveAds == 0)
        {
            ConsoliAds.Instance.ShowInterstitial(1);
            ConsoliAds.Instance.LogScreen("LevelSelection");

            /// Analytics
            GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Undefined, "LevelSelection", "ShowInterstitial", 1);
        }
    }

    void Update()
    {
        /// return key pressing func
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKey(KeyCode.Escape))
            {
                Application.LoadLevel(1);
            }
        }
        /// Slider Controller
        if (async!=null)
        {
                FillBar.value = async.progress;
            // Unity reports load progress up to 0.9 before scene activation, so the bar is filled
            // completely at that point.
            if (async.progress>=0.9f) {
                FillBar.value = 1f;
            }

        }
    }

    /// <summary>
    /// Button i opens level i + 1, so with Preferences.Level 3 and Locked set, buttons 0 to 2 stay
    /// usable and button 3 onward are disabled. Nothing is disabled when Locked is false.
    /// </summary>
    void LevelStatus()
    {
        // Loop to deal with all the buttons
        for (int i = 0; i < LevelButtons.Count; i++)
        {
            // Checking for Levels to be locked
            if (i >= Preferences.Instance.Level && Locked)
            {
                // Inactivate button component
                LevelButtons[i].interactable = false;
            }
        }
    }

    public void PlayLevel(int level)
    {
        GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Undefined, "LevelSelection", "PlayBtnClick", level);
        GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "LevelSelection");
        GameManager.Instance.CurrentLevel = level;
        GameManager.Instance.SessionStatus = GameSession.ONGOING;
        Load_Screen.SetActive(true);
        if (Preferences.Instance.RemoveAds == 0)
        {
            ConsoliAds.Instance.LoadNativeAd(1);
            ConsoliAds.Instance.ShowNativeAd();
            ConsoliAds.Instance.LogScreen("LoadingNativeAd");
        }
        StartCoroutine(AdWait());
    }



    private IEnumerator AdWait()
    {
        yield return new WaitForSeconds(5);


        StartCoroutine(LevelStart());
    }


    private IEnumerator LevelStart()
    {
        async = Application.LoadLevelAsync("GamePlay");
        yield return async;
    }

    public void BackBtn()
    {
        GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Undefined, "LevelSelection", "BackBtnClick");
        GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "LevelSelection");
        // Returns to the scene one build index below the current one.
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex - 1);
    }

    public void GameQuit()
    {
        Application.Quit();
    }

    public void DifficultyLevel(int num)
    {
        // Only 1 selects easy; any other value selects the harder mode.
        if(num == 1)
        {
            GameManager.Instance._isEasy = true;
        }
        else
        {
            GameManager.Instance._isEasy = false;
        }
    }

}
