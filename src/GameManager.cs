using UnityEngine;
using GooglePlayGames;

public enum GameSession { NOT_STARTED, ONGOING }

/// <summary>
/// Game state kept across scenes: the session, the level being played, its result and the
/// difficulty. Created once; creating it activates Play Games and signs the local user in, which
/// the leaderboard calls need.
/// </summary>
public class GameManager {

    private static GameManager _instance;

    public GameSession SessionStatus;
    public int CurrentLevel = 1;
    // "Loose" on a loss, null at level start
    public string GameStatus;
    public bool _isEasy = true;
    public string leaderBoardID = "leaderboard_best_score";

    public static GameManager Instance {
        get {
            if (_instance == null)
            {
                _instance = new GameManager();
            }
            return _instance;
        }
    }

    private GameManager()
    {
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(success => { if (!success) { Debug.Log("Sign in Fail"); } });
    }
}
