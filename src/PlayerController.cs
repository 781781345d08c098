/*
 * Drives a 2D player that moves sideways at a constant speed and, on a tap or Space, turns and
 * climbs exactly one `gap` step before moving sideways again, scoring a point for each step. Start
 * and revive pick a random side, and mirroring negates the x speed, the x position and the x scale
 * together. Update rebuilds the velocity every frame from goUp and currSpeedX. Triggers handle
 * teleporting, tutorial pauses, death, doors and cherries, and OnBecameInvisible wraps the player
 * to the other edge. Static flags in Manage and GlobalData, above all timeStop, gate the input.
 */
using System.Collections;
using UnityEngine;

public class PlayerController : MonoBehaviour {

	/// <summary>
	/// Start overwrites speedX with 3.8 and speedY with 17, so these initial values only hold until
	/// then.
	/// </summary>
	float speedX = 4.5f;
	float speedY = 18;
	/// <summary>
	/// Height of one climb; playerNextPosition is kept one gap above the y of the last landing.
	/// </summary>
	float gap = 2;
	public static PlayerController Instance;

	Rigidbody2D rb2d;
	bool goUp;
	bool canMove;

	/// <summary>
	/// Signed horizontal speed, negative while mirrored; the death launch also takes a quarter of
	/// it.
	/// </summary>
	public float currSpeedX;

	public GameObject explosionParticle;
	public SpriteRenderer sprite;

	public TrailRenderer trail;

	public delegate void CollideWithDoor ();
	/// <summary>
	/// Raised through CollideWithDoorEvent when a Door trigger is entered.
	/// </summary>
	public static event CollideWithDoor collideWithDoor;
	float playerNextPosition;
	public bool isMirror;
	/// <summary>
	/// Stays false until the player first leaves a DoNotCollide trigger; taps are ignored until
	/// then, and RevivePlayer clears it again.
	/// </summary>
	bool firstContact;
	

	/// <summary>
	/// Captured unmirrored in Start so that both sides, and every revive, are derived from the same
	/// placement.
	/// </summary>
	Vector3 initPos;
	Vector3 initScale;
	void Awake () {
		Instance = this;
		if (Manage.currSprite != null) {
			snakeSprite.sprite = Manage.currSprite;
		}
	}

	void Start () {
		if (!GlobalData.isInTutorial) {
			GlobalData.LVL_MENU = "Gameover";
		}

		// Clears any timeStop left from an earlier run, which would otherwise freeze Update.
		Manage.timeStop = false;
		speedX = 3.8f;
		speedY = 17;
		rb2d = GetComponent<Rigidbody2D> ();
		currSpeedX = speedX;
		initPos = transform.localPosition;
		initScale = transform.localScale;
		playerNextPosition = initPos.y + gap;
		GlobalData.isInGamePlay = true;
		GlobalData.isInPause = false;

		if (GlobalData.isInTutorial) {
			// Makes LevelBlocks and Border hits non-fatal during the tutorial.
			doNotDie = true;
		}
		// Random.Range with ints excludes the upper bound, so side is 1 or 2: an even chance of
		// starting mirrored.
		int side = Random.Range (1, 3);

		if (GlobalData.isInTutorial) {
			side = 2;
		}

		if (side == 1) {
			currSpeedX = speedX * -1;
			isMirror = true;
			// For example, initPos (1.5, -3, 0) becomes (-1.5, -3, 0), and the x scale is flipped
			// to match.
			transform.localPosition = Vector3.Scale (initPos, new Vector3 (-1, 1, 1));
			transform.localScale = new Vector3 (initScale.x * -1, initScale.y, initScale.z);
		} else {
			currSpeedX = speedX;
			isMirror = false;
			transform.localPosition = initPos;
			transform.localScale = new Vector3 (initScale.x, initScale.y, initScale.z);
		}

		Invoke ("MoveNow", 1);
	}

	void OnEnable () {
		// Unsubscribed in OnDisable so the static event doesn't keep calling a disabled or
		// destroyed player.
		Manage.onPlayerRevive += OnPlayerRevive;
	}

	void OnDisable () {
		Manage.onPlayerRevive -= OnPlayerRevive;
	}

