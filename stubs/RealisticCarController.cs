// Stand-in for the Realistic Car Controller asset (car physics and camera): the fields the player
// script sets, and the engine sound level it is given.
using UnityEngine;

public class RCC_Camera : MonoBehaviour
{
    public Transform playerCar;
}

public class RCC_CarControllerV3 : MonoBehaviour
{
    public bool useNOS = true;
    public float engineSoundLevel = 1;

    public void ApplyEngineSound(float input) { engineSoundLevel = input; }
}
