// The start: a console host doing Unity's part. It builds the game's three scenes from the real
// scripts (blank objects stand in for art), loads the main menu, runs frames of 0.02 s and reads
// one command a line from standard input, printing the screen after each.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the console start's whole setup: the builders of the three scenes, the command parser and
/// the screen printer. All of them work on the static Engine of the UnityEngine stubs.
/// </summary>
public static class GameScenes
{
    /// <summary>
    /// Seconds per frame handed to Engine.Step; wait divides by it, so "wait 1" runs 50 frames.
    /// </summary>
    public const float Frame = 0.02f;

    /// <summary>Registers the scenes and opens the main menu, as the game's first start does.</summary>
    public static void Start()
    {
        // Keys are build indexes. Application.LoadLevel looks a scene up by number, LoadLevelAsync
        // by the name in Item1. Each test's constructor calls Start again, which puts back any
        // builder a test replaced.
        Engine.Scenes[1] = Tuple.Create("MainMenu", (Action)MainMenuScene);
        Engine.Scenes[2] = Tuple.Create("LevelSelection", (Action)LevelSelectionScene);
        Engine.Scenes[3] = Tuple.Create("GamePlay", (Action)GamePlayScene);
        // The game's manager lives across scenes; creating it signs in to Play Games.
        Debug.Log("Signed in: " + GameManager.Instance.leaderBoardID + " " + Social.localUser.authenticated);
        // LoadLevel only records the pending index; the Step after it clears the objects, builds
        // the menu and runs its scripts' Awake, Start and Update.
        Application.LoadLevel(1);
        Engine.Step(Frame);
    }