	void OnPlayerRevive () {
		ResetPlayer ();	
	}

	void ResetPlayer () {
		if (Navigation.Instance != null) {
			Navigation.Instance.FadeIO (4F);
		}
		// The half-second delay lets the fade start before the player is moved back.
		Invoke ("RevivePlayer", 0.50F);
	}

	/// <summary>
	/// Repeats Start's random side choice, without the tutorial override, then clears the climb
	/// state, stops rotations and restores the kinematic setup; levels reset after 0.1 s and the
	/// object is re-enabled after 1 s.
	/// </summary>
	void RevivePlayer () {
		isDead = false;
		rb2d.velocity = Vector2.zero;
		int side = Random.Range (1, 3);
		if (side == 1) {
			currSpeedX = speedX * -1;
			isMirror = true;
			transform.localPosition = Vector3.Scale (initPos, new Vector3 (-1, 1, 1));
			transform.localScale = new Vector3 (initScale.x * -1, initScale.y, initScale.z);
		} else {
			currSpeedX = speedX;
			isMirror = false;
			transform.localPosition = initPos;
			transform.localScale = new Vector3 (initScale.x, initScale.y, initScale.z);
		}
		firstContact = false;
		goUp = false;
		playerNextPosition = initPos.y + gap;

		if (rotateBack != null) {
			StopCoroutine (rotateBack);
			rotateBack = null;
		}
		// Also stops any DoShake or SideBlockAnimation still running on this behaviour.
		StopAllCoroutines ();
		transform.localEulerAngles = new Vector3 (0, 0, 0);
		Activate ();

		Invoke ("ResetLevels", 0.1f);

		Invoke ("EnablePlayer", 1.0F);
	}

	void ResetLevels () {
		InfinteLevelManagerV2.Instance.ResetLevels ();
	}

	void EnablePlayer () {
		gameObject.SetActive (true);
		explosionParticle.SetActive (false);
		Activate ();
	}

	void MoveNow () {
		canMove = true;
	}

