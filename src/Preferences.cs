using UnityEngine;

/// <summary>
/// Saved progress: Level counts the unlocked levels (1 at first), RemoveAds 0 means ads are shown.
/// </summary>
public class Preferences {

    private static Preferences _instance;

    public static Preferences Instance {
        get {
            if (_instance == null)
            {
                _instance = new Preferences();
            }
            return _instance;
        }
    }

    public int Level {
        get { return PlayerPrefs.GetInt("Level", 1); }
        set { PlayerPrefs.SetInt("Level", value); }
    }

    public int RemoveAds {
        get { return PlayerPrefs.GetInt("RemoveAds", 0); }
        set { PlayerPrefs.SetInt("RemoveAds", value); }
    }

    public int Score {
        get { return PlayerPrefs.GetInt("Score", 0); }
        set { PlayerPrefs.SetInt("Score", value); }
    }
}
