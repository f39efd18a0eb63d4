/*
 * Drives the game through GameScenes.Command as the console start does. Checks the stubs' recorded
 * state: Engine.Log lines for ads, sounds, billing and scores, the active objects, timeScale and
 * the saved preferences. GameManager, Preferences, PlayerPrefs and Engine are static, so tests run
 * one at a time. Each constructor restores the values the tests change before restarting the game,
 * which also puts back the scene builders. The first group follows a player scene by scene; the
 * second checks the branches and bounds those paths rest on.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as example/ does and drives it with the start's commands. The scripts
/// share static state, so the constructor resets what they rely on.
/// </summary>
public class GameTests
{
    public GameTests()
    {
        // Level 1 means only the first level is unlocked.
        Preferences.Instance.Level = 1;
        Preferences.Instance.RemoveAds = 0;
        Engine.Log.Clear();
        Engine.quit = false;
        GameManager.Instance.SessionStatus = GameSession.NOT_STARTED;
        GameManager.Instance.CurrentLevel = 1;
        GameManager.Instance.GameStatus = null;
        GameManager.Instance._isEasy = true;
        PurchaseController.Instance.answersPaid = false;
        ConsoliAds.Instance.hideAds = false;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        BusSelection.vehicleNumber = 1;
        // As a finished level leaves them
        Time.timeScale = 0;
        AudioListener.pause = true;
        // Start comes last, so the menu's first frame sees the reset values.
        GameScenes.Start();
    }

    static void Do(params string[] commands)
    {
        // The command text is the assertion message, so a failing step names itself; an unknown
        // command fails the test instead of being skipped as in the console.
        foreach (var c in commands) Assert.True(GameScenes.Command(c), c);
    }

    /// <summary>
    /// True when any object of that name is active in the hierarchy, so a hidden parent hides its
    /// children too.
    /// </summary>
    static bool Shown(string name) { return Engine.Objects.Any(o => o.name == name && o.activeInHierarchy); }
    static bool Logged(string line) { return Engine.Log.Contains(line); }
    static string Scene { get { return Engine.Scenes[Engine.loadedLevel].Item1; } }
    /// <summary>
    /// First throws when no active script of T exists, which fails the test.
    /// </summary>
    static T Script<T>() where T : MonoBehaviour { return UnityEngine.Object.FindObjectsOfType<T>().First(); }
    static GameObject Player { get { return Script<PlayerController>().gameObject; } }
    /// <summary>
    /// Searches all objects, so the text is found even while the Timer is hidden.
    /// </summary>
    static Text TimerText { get { return Engine.Objects.First(o => o.name == "TimerText").GetComponent<Text>(); } }

    static void Play(int level, bool run = true)
    {
        // From gameplay it goes back through the main menu. "wait 5.1" covers the loading delay
        // plus the frame where the asynchronous load reports 0.9. With run false the instruction
        // panel stays up and the game stays frozen.
        if (Scene == "GamePlay") Do("click LevelManager.MainMenu");
        if (Scene == "MainMenu") Do("click MainMenu.PlayBtn");
        Do("click LevelSelect.PlayLevel " + level, "wait 5.1");
        if (run) Do("click LevelManager.HideInstruction");
    }

    static void Win()
    {
        // Clears the objectives and checks; the 2.1 s wait lets the delayed result appear, which
        // needs timeScale above zero.
        Do("set LevelManager.Objectives 0", "click LevelManager.OnLevelCheck", "wait 2.1");
    }

    // What the player does, scene by scene

    [Fact]
    public void MenuOpensRunningWithAds()
    {
        // The constructor left timeScale 0 and audio paused, so these prove the menu itself
        // restores them.
        Assert.Equal(1, Time.timeScale);
        Assert.False(AudioListener.pause);
        Assert.Equal(60, Application.targetFrameRate);
        Assert.True(Logged("Ad shown: banner 0") && Logged("Ad shown: interstitial 0"));
    }

    [Fact]
    public void PlayOpensLevelSelection()
    {
        Do("click MainMenu.PlayBtn");
        Assert.Equal("LevelSelection", Scene);
    }

    [Fact]
    public void ExitQuits()
    {
        Do("click MainMenu.Exit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void MoreFunOpensTheAdSdksUrl()
    {
        Do("click MainMenu.MoreFunBtn");
        Assert.True(Logged("Open URL " + ConsoliAds.Instance.MoreFunURL()));
    }

    [Fact]
    public void RemoveAdsIsNotBoughtWhenUnpaid()
    {
        Do("click MainMenu.RemoveAdsUp");
        Assert.True(Logged("Billing: unpaid, product 0 not bought"));
        Assert.Equal(0, Preferences.Instance.RemoveAds);
    }

    [Fact]
    public void RestoreRestoresNothingWhenUnpaid()
    {
        Do("click MainMenu.RestorePurchases");
        Assert.True(Logged("Billing: unpaid, product 0 not restored"));
        Assert.Equal(0, Preferences.Instance.RemoveAds);
    }

    [Fact]
    public void LeaderboardOpensFromMenuAndGameplay()
    {
        Do("click MainMenu.OnShowLeaderBoard");
        Assert.True(Logged("Leaderboard shown: " + GameManager.Instance.leaderBoardID));
        Play(1, false);
        Engine.Log.Clear();
        Do("click LevelManager.OnShowLeaderBoard");
        Assert.True(Logged("Leaderboard shown: " + GameManager.Instance.leaderBoardID));
    }

    [Fact]
    public void BackKeyInEachScene()
    {
        Do("key escape");
        Assert.True(Shown("ExitDialog"));
        Do("click MainMenu.PlayBtn", "key escape");
        Assert.Equal("MainMenu", Scene);
        Play(1);
        Do("key escape");
        Assert.True(Shown("GameExit"));
    }

    [Fact]
    public void LevelSelectionOpensWithLockedLevels()
    {
        Do("click MainMenu.PlayBtn");
        Assert.Equal(0, Script<LevelSelect>().FillBar.value);
        Assert.Equal(new[] { true, false, false }, Script<LevelSelect>().LevelButtons.Select(b => b.interactable));
        Assert.True(Logged("Ad shown: interstitial 1"));
    }

    [Fact]
    public void DifficultyIsReadAtLevelStart()
    {
        // The difficulty is read when a level starts, so each choice is followed by a fresh Play.
        Do("click MainMenu.PlayBtn", "click LevelSelect.DifficultyLevel 2");
        Play(1);
        Assert.False(Script<LevelManager>().isGameEasy);
        Do("click LevelManager.MainMenu", "click MainMenu.PlayBtn", "click LevelSelect.DifficultyLevel 1");
        Play(1);
        Assert.True(Script<LevelManager>().isGameEasy);
    }

    [Fact]
    public void PlayLevelLoadsGamePlayAfterFiveSeconds()
    {
        Do("click MainMenu.PlayBtn", "click LevelSelect.PlayLevel 2");
        Assert.True(Shown("LoadingScreen") && Logged("Ad shown: native"));
        Do("wait 4.9");
        Assert.Equal("LevelSelection", Scene);
        // The bar is taken before the load clears the scene's objects, so its last value can still
        // be read after the load.
        var bar = Script<LevelSelect>().FillBar;
        Do("wait 0.2");
        Assert.Equal(1, bar.value);
        Do("wait 0.1");
        Assert.Equal("GamePlay", Scene);
        Assert.True(Shown("Level2"));
    }

    [Fact]
    public void LevelSelectionBackAndQuit()
    {
        Do("click MainMenu.PlayBtn", "click LevelSelect.BackBtn");
        Assert.Equal("MainMenu", Scene);
        Do("click MainMenu.PlayBtn", "click LevelSelect.GameQuit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void LevelStartsFrozenWithItsData()
    {
        Play(2, false);
        var manager = Script<LevelManager>();
        Assert.True(Shown("Level2") && !Shown("Level1") && !Shown("Timer"));
        // Level 2's spawn is at z = 100 × 2 = 200, as GamePlayScene builds it.
        Assert.Equal(new Vector3(0, 0, 200), Player.transform.position);
        Assert.Equal(2, manager.Objectives);
        Assert.Equal(manager.Levels[1].Instruction, manager.Game_Elements.InstructionText.text);
        Assert.True(Shown("InstructionPanel") && AudioListener.pause && Time.timeScale == 0);
        Assert.True(Logged("Ad hidden: banner") && Logged("Ad hidden: native"));
    }

    [Fact]
    public void HideInstructionRunsTheGame()
    {
        Play(1);
        Assert.False(Shown("InstructionPanel") || AudioListener.pause);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void CountdownTurnsRedFrom15AndLosesAt0()
    {
        Play(1);
        // The 20-second level shows 00:19 once running. Three seconds later it shows 00:16, not
        // yet red.
        Assert.Equal("00:19", TimerText.text);
        Do("wait 3");
        Assert.Equal("00:16", TimerText.text);
        Assert.False(TimerText.color.Equals(Color.red) || Shown("CountDownSound"));
        Do("wait 1");
        Assert.True(TimerText.color.Equals(Color.red) && Shown("CountDownSound"));
        // Counted from HideInstruction, 3 + 1 + 14.9 = 18.9 s is still short of the loss; 0.2 s
        // more crosses zero.
        Do("wait 14.9");
        Assert.Null(GameManager.Instance.GameStatus);
        Do("wait 0.2");
        Assert.Equal("00:00", TimerText.text);
        Assert.Equal("Loose", GameManager.Instance.GameStatus);
        Assert.True(Logged("Sound LevelFailed") && !Shown("CountDownSound"));
    }

    [Fact]
    public void WinUnlocksReportsAndShowsComplete()
    {
        Play(1);
        // Without a wait only the result sound and the music stop are checked; the unlock, score
        // and panel need the 2.1 s.
        Do("set LevelManager.Objectives 0", "click LevelManager.OnLevelCheck");
        Assert.True(Logged("Sound LevelComplete") && !Shown("BackgroundMusic"));
        Do("wait 2.1");
        Assert.Equal(2, Preferences.Instance.Level);
        Assert.True(Logged("Score 0 reported to " + GameManager.Instance.leaderBoardID));
        Assert.True(Shown("LevelComplete") && !Shown("FinalComplete") && Logged("Ad shown: interstitial 4"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void LossShowsLevelFailed()
    {
        Play(1);
        // With LevelTime 2 the failure sound comes within 2.1 s, and the failed panel only after
        // another 2.1 s.
        Do("set LevelManager.LevelTime 2", "wait 2.1");
        Assert.True(Logged("Sound LevelFailed") && !Shown("LevelFailed"));
        Do("wait 2.1");
        Assert.True(Shown("LevelFailed") && Logged("Ad shown: interstitial 3"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void PauseAndResume()
    {
        Play(1);
        Do("click LevelManager.PauseGame");
        Assert.True(Time.timeScale == 0 && AudioListener.pause && Logged("Ad shown: interstitial 2"));
        Do("click LevelManager.ResumeGame");
        Assert.True(Time.timeScale == 1 && !AudioListener.pause);
    }

    [Fact]
    public void RetryNextAndMainMenu()
    {
        Play(2);
        Do("click LevelManager.RetryLevel");
        Assert.True(Shown("Level2") && Shown("InstructionPanel"));
        Do("click LevelManager.NextLevel");
        Assert.True(Shown("Level3"));
        Do("click LevelManager.MainMenu");
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void GiantBallCrashRunsOnceThenLoses()
    {
        Play(1);
        var car = Player.GetComponent<RCC_CarControllerV3>();
        var door = Engine.Objects.First(o => o.name == "Door");
        // Find("Untagged") gives the first active untagged object, which is no giant ball, so
        // nothing changes.
        Do("hit Untagged");
        Assert.Equal(1, Time.timeScale);
        // Two hits, yet the Single checks on the clones show the crash effects ran once.
        Do("hit giantBalls", "hit giantBalls");
        Assert.Equal(0.1f, Time.timeScale, 3);
        Assert.True(Shown("CrashCamera") && Shown("Damage") && !Shown("RCCCamera") && Logged("CrashCamera plays CamAnim"));
        Assert.Single(Engine.Objects, o => o.name == "Explosion(Clone)" && o.transform.parent == Player.transform);
        Assert.Single(Engine.Objects, o => o.name == "Smoke(Clone)" && o.transform.parent == Player.transform);
        Assert.True(door.transform.parent == null && door.GetComponent<MeshCollider>().enabled && !door.GetComponent<Rigidbody>().isKinematic);
        Assert.True(!car.useNOS && car.engineSoundLevel == 0);
        // At timeScale 0.1 these 5.5 s of frames move scaled time by about 0.55 s for as long as
        // the scale stays there.
        Do("wait 5.5");
        Assert.True(Time.timeScale > 0.1f);
        Do("wait 3");
        Assert.Equal("Loose", GameManager.Instance.GameStatus);
        Do("wait 1");
        Assert.True(Shown("RCCCamera") && !Shown("CrashCamera"));
    }

    [Fact]
    public void ChainBreakLosesOnHard()
    {
        Do("click MainMenu.PlayBtn", "click LevelSelect.DifficultyLevel 2");
        Play(2);
        Do("break");
        Assert.Equal("Loose", GameManager.Instance.GameStatus);
        Assert.True(Logged("Sound LevelFailed"));
    }

    [Fact]
    public void PlayerOrAICarReleasesTheBalls()
    {
        Play(3);
        // "enter Player" finds PlayerMain through its tag. The second Play(3) rebuilds the scene,
        // so the balls start hidden again.
        Do("enter Player");
        Assert.True(Shown("Ball1") && Shown("Ball2"));
        Play(3);
        Do("enter AICar");
        Assert.True(Shown("Ball1") && Shown("Ball2"));
    }

    [Fact]
    public void PlayerStartSetsCameras()
    {
        Play(1, false);
        Assert.Same(Player.transform, Script<LevelManager>().rccCameraObj.GetComponent<RCC_Camera>().playerCar);
        Assert.Equal("CrashCamera", Script<PlayerController>().Camera.name);
    }

    // The rules and branches those rest on

    [Fact]
    public void RemovedAdsStayHiddenEverywhere()
    {
        // Set before loading the menu by hand, since the constructor's menu already started with
        // ads shown.
        Preferences.Instance.RemoveAds = 1;
        Engine.Log.Clear();
        Application.LoadLevel(1);
        Engine.Step(GameScenes.Frame);
        Play(1, false);
        Do("click LevelManager.PauseGame");
        // No show, skip or load line at all, so ads were hidden before any ad call.
        Assert.DoesNotContain(Engine.Log, l => new[] { "Ad shown", "Ad skipped", "Ad loaded" }.Any(l.StartsWith));
        Assert.True(ConsoliAds.Instance.hideAds);
        Assert.True(Logged("Analytics Undefined GamePlay/Interstitial/2"));
    }

    [Fact]
    public void PaidRemoveAdsSetsRemoveAds()
    {
        PurchaseController.Instance.answersPaid = true;
        Do("click MainMenu.RemoveAdsUp");
        Assert.Equal(1, Preferences.Instance.RemoveAds);
        Assert.True(ConsoliAds.Instance.hideAds);
    }

    [Fact]
    public void LeaderboardStaysClosedOffline()
    {
        Do("offline", "click MainMenu.OnShowLeaderBoard");
        Play(1);
        Do("click LevelManager.OnShowLeaderBoard");
        Win();
        Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Leaderboard shown") || l.StartsWith("Score"));
    }

    [Fact]
    public void LockBoundaryFollowsLevelAndTheLockedSwitch()
    {
        // Level 2 opens the first two buttons.
        Preferences.Instance.Level = 2;
        Do("click MainMenu.PlayBtn");
        Assert.Equal(new[] { true, true, false }, Script<LevelSelect>().LevelButtons.Select(b => b.interactable));
        // The replaced builder unlocks after building but before the script's Start; the next
        // constructor's Start restores the original builder.
        Engine.Scenes[2] = Tuple.Create("LevelSelection", (Action)(() => { GameScenes.LevelSelectionScene(); Script<LevelSelect>().Locked = false; }));
        Do("click LevelSelect.BackBtn", "click MainMenu.PlayBtn");
        Assert.All(Script<LevelSelect>().LevelButtons, b => Assert.True(b.interactable));
    }

    [Fact]
    public void ReplayingALowerLevelOrWinningTheLastUnlocksNothing()
    {
        // With all three levels unlocked, winning level 1 or the last level leaves Level at 3.
        Preferences.Instance.Level = 3;
        Play(1);
        Win();
        Assert.Equal(3, Preferences.Instance.Level);
        Play(3);
        Win();
        Assert.Equal(3, Preferences.Instance.Level);
        Assert.True(Shown("FinalComplete") && !Shown("LevelComplete"));
    }

    [Fact]
    public void StartLevelOverridesUnlessOngoing()
    {
        GameManager.Instance.CurrentLevel = 3;
        // Loads gameplay directly while the session is NOT_STARTED.
        Application.LoadLevel(3);
        Engine.Step(GameScenes.Frame);
        Assert.True(Shown("Level1") && !Shown("Level3"));
        Assert.Equal(1, GameManager.Instance.CurrentLevel);
    }

    [Fact]
    public void TimerShowsMinutesAndStopsWhenObjectivesAreDone()
    {
        Play(1);
        // LevelTime 76 after 1 s shows 75 s as 01:15.
        Do("set LevelManager.LevelTime 76", "wait 1");
        Assert.Equal("01:15", TimerText.text);
        Assert.False(TimerText.color.Equals(Color.red));
        // With no objectives left the clock stops at 00:01 through 3 s, and no loss is recorded.
        Do("set LevelManager.Objectives 0", "set LevelManager.LevelTime 1", "wait 3");
        Assert.Equal("00:01", TimerText.text);
        Assert.Null(GameManager.Instance.GameStatus);
    }

    [Fact]
    public void WinTakesPriorityOverLoss()
    {
        Play(1);
        // A preset loss does not stop the win.
        GameManager.Instance.GameStatus = "Loose";
        Do("set LevelManager.Objectives 0", "click LevelManager.OnLevelCheck");
        Assert.True(Logged("Sound LevelComplete") && !Logged("Sound LevelFailed"));
    }

    [Fact]
    public void NextLevelDoesNothingOnTheLast()
    {
        Play(3);
        // One frame after NextLevel on the last level, nothing has changed.
        Do("click LevelManager.NextLevel", "wait 0.02");
        Assert.True(Shown("Level3") && !Shown("LoadingScreen"));
        Assert.Equal(3, GameManager.Instance.CurrentLevel);
    }

    [Fact]
    public void BusSelectionPlacesTheSelectedChild()
    {
        BusSelection.vehicleNumber = 2;
        // Per BusSelection, vehicleNumber 2 selects PlayerMain's child at index 1. The spawn
        // position goes to that child while PlayerMain stays at the origin.
        Engine.Scenes[3] = Tuple.Create("GamePlay", (Action)(() => { GameScenes.GamePlayScene(); Script<LevelManager>().usingBusSelection = true; }));
        Play(2, false);
        var bus = Player.transform.GetChild(1);
        Assert.True(bus.gameObject.activeSelf);
        Assert.Equal(new Vector3(0, 0, 200), bus.position);
        Assert.Equal(new Vector3(0, 0, 0), Player.transform.position);
    }

    [Fact]
    public void ChainBreakOnEasyAndOtherTagsInTheTriggerDoNothing()
    {
        Play(2);
        // The chain break loses only on hard, and the constructor leaves easy. "enter giantBalls"
        // sends GiantBall's collider, which releases no balls.
        Do("break", "enter giantBalls", "wait 2.1");
        Assert.Null(GameManager.Instance.GameStatus);
        Assert.False(Shown("Ball1") || Shown("LevelFailed"));
    }
}
