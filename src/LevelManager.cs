/*
 * Runs a single gameplay level chosen by a 1-based number, so level n reads Levels[n-1]. Awake
 * publishes the static instance and takes the level from GameManager, falling back to StartLevel
 * when no session is ONGOING. Start then spawns the player, activates that level's object, copies
 * its objective count and time, and shows the instruction panel with time frozen. For time-based
 * levels a once-per-second timer counts down. OnLevelCheck, called by that timer or by other
 * scripts, picks win or loss and starts OnLevelStatus, which shows the result panel, records
 * progress and freezes time, while button handlers pause, resume and change scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using CnControls;
using GameAnalyticsSDK;


public class LevelManager : MonoBehaviour {

    public bool usingBusSelection;

    [Header("Main Player", order = 1)]
    public GameObject PlayerMain;

    [Header("Game Dialogues")]
    public Game_Dialogues Game_Elements;


    [Header("SFX Objects")]
    public SFX_Objects SFX_Elements;



    [Header("Game Levels")]
    public Level_Data[] Levels;
    /// <summary>
    /// 1-based index of the level being played, set once in Awake; every Levels lookup subtracts
    /// one from it.
    /// </summary>
    private int Current;
    /// <summary>
    /// True only for levels flagged isTimeBased; decides whether GameTimer is scheduled at all.
    /// </summary>
    private bool isTimerEnabled;
    private GameObject player;

    // Level time
    public float LevelTime;

    // Amount of objectives to complete
    public int Objectives;

    /// <summary>
    /// PlayerController assigns its car as rccCameraObj's target, and switches rccCamera off during
    /// the crash camera animation and back on afterwards.
    /// </summary>
    public GameObject rccCameraObj;
    public GameObject rccCamera;

    // Static instance of the LevelManager
    private static LevelManager _instance;
    /// <summary>
    /// Refilled on each StopAllSounds call with every AudioSource found in the scene.
    /// </summary>
    private AudioSource[] allAudioSource;

    #region DEBUG VALUES

    [Header("Debug Values"), Range(1, 10)]
    public int StartLevel = 1;
    /// <summary>
    /// Overwritten from GameManager in ShowInstruction; OnChainBreak reads it so that a broken
    /// joint fails the level only when this is false.
    /// </summary>
    public bool isGameEasy=true;

    #endregion

    #region Instances

    /// <summary>
    /// Holds the LevelManager that last ran Awake; other scripts reach OnLevelCheck and the camera
    /// fields through it, so it is only valid after this Awake.
    /// </summary>
    public static LevelManager instance {
        get{
            return _instance;
        }
    }

    #endregion

    private void Awake()
    {

        /// Instance
        _instance = this;

        /// For debugging purpose
        if (GameManager.Instance.SessionStatus != GameSession.ONGOING)
        {
            // Only when the session is not ONGOING, for example when the scene is played directly,
            // is the level replaced by the debug StartLevel; NextLevel and LevelSelect set ONGOING
            // so their chosen level survives the scene load.
            GameManager.Instance.CurrentLevel = StartLevel;
        }

        /// Checking the current level status
        Current = GameManager.Instance.CurrentLevel;
    }

    private void Start ()
    {
        // Tracking progression
        GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "GamePlay", GameManager.Instance.CurrentLevel);

        // Resting the game status for each level 
        GameManager.Instance.GameStatus = null;

        // Checking for level type
        if (Levels[Current-1].isTimeBased)
        {
            isTimerEnabled = true;
            Game_Elements.Timer.SetActive(true);
        }
        else
        {
            isTimerEnabled = false;
            Game_Elements.Timer.SetActive(false);
        }

        /// Player Spawn 
        SpawnPlayer ();

        /// Activate Available level in the inspector
        ActivateLevel ();

        // Setting the instruction
        ShowInstruction ();
        // GameTimer is scheduled with no delay and a one-second period only for time-based levels;
        // CancelInvoke in OnLevelStatus stops it.
        if (isTimerEnabled)
        {
             InvokeRepeating("GameTimer", 0, 1);  
        }

        /// disabling the other ad types
        ConsoliAds.Instance.HideBanner();
        ConsoliAds.Instance.HideNativeAd ();
        ConsoliAds.Instance.LogScreen("Current Level" + Current);
   }

    #region Update

    private void Update()
    {
        // Escape on Android is the system back button; while it is held, the exit dialog is kept
        // active.
        if (Application.platform == RuntimePlatform.Android)
        {
            /// return key pressing func
            if (Input.GetKey(KeyCode.Escape))
            {
                Game_Elements.GameExit.SetActive(true);
            }
        }
    }

    #endregion

    #region Level Management
    private void SpawnPlayer()
    {
        // With bus selection, the vehicle is the child of PlayerMain at index vehicleNumber - 1
        // (vehicle 1 is child 0), which is activated and placed at the spawn point; otherwise
        // PlayerMain itself is moved.
        if (usingBusSelection)
        {
            /// Getting the PlayerBus Selection Status
            PlayerMain.transform.GetChild(BusSelection.vehicleNumber - 1).gameObject.SetActive(true);
            PlayerMain.transform.GetChild(BusSelection.vehicleNumber - 1).position = Levels[Current - 1].SpawnPoint.position;
            PlayerMain.transform.GetChild(BusSelection.vehicleNumber - 1).rotation = Levels[Current - 1].SpawnPoint.rotation;
        }
        else
        {
            PlayerMain.transform.position = Levels[Current - 1].SpawnPoint.position;
            PlayerMain.transform.rotation = Levels[Current - 1].SpawnPoint.rotation;
        }

    }
    private void ActivateLevel()
    {
        /// Activating the level & setting objective and levelTime value
        Levels[Current-1].LevelObject.SetActive(true);
        // Objectives is the count still to do; at 0 or below OnLevelCheck treats the level as
        // complete and GameTimer stops counting down.
        Objectives = Levels[Current - 1].Objective;
        LevelTime = Levels[Current - 1].LevelTime;
        
    }

    /// <summary>
    /// Freezes the game with a time scale of 0 and paused audio while the level's instruction text
    /// is shown; HideInstruction undoes both. Also refreshes isGameEasy from GameManager before
    /// play starts.
    /// </summary>
    public void ShowInstruction()
    {
        /// Difficulity Check
        isGameEasy = GameManager.Instance._isEasy;

        /// Setting Instruction Text
        AudioListener.pause = true;
        Game_Elements.InstructionText.text = Levels[Current - 1].Instruction;
        Game_Elements.Instruction_Panel.SetActive (true);
        Time.timeScale = 0;
    }

    public void HideInstruction()
    {
        AudioListener.pause = false;
        Time.timeScale = 1f;
        Game_Elements.Instruction_Panel.SetActive(false);
        
    }

    /// <summary>
    /// While objectives remain and the level is not lost, each call subtracts one second and
    /// formats the rest as mm:ss. In the last 15 seconds it turns the text red and starts the
    /// countdown sound, and at exactly 0 it marks the level lost. Example: LevelTime 75 becomes 74,
    /// giving minutes 1 and seconds 14, shown as 01:14.
    /// </summary>
    void GameTimer()
    {
        if (LevelTime >= 0 && GameManager.Instance.GameStatus != "Loose" && Objectives>0)
        {
            LevelTime--;
        }
        int minutes = (int)LevelTime / 60;
        int seconds = (int)LevelTime % 60;

        string gameTime = string.Format("{0:00}:{1:00}",minutes,seconds);

        /// Setting In-Game Current time for timer based levels
        Game_Elements.Timer_txt.text = gameTime;
        if (LevelTime <= 15 && LevelTime>0)
        {
            Game_Elements.Timer_txt.color = Color.red;
            SFX_Elements.CoundDownSFX.SetActive(true);
        }

        // The same Loose and Objectives checks as above keep this from firing a second time once
        // the level is decided.
        if (LevelTime == 0 && GameManager.Instance.GameStatus != "Loose" && Objectives > 0)
        {
            GameManager.Instance.GameStatus = "Loose";
            SFX_Elements.CoundDownSFX.SetActive (false);
            OnLevelCheck();
        }
   }


    /// <summary>
    /// Checking for level complete or fail 
    /// </summary>
    public void OnLevelCheck()
    {
        // Objectives are checked first, so a finished level counts as complete even if GameStatus
        // was already set to Loose. Callers set GameStatus to Loose before calling for a loss, and
        // the string must match exactly.
        if (Objectives <= 0)
        {
            SFX_Elements.Background_SFX.SetActive (false);
            // StopAllSounds re-enables only the FX source, so the result clip has to be played
            // after it.
            StopAllSounds ();
            SFX_Elements.FXAudioSource.PlayOneShot (SFX_Elements.LevelCompleteSFX);
            StartCoroutine(OnLevelStatus());
        }
        else if (GameManager.Instance.GameStatus == "Loose")
        {
			SFX_Elements.Background_SFX.SetActive (false);
            StopAllSounds ();
			SFX_Elements.FXAudioSource.PlayOneShot (SFX_Elements.LevelFailedSFX);

			StartCoroutine(OnLevelStatus());
        }
    }
#endregion


    /// <summary>
    /// Waits two seconds of scaled time so the result sound can play, then stops the level timer.
    /// It shows the failed, level-complete or final-complete panel with matching analytics and an
    /// interstitial (sequence 3 on fail, 4 on win) before freezing time.
    /// </summary>
    private IEnumerator OnLevelStatus()
    {
        yield return new WaitForSeconds (2);
        CancelInvoke();
        SFX_Elements.CoundDownSFX.SetActive (false);

        if (GameManager.Instance.GameStatus == "Loose")
        {
            Game_Elements.LevelFailed.SetActive (true);
            GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail, "GamePlay", GameManager.Instance.CurrentLevel);
            ShowAds(3);
        }
        else
        {
            UpdateLevel();
            OnAddScoreToLeaderBorad();

            // Finishing the last entry of Levels shows the final-complete panel instead of the
            // usual one.
            if (Current == Levels.Length)
            {
                Game_Elements.FinalComplete.SetActive (true);
            }
            else
            {
                Game_Elements.LevelComplete.SetActive (true);
            }
            GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "GamePlay", GameManager.Instance.CurrentLevel);
            ShowAds(4);
        }

        Time.timeScale = 0f;
    }

    #region game pausing settings

    /// <summary>
    /// Unlocks the next level only when the current one is the highest unlocked and not the last.
    /// Example: level 3 of 10 with Preferences.Level 3 makes it 4, while replaying level 2 changes
    /// nothing.
    /// </summary>
    private void UpdateLevel()
    {
        /// Checking & updating current level
        if (Current == Preferences.Instance.Level && Current<Levels.Length)
        {
            Preferences.Instance.Level++;
        }
    }

    /// <summary>
    /// The analytics event is always sent; the interstitial for this sequence number is shown only
    /// when RemoveAds is 0.
    /// </summary>
    private void ShowAds(int sequence)
    {
        GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Undefined, "GamePlay","Interstitial",sequence);
        /// Show Interstital 
        if (Preferences.Instance.RemoveAds == 0)
        {
            ConsoliAds.Instance.ShowInterstitial(sequence);
        }
    }

    public void PauseGame()
    {
        /// Analytics
        GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Undefined, "GamePlay", "PauseBtnClick", GameManager.Instance.CurrentLevel);
        ShowAds (2);
        Time.timeScale = 0;
        AudioListener.pause = true;
    }

    public void ResumeGame()
    {
        /// Analytics
        GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Undefined, "GamePlay", "ResumeBtnClick", GameManager.Instance.CurrentLevel);
        Time.timeScale = 1;
		AudioListener.pause = false;
    }

    public void RetryLevel()
    {
        /// Analytics
        GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Undefined, "GamePlay", "RestartBtnClick", GameManager.Instance.CurrentLevel);
        GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail, "GamePlay");
        Game_Elements.LoadingScreen.SetActive(true);
        Application.LoadLevel(Application.loadedLevel);
    }

    public void NextLevel()
    {
        // On the last level nothing happens. Otherwise the level number is raised and the session
        // marked ONGOING so that Awake keeps it when the same scene reloads.
        if (Current != Levels.Length)
        {
            GameManager.Instance.CurrentLevel++;
            GameManager.Instance.SessionStatus = GameSession.ONGOING;
            Game_Elements.LoadingScreen.SetActive (true);
            /// Analytics
            GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Undefined, "GamePlay", "NextBtnClick", GameManager.Instance.CurrentLevel);
            Application.LoadLevel(Application.loadedLevel); 
        }
    }

    public void MainMenu()
    {
        /// Analytics
        GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Undefined, "GamePlay", "MainMenuBtnClick");
        Game_Elements.LoadingScreen.SetActive (true);
        Application.LoadLevel(1);
    }

    #endregion
    #region stop all sounds
    /// <summary>
    /// Disables every AudioSource in the scene, then turns the FX source back on so it can still
    /// play the result clip.
    /// </summary>
    private void StopAllSounds()
    {
        allAudioSource = FindObjectsOfType<AudioSource>();

        for (int i = 0; i < allAudioSource.Length; i++)
        {
            allAudioSource [i].enabled = false;
        }

        SFX_Elements.FXAudioSource.enabled = true;
    }
    #endregion


    #region Leader Board Functions

    public void OnShowLeaderBoard()
    {
        // Opens the Google Play Games leaderboard UI only when a network is reachable, by casting
        // Social.Active to PlayGamesPlatform.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            
            ((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI(GameManager.Instance.leaderBoardID);
        }
    }

    /// <summary>
    /// Reports the stored score only if a network is reachable and the local user is signed in; a
    /// failed report is only logged.
    /// </summary>
    public void OnAddScoreToLeaderBorad()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            if (Social.localUser.authenticated)
            {
                Social.ReportScore (Preferences.Instance.Score, GameManager.Instance.leaderBoardID, success =>{ if(success){}else{Debug.Log("Update Score Fail");}});
            }
        }
    }
    #endregion
}
