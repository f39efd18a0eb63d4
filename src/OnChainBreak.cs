using UnityEngine;

public class OnChainBreak : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// A broken joint loses the level only on hard difficulty.
	/// </summary>
	void OnJointBreak( float breakForce  ) {
		if (!LevelManager.instance.isGameEasy) {
			GameManager.Instance.GameStatus = "Loose";
			LevelManager.instance.OnLevelCheck();
		}
	}
}
