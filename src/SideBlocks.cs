/*
 * Moves the left and right blocks to the screen's left and right edges at their own heights, tints
 * them, and switches them between wrapping and solid modes. When wrapping, both are hidden and
 * tagged DoNotCollide, a tag the player's death check ignores; otherwise they are shown and tagged
 * Border, which kills the player.
 */
using UnityEngine;

public class SideBlocks : MonoBehaviour {
	public Transform left;
	public Transform right;

	void Start () {
		Vector3 newPosition = Camera.main.ScreenToWorldPoint (new Vector3 (0, Screen.height * 0.5f, 0));
		newPosition.y = left.position.y;
		left.position = newPosition;
		left.localScale = new Vector3 (left.localScale.x, 0.363f, 1);

		newPosition = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, Screen.height * 0.5f, 0));
		newPosition.y = right.position.y;
		right.position = newPosition;
		right.localScale = new Vector3 (right.localScale.x, 0.363f, 1);

		ColorIt ();
	}

	public void ColorIt () {
		// A level colour with zero alpha leaves the sprites unchanged; any other colour is applied
		// fully opaque.
		if (Manage.levelColor.a > 0) {
			left.GetComponent <SpriteRenderer> ().color = new Color (Manage.levelColor.r, Manage.levelColor.g, Manage.levelColor.b, 1);
			right.GetComponent <SpriteRenderer> ().color = new Color (Manage.levelColor.r, Manage.levelColor.g, Manage.levelColor.b, 1);
		}
	}

	void ToggleLeftRightCollision (string tag = "DoNotCollide", bool active = false) {
		left.tag = tag;
		left.GetComponent <SpriteRenderer> ().enabled = active;
		right.tag = tag;
		right.GetComponent <SpriteRenderer> ().enabled = active;
	}

	bool canWrap;
	public void CanWrap (bool canWrap) {
		this.canWrap = canWrap;
		if (canWrap) {
			ToggleLeftRightCollision ("DoNotCollide", false);
		} else {
			ToggleLeftRightCollision ("Border", true);
		}
	}

	void OnTriggerExit2D (Collider2D col) {
		
	}
}