    /// <summary>
    /// An inactive parent hides the object and its scripts from Step, Find and Print even when the
    /// object's own flag is active.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var o = new GameObject(name);
        o.transform.parent = parent == null ? null : parent.transform;
        o.SetActive(active);
        return o;
    }

    /// <summary>
    /// The Collider lets the enter command hand this object to OnTriggerEnter; objects made by Make
    /// alone have none.
    /// </summary>
    static GameObject Tagged(string name, string tag, GameObject parent = null)
    {
        var o = Make(name, parent);
        o.tag = tag;
        o.AddComponent<Collider>();
        return o;
    }

    public static void MainMenuScene()
    {
        // Fields set after AddComponent are in place before the script's first Awake and Start,
        // since scripts only run at the next Step.
        var menu = Make("MainMenu").AddComponent<MainMenu>();
        menu.RateUs = Make("RateUs", null, false);
        menu.ExitDialog = Make("ExitDialog", null, false);
    }

    public static void LevelSelectionScene()
    {
        var select = Make("LevelSelect").AddComponent<LevelSelect>();
        select.Locked = true;
        for (int i = 1; i <= 3; i++) select.LevelButtons.Add(Make("Level" + i + "Button").AddComponent<Button>());
        select.FillBar = Make("ProgressBar").AddComponent<Slider>();
        select.Load_Screen = Make("LoadingScreen", null, false);
    }

    /// <summary>
    /// Builds one inactive level root with its spawn point as child. For number 2 the spawn sits at
    /// (0, 0, 200). With Transform.forward's formula this rotation gives a forward of (1, 0, 0).
    /// </summary>
    static Level_Data Level(int number, bool timed, int seconds, int objectives, string instruction)
    {
        var level = Make("Level" + number, null, false);
        var spawn = Make("SpawnPoint" + number, level).transform;
        spawn.position = new Vector3(0, 0, 100 * number);
        spawn.rotation = new Quaternion(0, 0.7071068f, 0, 0.7071068f);
        return new Level_Data { LevelObject = level, SpawnPoint = spawn, isTimeBased = timed, LevelTime = seconds, Objective = objectives, Instruction = instruction };
    }

    public static void GamePlayScene()
    {
        var manager = Make("LevelManager").AddComponent<LevelManager>();
        var ui = manager.Game_Elements = new Game_Dialogues();
        ui.Timer = Make("Timer", null, false);
        ui.Timer_txt = Make("TimerText", ui.Timer).AddComponent<Text>();
        ui.Instruction_Panel = Make("InstructionPanel", null, false);
        ui.InstructionText = Make("InstructionText", ui.Instruction_Panel).AddComponent<Text>();
        ui.GameExit = Make("GameExit", null, false);
        ui.LevelComplete = Make("LevelComplete", null, false);
        ui.FinalComplete = Make("FinalComplete", null, false);
        ui.LevelFailed = Make("LevelFailed", null, false);
        ui.LoadingScreen = Make("LoadingScreen", null, false);

        var sfx = manager.SFX_Elements = new SFX_Objects();
        sfx.Background_SFX = Make("BackgroundMusic");
        sfx.Background_SFX.AddComponent<AudioSource>();
        sfx.CoundDownSFX = Make("CountDownSound", null, false);
        sfx.CoundDownSFX.AddComponent<AudioSource>();
        sfx.FXAudioSource = Make("FXSound").AddComponent<AudioSource>();
        sfx.LevelCompleteSFX = new AudioClip { name = "LevelComplete" };
        sfx.LevelFailedSFX = new AudioClip { name = "LevelFailed" };

        // Index 0 holds level 1, so Levels[n - 1] is level n; only level 1 is timed, with 20
        // seconds.
        manager.Levels = new[] {
            Level(1, true, 20, 1, "Reach the finish before the time runs out"),
            Level(2, false, 0, 2, "Tow the trailer without breaking the chain"),
            Level(3, false, 0, 1, "Drive past the giant balls"),
        };

        var player = manager.PlayerMain = Tagged("PlayerMain", "Player");
        player.AddComponent<RCC_CarControllerV3>();
        var controller = player.AddComponent<PlayerController>();
        controller.CameraSearchTag = "CrashCamera";
        // Damage (child 0) and CrashCamera (child 1) start hidden. The crash camera carries the
        // tag the controller searches for and an Animator whose Play is logged.
        Make("Damage", player, false);
        var crashCamera = Make("CrashCamera", player, false);
        crashCamera.tag = "CrashCamera";
        crashCamera.AddComponent<Animator>();
        controller.carPart = new[] { Make("Door", player), Make("Bonnet", player) };
        foreach (var part in controller.carPart)
        {
            // Parts start attached, with a disabled collider and a kinematic body; the crash test
            // checks that they come loose with both switched.
            part.AddComponent<MeshCollider>().enabled = false;
            part.AddComponent<Rigidbody>().isKinematic = true;
        }
        // Prefabs is inactive, so Explosion and Smoke never run or print. Their own flag stays
        // active, so Instantiate's copies, which take activeSelf, come out active.
        var prefabs = Make("Prefabs", null, false);
        controller.Explosion = Make("Explosion", prefabs);
        controller.Smoke = Make("Smoke", prefabs);

        manager.rccCameraObj = manager.rccCamera = Make("RCCCamera");
        manager.rccCameraObj.AddComponent<RCC_Camera>();
        // GiantBall is the only active object tagged giantBalls, so "hit giantBalls" and "enter
        // giantBalls" find it rather than the hidden Ball1 and Ball2.
        Tagged("GiantBall", "giantBalls");
        Tagged("AICar", "AICar");
        var trigger = Make("NextBallTrigger").AddComponent<NextBallTrigger>();
        trigger.Balls = new[] { Tagged("Ball1", "giantBalls"), Tagged("Ball2", "giantBalls") };
        foreach (var ball in trigger.Balls) ball.SetActive(false);
        Make("Chain").AddComponent<OnChainBreak>();
    }

    /// <summary>
    /// Gives the first active object with the tag, in creation order. It gives null when there is
    /// none, which makes hit and enter report the command unknown.
    /// </summary>
    static GameObject Find(string tag)
    {
        return Engine.Objects.FirstOrDefault(o => o.activeInHierarchy && o.tag == tag);
    }

    static T Script<T>() where T : MonoBehaviour
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault();
    }

    /// <summary>Runs one command of the start; false when the command or a name in it is unknown.</summary>
    public static bool Command(string line)
    {
        // words[0] is the verb. words[1], when present, splits into a script type name and a
        // member, as in "LevelManager.Objectives". A name without exactly one dot leaves script
        // null, so click and set fail.
        var words = line.Split(' ');
        var target = words.Length > 1 ? words[1].Split('.') : new string[0];
        var script = target.Length == 2 ? UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(b => b.GetType().Name == target[0]) : null;
        switch (words[0])
        {
            case "click":
                var method = script == null ? null : script.GetType().GetMethod(target[1]);
                if (method == null) return false;
                // GetMethod finds public methods only and throws on an overloaded name. The
                // optional third word becomes the method's single int argument.
                // DoNotWrapExceptions lets the script's own exception reach Main's catch
                // unwrapped.
                method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, words.Length > 2 ? new object[] { int.Parse(words[2]) } : null, null);
                break;
            case "set":
                var field = script == null || words.Length < 3 ? null : script.GetType().GetField(target[1]);
                if (field == null) return false;
                // Public fields only. The text is converted to the field's type, so "set
                // LevelManager.LevelTime 76" stores the int 76, and a non-number throws into
                // Main's catch.
                field.SetValue(script, Convert.ChangeType(words[2], field.FieldType));
                break;
            case "key":
                if (line != "key escape") return false;
                // The key is held for exactly one frame; the closing Step then runs with it
                // released.
                Engine.HeldKeys.Add(KeyCode.Escape);
                Engine.Step(Frame);
                Engine.HeldKeys.Remove(KeyCode.Escape);
                break;
            case "wait":
                // "wait 5.1" gives Round(255) = 255 frames, stopping early on quit, with no
                // closing Step. Engine.now grows by deltaTime times timeScale, so at timeScale 0
                // no timed coroutine or repeat wakes.
                for (int i = (int)Math.Round(float.Parse(words[1]) / Frame); i > 0 && !Engine.quit; i--) Engine.Step(Frame);
                return true;
            case "hit":
                var other = words.Length == 2 ? Find(words[1]) : null;
                if (other == null || Script<PlayerController>() == null) return false;
                // The collision carries only the other object's transform, and it goes to every
                // script on the player.
                Script<PlayerController>().gameObject.SendMessage("OnCollisionEnter", new Collision { transform = other.transform });
                break;
            case "enter":
                var entering = words.Length == 2 ? Find(words[1]) : null;
                if (entering == null || Script<NextBallTrigger>() == null) return false;
                Script<NextBallTrigger>().gameObject.SendMessage("OnTriggerEnter", entering.GetComponent<Collider>());
                break;
            case "break":
                if (Script<OnChainBreak>() == null) return false;
                Script<OnChainBreak>().gameObject.SendMessage("OnJointBreak", 1000f);
                break;
            case "online":
            case "offline":
                // Only a line that is exactly "online" makes the network reachable.
                Application.internetReachability = line == "online" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                break;
            default:
                return false;
        }
        // Each other handled command ends with one frame, so a pending load or a script's Update
        // reaction shows in the Print that follows.
        Engine.Step(Frame);
        return true;
    }

    /// <summary>The screen: scene, timeScale and each active object with its text, lock or value.</summary>
    public static void Print()
    {
        Console.WriteLine("[" + Engine.Scenes[Engine.loadedLevel].Item1 + "] timeScale " + Time.timeScale + (AudioListener.pause ? ", audio paused" : ""));
        // Lists active objects in creation order. A Text prints quoted, with red when its color
        // equals Color.red; a Button prints only when not interactable; a Slider prints with its
        // value.
        foreach (var o in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            var text = o.GetComponent<Text>();
            var button = o.GetComponent<Button>();
            var slider = o.GetComponent<Slider>();
            Console.WriteLine("  " + o.name
                + (text != null ? " \"" + text.text + "\"" + (text.color.Equals(Color.red) ? " red" : "") : "")
                + (button != null && !button.interactable ? " locked" : "")
                + (slider != null ? " " + slider.value : ""));
        }
    }

    /// <summary>
    /// Reads until quit, end of input or a quit line, skipping blank lines. An unknown command
    /// prints a message without the screen. An exception is printed and the screen still follows.
    /// </summary>
    static void Main()
    {
        Start();
        Print();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim() == "") continue;
            Console.WriteLine("$ " + line.Trim());
            try
            {
                if (!Command(line.Trim())) { Console.WriteLine("unknown command or name: " + line.Trim()); continue; }
            }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
            Print();
        }
    }
}
