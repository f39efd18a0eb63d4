using UnityEngine;

/// <summary>
/// Holds the chosen bus. vehicleNumber is 1-based; LevelManager activates that child of PlayerMain.
/// </summary>
public class BusSelection : MonoBehaviour {

    public static int vehicleNumber = 1;
}
