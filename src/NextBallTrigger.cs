/*
 * Activates every ball in Balls when a Player- or AICar-tagged collider enters this trigger.
 */
using UnityEngine;

public class NextBallTrigger : MonoBehaviour {
	public GameObject[] Balls;

	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Player" || col.tag == "AICar") {
			foreach (GameObject ball in Balls) {
				ball.SetActive (true);	
			}
		}
	}
}
