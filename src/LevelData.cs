using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One level as set in LevelManager's inspector. LevelTime is a whole number of seconds.
/// </summary>
[System.Serializable]
public class Level_Data {
    public GameObject LevelObject;
    public Transform SpawnPoint;
    public bool isTimeBased;
    public int LevelTime;
    public int Objective;
    public string Instruction;
}

/// <summary>
/// The panels and texts of the gameplay screen.
/// </summary>
[System.Serializable]
public class Game_Dialogues {
    public GameObject Timer;
    public Text Timer_txt;
    public GameObject Instruction_Panel;
    public Text InstructionText;
    public GameObject GameExit;
    public GameObject LevelComplete;
    public GameObject FinalComplete;
    public GameObject LevelFailed;
    public GameObject LoadingScreen;
}

/// <summary>
/// Sound objects of the gameplay scene and the two result clips.
/// </summary>
[System.Serializable]
public class SFX_Objects {
    public GameObject Background_SFX;
    public GameObject CoundDownSFX;
    public AudioSource FXAudioSource;
    public AudioClip LevelCompleteSFX;
    public AudioClip LevelFailedSFX;
}
