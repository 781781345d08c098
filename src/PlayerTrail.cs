/*
 * Pools faded, shrunken copies of the player's sprite and places them on positions sampled from
 * the player every 0.05 s, giving an afterimage trail. Samples sit in a sliding window of
 * trailCount entries, oldest first. Each frame, the gaps between samples are shortened to
 * maxDistance, and each copy takes the sampled rotation and the opposite x flip to the player.
 * Sampling pauses while Manage.timeStop is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerTrail : MonoBehaviour {
	public GameObject trailPrefab;
	public GameObject player;
	public int trailCount = 5;
	public float maxDistance = 0.3f;
	float delay = 0.05f;

	float timer;

	int counter;
	List<Vector3> playerPositions;
	List<Quaternion> playerRotations;
	Transform[] trailObjects;

	void Start () {
		// Overrides whatever value the Inspector sets.
		trailCount = 7;
		playerPositions = new List<Vector3> ();
		playerRotations = new List<Quaternion> ();
		trailObjects = new Transform[trailCount];

		for (int i = 0; i < trailCount; i ++) {
			GameObject go = Instantiate (trailPrefab);
			go.GetComponent <SpriteRenderer> ().sprite = player.transform.Find ("Sprite").GetComponent <SpriteRenderer> ().sprite;
			go.SetActive (false);
			trailObjects [i] = go.transform;
		}

		for (int i = 0; i < trailCount; i ++) {
			Vector3 scale = player.transform.GetChild (0).localScale;
			// Index 0 holds the oldest sample, so it is the smallest and faintest copy; alpha runs
			// from 0.05 at i = 0 up to 0.53 at i = 6.
			scale.x = (scale.x * 0.3f) + 0.01f * i;
			scale.y = (scale.y * 0.3f) + 0.01f * i;

			trailObjects [i].transform.localScale = scale;
			trailObjects [i].GetComponent <SpriteRenderer> ().color = new Color (1, 1, 1, (0.05f + i * 0.08f));
		}
	}

	void LateUpdate () {
		if (Manage.timeStop) {
			return;
		}
		timer += Time.deltaTime;
		if (timer >= delay) {
			// Resetting to 0 drops any time beyond delay instead of carrying it over.
			timer = 0;
			if (counter < trailCount) {
				playerPositions.Add (player.transform.localPosition);
				playerRotations.Add (player.transform.localRotation);
				counter ++;
			} else {
				playerPositions.RemoveAt (0);
				playerRotations.RemoveAt (0);
				playerPositions.Add (player.transform.localPosition);
				playerRotations.Add (player.transform.localRotation);
			}
		}

		// Runs from newest to oldest, so each moved sample becomes the anchor for the next older
		// one. Jumps of 2 or more, such as wraps, are left unbridged; a 1-unit gap is cut to 0.3.
		for (int i = playerPositions.Count - 1; i > 0; i --) {
			float dist = (playerPositions [i] - playerPositions [i - 1]).magnitude;
			if (dist > maxDistance && dist < 2) {
				playerPositions [i - 1] = (playerPositions [i] - playerPositions [i - 1]).normalized * maxDistance + playerPositions [i - 1];
			}
		}

		// Before the window fills, only the first counter copies have samples to show.
		for (int i = 0; i < counter; i ++) {
			trailObjects [i].transform.localPosition = playerPositions [i];
			trailObjects [i].gameObject.SetActive (false);
			Vector3 scale = trailObjects [i].transform.localScale;
			if (player.transform.localScale.x > 0) {
				scale.x = -Mathf.Abs (scale.x);
			} else {
				scale.x = Mathf.Abs (scale.x);
			}

			trailObjects [i].localRotation = playerRotations [i];
			trailObjects [i].transform.localScale = scale;

			trailObjects [i].gameObject.SetActive (player.activeSelf);
		}
	}
}
