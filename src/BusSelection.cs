using UnityEngine;

/// <summary>
/// Holds the chosen bus. vehcileNumber is 1-based; LevelManager activates that child of PlayerMain.
/// </summary>
public class BusSelection : MonoBehaviour {

    public static int vehcileNumber = 1;
}