	/// <summary>
	/// Rotates relative to the current angle over inTime seconds; t grows by deltaTime/inTime, so
	/// 0.3 s at 60 fps takes about 18 frames.
	/// </summary>
	IEnumerator RotateBy (Vector3 byAngles, float inTime, bool reset=false) {
		
		Quaternion fromAngle = transform.rotation;
		Quaternion toAngle = Quaternion.Euler (transform.eulerAngles + byAngles);
		for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / inTime) {
			transform.rotation = Quaternion.Lerp (fromAngle, toAngle, t);
			yield return null;
		}
		if (reset) {
			transform.localEulerAngles = Vector3.zero;
		}
		rotating ++;
		// Keeps rotating in the cycle 0, 1, 2, 0.
		rotating = rotating % 3;
	}

	int rotating;
	/// <summary>
	/// Running rotation coroutines are kept so the opposite one can be stopped first; two at once
	/// would both write transform.rotation every frame.
	/// </summary>
	IEnumerator rotateBack;
	IEnumerator rotateTo;
	/// <summary>
	/// Interpolates from this object's rotation even when go is another object.
	/// </summary>
	IEnumerator RotateTo (GameObject go, Vector3 angle, float aTime, bool reset=false) {
		Quaternion fromAngle = transform.rotation;
		Quaternion toAngle = Quaternion.Euler (angle);
		for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime) {
			go.transform.rotation = Quaternion.Lerp (fromAngle, toAngle, t);
			yield return null;
		}
		if (reset) {
			go.transform.localEulerAngles = Vector3.zero;
		}
	}

	public SpriteRenderer snakeSprite;

	bool moveUp;

	bool collideWithTeleporter;
	/// <summary>
	/// Set by a Teleporter trigger and cleared when the player leaves an Exit trigger.
	/// </summary>
	Vector3 teleportPos;

	void Update () {

		if (isDead) {
			return;
		}

		// A touch or click on UI skips the whole frame, so the velocity from the last frame stays
		// as it was.
		for (int i = 0; i < Input.touchCount; ++i) {
			if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject (Input.GetTouch (i).fingerId)) {
				return;
			}
		}

		if (Input.GetMouseButtonDown (0)) {
			if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject ()) {
				return;
			}
		}

		// Tutorial pause: a tap or Space resumes play and starts a slower 0.3 s turn; until then
		// the velocity is zeroed every frame.
		if (Manage.timeStop) {
			if (!goUp) {
				if (Input.GetMouseButtonDown (0) || Input.GetKey(KeyCode.Space)) {
					Manage.timeStop = false;
					goUp = true;
					ScoreManager.Instance.tapAnim.gameObject.SetActive (false);
					if (!isMirror) {
						if (rotateBack != null) {
							StopCoroutine (rotateBack);
							rotateBack = null;
						}
						rotateTo = RotateTo (gameObject, Vector3.forward * 90, 0.3f);
						StartCoroutine (rotateTo);
						rotating = 1;
					} else {
						if (rotateBack != null) {
							StopCoroutine (rotateBack);
							rotateBack = null;
						}
						// Mirrored players turn to 270 degrees, the opposite sense of the 90 used
						// when unmirrored.
						rotateTo = RotateTo (gameObject, Vector3.forward * 270, 0.3f);
						StartCoroutine (rotateTo);
					}
				}

			}

			if (Manage.timeStop) {
				rb2d.velocity = Vector2.zero;
				return;
			}
		}
	
		if (!GlobalData.isInTutorial) {
			// Clicks count only between 60 and 500 pixels up the screen; Space held down repeats
			// every frame, but the goUp check lets only one climb start.
			if ((Input.GetMouseButtonDown (0) && (Input.mousePosition.y > 60 && Input.mousePosition.y < 500)) || Input.GetKey (KeyCode.Space)) {
				if (!goUp && firstContact && !GlobalData.isInTutorial) {

					if (!isMirror) {
						if (rotateBack != null) {
							StopCoroutine (rotateBack);
							rotateBack = null;
						}
						rotateTo = RotateTo (gameObject, Vector3.forward * 90, 0.1f);
						StartCoroutine (rotateTo);
						rotating = 1;
					} else {
						if (rotateBack != null) {
							StopCoroutine (rotateBack);
							rotateBack = null;
						}
						rotateTo = RotateTo (gameObject, Vector3.forward * 270, 0.1f);
						StartCoroutine (rotateTo);
					}
					goUp = true;
					SoundManager.Instance.PlayShootSound ();
				}
			}

			for (int i = 0; i < Input.touchCount; ++i) {
				if (Input.GetTouch (i).phase == TouchPhase.Began) {
					// Because goUp is already true by now, a touch that is also reported as a
					// mouse click in the same frame doesn't start a second climb or play a second
					// sound.
					if (!goUp && firstContact && !GlobalData.isInTutorial) {
						ScoreManager.Instance.tapAnim.gameObject.SetActive (false);
						if (!isMirror) {
							if (rotateBack != null) {
								StopCoroutine (rotateBack);
								rotateBack = null;
							}
							rotateTo = RotateTo (gameObject, Vector3.forward * 90, 0.1f);
							StartCoroutine (rotateTo);
							rotating = 1;
						} else {
							if (rotateBack != null) {
								StopCoroutine (rotateBack);
								rotateBack = null;
							}
							rotateTo = RotateTo (gameObject, Vector3.forward * 270, 0.1f);
							StartCoroutine (rotateTo);
						}
						SoundManager.Instance.PlayShootSound ();
						goUp = true;
					}
				}

			}

		}
	
		if (goUp) {
			// For example, with a target of 2, a step of about 0.28 per frame can leave y at 2.2;
			// it is snapped back to 2 and the next target becomes 4.
			if (transform.position.y >= playerNextPosition) {				
				StopCoroutine (rotateTo);
				rotateBack = RotateTo (gameObject, Vector3.zero, 0.05f, true);
				StartCoroutine (rotateBack);

				ScoreManager.score++;
				Manage.ScoreIncreaseEvent ();
				goUp = false;
				transform.localPosition = new Vector3 (transform.localPosition.x, playerNextPosition, 0);
				playerNextPosition = transform.localPosition.y + gap;
			}	
		}

		Vector2 newVelocity = new Vector2 (currSpeedX, 0);
		// Motion is either purely vertical or purely horizontal; the shorter trail time while
		// climbing keeps the streak short.
		if (goUp) {
			newVelocity.x = 0;
			newVelocity.y = speedY;
			trail.time = 0.08f;

		} else {
			newVelocity.y = 0;
			trail.time = 0.17f;
		}

		rb2d.velocity = newVelocity;

	}



	/// <summary>
	/// Runs when the renderer leaves every camera, and is also called directly by the teleporter
	/// trigger.
	/// </summary>
	void OnBecameInvisible () {

		if (!gameObject.active) {
			return;
		}

		if (isDead) {
			return;
		}
		MoveNow ();
		Camera cam = Camera.main;

		Vector3 viewPos = cam.WorldToViewportPoint (transform.position);
		Vector3 pos = transform.position;

		trail.Clear ();

		if (viewPos.x > 1 || viewPos.x < 0) {
			// Wraps to the opposite edge; for example, x 3.2 becomes -3.2.
			pos.x = -pos.x;
		}

		if (collideWithTeleporter) {
			// The player is sent away from the exit's side: an exit with x above 0 makes it move
			// left, mirrored.
			if (teleportPos.x > 0) {
				currSpeedX = speedX * -1;
				isMirror = true;
				transform.localScale = new Vector3 (initScale.x * -1, initScale.y, initScale.z);
			} else {
				currSpeedX = speedX;
				isMirror = false;
				transform.localScale = new Vector3 (initScale.x, initScale.y, initScale.z);
			}
			pos = teleportPos;
		}

		// Snaps the new y to a whole number of steps from the current one. With gap 2, a
		// difference of 2.7 becomes +2 and -4.1 becomes -4; 5 or more is kept as is.
		if (Mathf.Abs (pos.y - transform.position.y) < gap * 0.5f) {
			pos.y = transform.position.y;	
		} else if (Mathf.Abs (pos.y - transform.position.y) < gap * 1.5f) {
			pos.y = transform.position.y + Mathf.Sign (pos.y - transform.position.y) * gap;
		} else if (Mathf.Abs (pos.y - transform.position.y) < gap * 2.5f) {
			pos.y = transform.position.y + Mathf.Sign (pos.y - transform.position.y) * gap * 2;	
		}
	

		transform.position = pos;
		// Recomputed so the next climb still ends one gap above the new y.
		playerNextPosition = transform.localPosition.y + gap;
	}

	public void MovePlayerRandomly () {
		
		// Only raises the game-over event; nothing here moves the player.
		Manage.GameOverEvent ();
		
	}

	public void Deactivate () {

		GetComponent<CircleCollider2D> ().enabled = false;
		GetComponent<SpriteRenderer> ().enabled = false;
		canMove = false;
		GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
	}

	public void Activate () {
		GetComponent<CircleCollider2D> ().enabled = true;
		GetComponent<SpriteRenderer> ().enabled = true;
		// Death sets the body to non-kinematic with a spin, so this restores kinematic control and
		// clears the angle.
		GetComponent<Rigidbody2D> ().isKinematic = true;
		GetComponent<Rigidbody2D> ().angularVelocity = 0;
		transform.localEulerAngles = new Vector3 (0, 0, 0);
		canMove = true;
	}

	public void GetToNextStage () {
		
	}

	public void Restart () {

	}

	void PlayerDead () {	
		// Death runs as a chain: 0.6 s after the hit, plus 0.6 s more, then MovePlayerRandomly,
		// about 1.2 s in total.
		Invoke ("PlayerDeadCompleted", 0.6f);
	}

	void PlayerDeadCompleted () {
		Invoke ("MovePlayerRandomly", 0);
	}

	public IEnumerator DoShake (GameObject obj, float shakeAmount, float duration) {
		Vector3 startPosition = obj.transform.localPosition;

		for (float t = 0; t < 1; t += Time.deltaTime / duration) {
			// Offsets add up into a random walk. At 60 fps with shakeAmount 0.1, each step is up
			// to about 0.083 units.
			obj.transform.localPosition = obj.transform.localPosition + Random.insideUnitSphere * shakeAmount * Time.deltaTime * 50;
			yield return null;
		}

		// quickly return the camera to it's original position
		obj.transform.localPosition = startPosition;
	}

	public bool isDead;

	public GameObject cameraParent;

	/// <summary>
	/// Serialized so it can be set in the Inspector; Start also sets it during the tutorial.
	/// </summary>
	[SerializeField] bool doNotDie;

	int tutoCollideCount;

	void OnTriggerEnter2D (Collider2D col) {

		if (col.CompareTag ("Teleporter")) {
			col.gameObject.SetActive (false);
			collideWithTeleporter = true;
			// The entry is hidden so it can't fire twice, and the jump happens at once through
			// OnBecameInvisible.
			teleportPos = col.GetComponent<Teleporter> ().exit.transform.position;
			OnBecameInvisible ();
		}

    if (col.CompareTag("TutoCollide")) {

      Manage.timeStop = true;
      ScoreManager.Instance.tapAnim.gameObject.SetActive(true);
      tutoCollideCount++;
    }

    if (col.CompareTag("LevelBlocks") || col.CompareTag("Border"))
    {
      if (!doNotDie && !isDead)
      {
        // The isDead guard makes a second fatal trigger in the same tumble do nothing.
        isDead = true;
        GetComponent<CircleCollider2D>().enabled = false;
        GetComponent<Rigidbody2D>().isKinematic = false;
        GetComponent<Rigidbody2D>().drag = 1.5f;
        GetComponent<Rigidbody2D>().velocity = new Vector2(currSpeedX * 0.25f, 8);
        GetComponent<Rigidbody2D>().AddForce(new Vector2(0, -200f));
        GetComponent<Rigidbody2D>().gravityScale = 3.2f;
        // Random.Range(1, 20) gives 1 to 19. Its 9 even values spin at 300 and its 10 odd values
        // at -300.
        GetComponent<Rigidbody2D>().angularVelocity = Random.Range(1, 20) % 2 == 0 ? 300 : -300;
        explosionParticle.transform.position = gameObject.transform.position;
        explosionParticle.SetActive(true);
        SoundManager.Instance.PlayExplodeSound();
        StartCoroutine(DoShake(cameraParent, 0.1f, 0.25f));

        Invoke("PlayerDead", 0.6f);
        return;
      }
    }

    if (col.CompareTag("Door")) {
			col.gameObject.SetActive (false);
			SoundManager.Instance.PlayKeyCollectSound ();
			CollideWithDoorEvent ();
		} else if (col.CompareTag ("Cherry")) {
			ScoreManager.cherryScore ++;
			SoundManager.Instance.PlayScoreSound ();
			Manage.RubyScoreIncreaseEvent ();
			col.gameObject.SetActive (false);
		}
	}

	public static void CollideWithDoorEvent () {
		// An event with no subscribers is null, so it is checked before being raised.
		if (collideWithDoor != null) {
			collideWithDoor ();
		}
	}

	/// <summary>
	/// Moves the block offset units outward, shows it, and slides it back over delay seconds. It
	/// stays Untagged while sliding, so touching it then doesn't kill; afterwards it becomes a
	/// deadly Border. For example, a block at x -3 starts at -5.
	/// </summary>
	IEnumerator SideBlockAnimation (GameObject col, float offset, float delay) {
		Vector3 temp = col.transform.localPosition;
		temp.x -= offset;
		col.transform.localPosition = temp;
		temp.x += offset;
		col.GetComponent<SpriteRenderer> ().enabled = true;
		col.tag = "Untagged";
		yield return StartCoroutine (Action.MoveTo (col.gameObject, temp, delay));
		col.tag = "Border";
	}

	void OnTriggerExit2D (Collider2D col) {
		if (col.CompareTag ("Exit")) {
			collideWithTeleporter = false;
		}

		if (col.CompareTag ("DoNotCollide")) {
			// The first DoNotCollide exit only enables tapping and animates nothing.
			if (!firstContact) {
				firstContact = true;
				return;	
			}
			if (col.transform.localPosition.x < 0) {
				StartCoroutine (SideBlockAnimation (col.gameObject, 2, 0.2F));
			} else {
				StartCoroutine (SideBlockAnimation (col.gameObject, -2, 0.2F));
			}
		}
	}
}
