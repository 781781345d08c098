/*
 * Controls one level block built from the child objects "Platform", "SideBlocks" and an optional
 * "Box". Each frame it can move the platform's two jaws (platform.left and platform.right) toward
 * and away from each other when the player is within 6 units vertically. It can also slide the
 * whole platform back and forth along x, pausing at each end. Gap state goes through IsClosed,
 * ToggleGap and ToggleQuickGap, which pass either 2 or 1.97 times the fist close distance to the
 * platform. Start finds platform and sideBlocks, so it must run before the properties are used.
 */
using UnityEngine;
using UnityEngine.UI;

public class SingleBlock : MonoBehaviour 
{
    public bool isFist = false;
    public bool isDoor = false;
    public MoveDirection moveDir;

    [SerializeField]
    public Platform platform;
    public SideBlocks sideBlocks;
    [SerializeField]
    bool canWrap = false;
    public bool isClosed = false;
    [SerializeField]
    public Vector3 initPlatformPos;
	public bool moveStart = false;
	/// <summary>
	/// Signed slide speed: its sign is the current direction and flips at each end of the range.
	/// </summary>
	float speed = 0.6f;
    
    Vector3 platformInitPos;

    /// <summary>
    /// Inspector tunables: the move values drive the slide and the fist values drive the jaws.
    /// Update counts the two InitDelay fields down in place, so they only delay the first cycle.
    /// </summary>
    [SerializeField]
    [Range(0f, 6f)]
    public float moveSpeed = 0.8f;
    [Range(0.4f, 3f)]
    [SerializeField]
    public float moveOffset = 0.9f;
    [Range(0f, 3f)]
    [SerializeField]
    public float moveDelay = 0.9f;
    [Range(0f, 6f)]
    [SerializeField]
    public float fistSpeed = 0.8f;
    [Range(0.4f, 3f)]
    [SerializeField]
    public float fistOffset = 0.9f;
    [Range(0f, 3f)]
    [SerializeField]
    public float fistDelay = 0.9f;
    [Range(0f, 3f)]
    [SerializeField]
    public float moveInitDelay = 0f;
    [SerializeField]
    [Range(0f, 3f)]
    public float fistInitDelay = 0f;

    Vector3 initPos;


    bool initClose = false;
    float delay;
    float fDelay;
    /// <summary>
    /// Jaw direction multipliers: 1 closes inward at fistSpeed and -2 opens outward at twice
    /// fistSpeed.
    /// </summary>
    int fistDirectionLeft = 1;
    int fistDirectionRight = 1;
    [SerializeField]
    Transform sideBox;

    void Start()
    {
        platform = transform.Find("Platform").GetComponent<Platform>();
        platform.ColorIt(isDoor, LevelBlock.DoorColor);
        sideBlocks = transform.Find("SideBlocks").GetComponent<SideBlocks>();
        sideBlocks.CanWrap(canWrap);
        initPos = platform.transform.localPosition;
		// Overwritten on the first sliding frame, so the slide range starts from where the
		// platform is once the delays end.
		initPlatformPos = initPos;
		speed = moveSpeed;
        delay = moveDelay;

        sideBox = transform.Find("Box");

        if (sideBox)
        {
            // Pins Box's first child to the left screen edge and its second child to the right
            // edge at mid-screen height, keeping each child's own y.
            Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height * 0.5f, 0));
            pos.y = sideBox.GetChild(0).position.y;
            sideBox.GetChild(0).position = pos;

