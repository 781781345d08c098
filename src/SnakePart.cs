/*
 * Moves a chain of segments: the main one steps 0.1 units on arrow keys, and each other one, once
 * its predecessor's posChanged is set, takes that predecessor's old position, clears that flag and
 * raises its own.
 */
using UnityEngine;

public class SnakePart : MonoBehaviour {

	public GameObject prevPart;
	public GameObject nextPart;

	public bool isMain = false;

	public Vector3 nextPos;
	public Vector3 oldPos;

	public bool posChanged = false;
	private bool isPressed = false;

	void Start () {
		// prevPart must be assigned on every segment, the main one included, or this throws.
		nextPos = prevPart.transform.localPosition;

		if(nextPart) {
			oldPos = transform.localPosition;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(isMain) {
			//Movement Mechanics
			Vector3 Updated = new Vector3();
			if(Input.GetKey(KeyCode.UpArrow)) {
				Updated.y =  0.1f;
				isPressed = true;
			} else if(Input.GetKey(KeyCode.LeftArrow)) {
				Updated.x = -0.1f;
				isPressed = true;
			}
			// This is a separate if, so with Left and Right both held Right wins (x = 0.1), and Up
			// with Right moves diagonally.
			if(Input.GetKey(KeyCode.RightArrow)) {
				Updated.x =  0.1f;
				isPressed = true;
			}

			// The main segment cannot step again until the segment behind it clears posChanged by
			// following.
			if(!posChanged && isPressed) {
				oldPos = transform.localPosition;
				transform.localPosition = new Vector3(transform.localPosition.x + Updated.x, transform.localPosition.y + Updated.y, transform.localPosition.z);
				nextPos = transform.localPosition;
				posChanged = true;
				isPressed = false;
			}

			if(Input.GetKeyUp(KeyCode.UpArrow) || Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp(KeyCode.LeftArrow)) {
				isPressed = false;
			}
		} else if(prevPart.GetComponent<SnakePart>().posChanged) {
			nextPos = oldPos;
			oldPos = transform.position;

			transform.position = prevPart.GetComponent<SnakePart>().oldPos;
			prevPart.GetComponent<SnakePart>().posChanged = false;
			posChanged = true;
		}
	}
}
