/*
 * Plays this object's Animation each time PlayerInfo.onNotEnoughMoney fires, while the object is
 * enabled.
 */
using UnityEngine;

public class ShakeAnim : MonoBehaviour {
	Animation anim;
	void Start () {
		anim = GetComponent<Animation> ();
	}

	void OnEnable () {
		PlayerInfo.onNotEnoughMoney += NotEnoughMoney;
	}

	void OnDisable () {
		PlayerInfo.onNotEnoughMoney -= NotEnoughMoney;
	}

	void NotEnoughMoney () {
		anim.Play ();
	}
}