            Vector3 pos1 = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height * 0.5f, 0));
            pos1.y = sideBox.GetChild(1).position.y;
            sideBox.GetChild(1).position = pos1;
        }
    }

    public bool CanWrap
    {
        get
        {
            return canWrap;
        }
        set
        {
            canWrap = value;
            sideBlocks.CanWrap(value);
        }
    }

    public bool IsClosed
    {
        get
        {
            return isClosed;
        }
        set
        {
            isClosed = value;

            if (isClosed)
            {
                if (!isDoor)
                {
                    platform.CloseGap(0);
                }
                else
                {
                    // A closed door opens a gap of 1.97 times the fist close distance instead of
                    // calling CloseGap.
                    platform.MakeQuickGap(platform.GetFistCloseDistance() * 1.97f);
                }
            }
            else
            {
                platform.CloseGap(2);
            }
        }
    }

    float IronFistMinDistance()
    {
        return 0.45f;
    }


    void Update()
    {
        // Both timers drop every frame, even when the block is not a fist or the player is far
        // away.
        fDelay -= Time.deltaTime;
        fistInitDelay -= Time.deltaTime;

        if (Mathf.Abs(PlayerController.Instance.gameObject.transform.position.y - transform.position.y) < 6 && isFist && fistInitDelay <= 0 && fDelay <= 0)
        {
            // The left jaw stays between x = -fistOffset and x = -0.45. At the outer limit it
            // turns inward and waits fistDelay; at the inner limit it turns outward at double
            // speed. With fistSpeed 0.8 and fistOffset 0.9, the 0.45-unit close takes about 0.56 s
            // and the reopening about 0.28 s.
            if (platform.left.localPosition.x < -fistOffset)
            {
                platform.left.localPosition = new Vector3(-fistOffset, platform.left.localPosition.y, 0);
                fistDirectionLeft = 1;
                fDelay = fistDelay;
            }

            if (platform.left.localPosition.x > -IronFistMinDistance())
            {
                platform.left.localPosition = new Vector3(-IronFistMinDistance(), platform.left.localPosition.y, 0);
                fistDirectionLeft = -2;
            }

            // The right jaw mirrors the left between 0.45 and fistOffset; it shares the pause that
            // fDelay gets from the left jaw.
            if (platform.right.localPosition.x > fistOffset)
            {
                platform.right.localPosition = new Vector3(fistOffset, platform.left.localPosition.y, 0);
                fistDirectionRight = 1;
            }

            if (platform.right.localPosition.x < IronFistMinDistance())
            {
                platform.right.localPosition = new Vector3(IronFistMinDistance(), platform.left.localPosition.y, 0);
                fistDirectionRight = -2;
            }

            platform.left.localPosition += Vector3.right * fistSpeed * Time.deltaTime * fistDirectionLeft;
            // Vector3.left flips the sign, so direction 1 also moves the right jaw inward.
            platform.right.localPosition += Vector3.left * fistSpeed * Time.deltaTime * fistDirectionRight;
        }

        // The slide waits while delay is positive; this early return does not affect the jaws
        // above.
        delay -= Time.deltaTime;
        if (delay > 0) return;

        // moveInitDelay only starts counting once delay has run out.
        moveInitDelay -= Time.deltaTime;
        if (moveInitDelay > 0) return;

        if (moveDir == MoveDirection.Right)
        {
            if (!moveStart)
            {
                moveStart	=	true;
				initPlatformPos	=	platform.transform.localPosition;
            }

			Vector3 targetPosition = platform.transform.localPosition;

			// A right-moving block swings between its start x and start + moveOffset. Crossing
			// either bound clamps it, reverses speed and pauses for moveDelay. With moveSpeed 0.8
			// and moveOffset 0.9, each leg takes about 1.125 s, plus 0.9 s at each end.
			if (platform.transform.localPosition.x < initPlatformPos.x) 
			{
				targetPosition.x = initPlatformPos.x;
				speed = moveSpeed;
				delay = moveDelay;
			}

			if(platform.transform.localPosition.x > initPlatformPos.x + moveOffset)
			{
				targetPosition.x = initPlatformPos.x + moveOffset;
				speed = -moveSpeed;
				delay = moveDelay;
			}
			targetPosition.x += speed * Time.deltaTime;

			platform.transform.localPosition = targetPosition;
        }

        if (moveDir == MoveDirection.Left)
        {
            if (!moveStart)
            {
                moveStart = true;
                initPlatformPos = platform.transform.localPosition;
            }

			Vector3	targetPosition	=	platform.transform.localPosition;
			
			// A left-moving block uses start - moveOffset and start. Speed begins positive, so the
			// first frame steps right; the next frame clamps back to the start and pauses before
			// heading left. Other moveDir values leave the platform in place.
			if(platform.transform.localPosition.x < initPlatformPos.x - moveOffset)
			{
				targetPosition.x= initPlatformPos.x - moveOffset;
				speed = moveSpeed;
				delay = moveDelay;
			}
			
			if(platform.transform.localPosition.x > initPlatformPos.x)
			{
				targetPosition.x =	initPlatformPos.x;
				speed = -moveSpeed;
				delay = moveDelay;
			}
			targetPosition.x +=	speed * Time.deltaTime;
			platform.transform.localPosition = targetPosition;
        }
    }

    /// <summary>
    /// Ignored on an inactive object. Unlike the IsClosed setter, opening calls MakeGap(2) rather
    /// than CloseGap(2), and doors and non-doors are treated the same.
    /// </summary>
    public void ToggleGap()
    {
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
        if (isClosed)
        {
            isClosed = false;
            platform.MakeGap(2);
        }
        else
        {
            isClosed = true;
            platform.MakeGap(platform.GetFistCloseDistance() * 1.97f);
        }
    }

    /// <summary>
    /// Same flip as ToggleGap, done through MakeQuickGap.
    /// </summary>
    public void ToggleQuickGap()
    {
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
        if (isClosed)
        {
            isClosed = false;
            platform.MakeQuickGap(2);
        }
        else
        {
            isClosed = true;
            platform.MakeQuickGap(platform.GetFistCloseDistance() * 1.97f);
        }
    }

    public void ActivateSideBox(bool enable)
    {
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
        if (sideBox)
        {
            sideBox.gameObject.SetActive(enable);
    }
    }
    /// <summary>
    /// Unity calls this in the editor when inspector values change. It relies on platform and
    /// sideBlocks already being assigned, which Start does only at runtime.
    /// </summary>
    void OnValidate()
    {
        sideBlocks.CanWrap(canWrap);
        platform.EnableFist(isFist);
        ActivateSideBox(isFist || isDoor);
        if (isClosed)
        {
            if (!isDoor)
            {
                platform.CloseGap(0);
            }
            else
            {
                platform.MakeQuickGap(platform.GetFistCloseDistance() * 1.97f);
            }
        }
        else
        {
            platform.CloseGap(2);
        }
    }
}
