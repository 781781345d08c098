/*
 * Builds and reshuffles a vertical stack of platform rows between two side borders, then places
 * the door, cherry and player for each round. Start lays the rows out evenly once. SpawnAgain
 * later hides the door and cherry and runs SpawnFromLeft or SpawnFromRight. These pick a start row
 * and a door row from levelArray, scatter the platforms, and open or close border segments by
 * swapping tags and renderers. Delayed coroutines (SpawnLeft, SpawnRight, CreateWrap and SpawnNow)
 * finish the setup and read currentPos after their waits, so that field is state shared across
 * those delays.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Serialization;

public class LevelManager : MonoBehaviour {

    /// <summary>
    /// Set only by the first instance that wakes; later instances leave it pointing at the first.
    /// </summary>
    public static LevelManager Instance;
    [SerializeField]
    int levelBlocksNum = 5;

    public GameObject player;

    public Transform leftBorder;
    public Transform rightBorder;
    public Transform[] positions; // transform in positions

    /// <summary>
    /// Row index into positions where the player currently stands; the layout loops start at index
    /// 1, so index 0 is never laid out as a row.
    /// </summary>
    public int currentPos = 1;
    private int nextPos = 1;

    [FormerlySerializedAs("levelBlocks")]
    public Transform[] levelBlocks1;
    public Transform[] levelBlocks2;

    public Transform[] levelBlocks;

    public Transform levelBlocksRoot1;
    public Transform levelBlocksRoot2;

    public Transform door;
    public GameObject ghostDoor;

    public GameObject cherry;

    /// <summary>
    /// Each pair is {start row, door row}; a spawn picks one pair, so the player begins on row 1
    /// and the door lands on row 2, 3, 4 or 5.
    /// </summary>
    int[,] levelArray = {{1, 2}, {1, 3}, {1, 4}, {1, 5}};

    bool firstPlay = true;

    void Awake()
    {
       if (Instance == null)
          { Instance = this; }
    }

    /// <summary>
    /// Puts the player 1.5 units left of the left border at the height of its current row; the
    /// two-argument Vector3 sets z to 0.
    /// </summary>
    void SetPlayerInitPosition()
    {
        player.transform.localPosition = new Vector3(leftBorder.localPosition.x-1.5f, positions[currentPos].localPosition.y);

    }

    // Use this for initialization
    void Start () {

        currentPos = 1;
        nextPos = currentPos + 1;

        // levelBlocks1 becomes the working set; all later code indexes levelBlocks, not the two
        // source arrays.
        levelBlocks = levelBlocks1;

        // Opens both border segments on the start row, so the player placed outside the left
        // border can walk in.
        ToggleLeftRightCollision(currentPos, "DoNotCollide");

        levelBlocksNum = 7;
        // Must run before the door and cherry are placed, since it rewrites the positions heights
        // they read.
        PositionLevelBlocks();

        // The door starts on the right at x 2.5, one row above the player.
        if (door) { door.transform.localPosition = new Vector3(2.5f, positions[nextPos].localPosition.y, 0f); }

        if (cherry) { cherry.transform.localPosition = new Vector3( (door.transform.localPosition.x - 1 ), positions[nextPos].localPosition.y, 0f); }

        SetPlayerInitPosition();
    }

    void PositionLevelBlocks()
    {
        // Example: with levelBlocksNum 7, block 1 at y -3 and block 6 at y 4, step is 1, so blocks
        // 1 to 7 land at y -3 to 3 and their positions sit half a step above, at -2.5 to 3.5. The
        // span is read before block 6 moves. levelBlocks and positions need at least
        // levelBlocksNum + 1 entries.
        float step = (levelBlocks[6].localPosition.y - levelBlocks[1].localPosition.y)/levelBlocksNum;
        // as we have a empty gameobject or layer

        for (int i = 1; i < levelBlocks.Length; i++)
        {
            levelBlocks[i].gameObject.SetActive(false);
        }

        for (int i = 1; i < levelBlocksNum +1; i++)
        {
            levelBlocks[i].gameObject.SetActive(true);
            // Block 1 keeps its height because its offset is zero, so later reads of
            // levelBlocks[1] within this loop stay stable.
            levelBlocks[i].localPosition = new Vector3(levelBlocks[i].localPosition.x, levelBlocks[1].localPosition.y + (i - 1) * step, 0f);
            positions[i].localPosition = new Vector3(positions[i].localPosition.x, levelBlocks[1].localPosition.y + (i - 1) * step + step*0.5f, 0f);

        }

        for (int i = 1 ; i < leftBorder.childCount ; i++)
        {
            leftBorder.GetChild(i).gameObject.SetActive(false);
            rightBorder.GetChild(i).gameObject.SetActive(false);
        }

        // Only border segments 1 to levelBlocksNum - 1 are shown, one fewer than the rows; each is
        // stretched to 4.5 steps tall and centred on its row.
        for (int i = 1; i < levelBlocksNum; i++)
        {
            leftBorder.GetChild(i).gameObject.SetActive(true);
            rightBorder.GetChild(i).gameObject.SetActive(true);

            leftBorder.GetChild(i).localScale = new Vector3(leftBorder.GetChild(i).localScale.x, step* 4.5f, 1f);
            rightBorder.GetChild(i).localScale = new Vector3(rightBorder.GetChild(i).localScale.x, step* 4.5f, 1f);

            leftBorder.GetChild(i).localPosition = new Vector3(leftBorder.GetChild(i).localPosition.x, positions[i].localPosition.y, 0f);
            rightBorder.GetChild(i).localPosition = new Vector3(rightBorder.GetChild(i).localPosition.x, positions[i].localPosition.y, 0f);

        }
    }

    /// <summary>
    /// Returns a world-space position, unlike the local heights used for layout.
    /// </summary>
    public Vector3 GetNextPostion()
    {
        return positions[nextPos].position;
    }

    public Vector3 GetCurrentPostion()
    {
        return positions[currentPos].position;
    }

    /// <summary>
    /// Advances one row; the modulo wraps past the last entry to 0, e.g. with 8 positions, nextPos
    /// 7 becomes 8 and then 0.
    /// </summary>
    public void MovePlayerToUpperLayer()
    {
        currentPos = nextPos;
        nextPos++;
        nextPos = nextPos % positions.Length;
    }

    /// <summary>
    /// The door and cherry stay hidden until SpawnNow shows them again after its delays. A rand of
    /// 0 spawns from the left; any other value spawns from the right.
    /// </summary>
    public void SpawnAgain(int rand = 0)
    {
        if (door) { door.gameObject.SetActive(false); }

        if(cherry) { cherry.gameObject.SetActive(false); }

        StartCoroutine(Spawning(rand));
        
    }

    IEnumerator Spawning(int rand=0)
    {
        // Re-shows every sprite under both block roots, undoing renderers hidden when borders were
        // opened earlier.
        SpriteRenderer[] renderers = levelBlocksRoot1.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer r in renderers) { r.enabled = true; }

        SpriteRenderer[] renderers2 = levelBlocksRoot2.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer r in renderers2) { r.enabled = true; }

        firstPlay = !firstPlay;

        // Animates platforms from row levelBlocksNum - 2 down to row 2; higher rows get a longer
        // delay (i * 0.03 s) and a smaller second argument (0.2 / i).
        for (int i = levelBlocksNum - 2; i > 1; i--)
        {
            StartCoroutine(levelBlocks[i].GetComponent<Platform>().MoveMoutAnim(i * 0.03f,0.2f/i));
        }

        if (rand == 0)
        {
            SpawnFromLeft();
        }
        else
        {
            SpawnFromRight();
        }

        // The coroutine ends after this wait; the spawn work itself was started above.
        yield return new WaitForSeconds(2.1f);

    }


    /// <summary>
    /// Uses go only for its child count: for each index from 1 to count - 1, it resets the segment
    /// at that index on both borders to the Border tag with its renderer shown.
    /// </summary>
    void SetActiveAllChild(Transform go,bool active = true)
    {
        for(int i = 1; i < go.childCount ; i++)
        {
            ToggleLeftRightCollision(i, "Border", true);
        }
    }

    /// <summary>
    /// Gives the segment at index on both borders the same tag and renderer state; the defaults
    /// hide it and tag it DoNotCollide, which opens that row on both sides. Both tags must exist in
    /// the project's tag list, since Unity rejects unknown tags.
    /// </summary>
    void ToggleLeftRightCollision(int index,string tag = "DoNotCollide",bool active = false)
       
    {
        GameObject go = leftBorder.transform.GetChild(index).gameObject;
        go.tag = tag;
        go.GetComponent<SpriteRenderer>().enabled = active;

        GameObject go2 = rightBorder.transform.GetChild(index).gameObject;
        go2.tag = tag;
        go2.GetComponent<SpriteRenderer>().enabled = active;

    }

    void ToggleObjectCollision(GameObject go, string tag = "DoNotCollide", bool active = false)
    {
        go.tag = tag;
        go.GetComponent<SpriteRenderer>().enabled = active;

    }

    /// <summary>
    /// After the delay, closes the left segment and opens the right one on currentPos as read at
    /// that moment, so a player entering from the right border can pass through it.
    /// </summary>
    IEnumerator SpawnRight(float duration = 1.9f)
    {
        yield return new WaitForSeconds(duration);
        ToggleObjectCollision(leftBorder.transform.GetChild(currentPos).gameObject, "Border",true);
        ToggleObjectCollision(rightBorder.transform.GetChild(currentPos).gameObject, "DoNotCollide", false);

    }

    IEnumerator SpawnLeft(float duration = 1.9f)
    {
        yield return new WaitForSeconds(duration);
        ToggleObjectCollision(leftBorder.transform.GetChild(currentPos).gameObject, "DoNotCollide", false);
        ToggleObjectCollision(rightBorder.transform.GetChild(currentPos).gameObject,"Border", true);

    }

    public void SpawnPlayer()
    {

    }

    public void SpawnFromRight()
    {
        currentPos = Random.Range(1, levelBlocksNum - 2);

        // choose from levelArray
        int tempRand = Random.Range(0,levelArray.GetLength(0));
        // The start row comes from the chosen pair; nextPos is the row above, wrapped by the
        // positions count.
        currentPos = levelArray[tempRand,0];
        nextPos = (currentPos + 1) % positions.Length ;

        // Resets every border segment to a closed, visible Border before this round opens some of
        // them.
        SetActiveAllChild(leftBorder);
        SetActiveAllChild(rightBorder);

        int doorRand = Random.Range(currentPos, levelBlocksNum- currentPos + 1);
        doorRand = levelArray[tempRand, 1];
        // The door goes on the left at x -2.5 on the door row.
        door.transform.localPosition = new Vector3(-2.5f, positions[doorRand].localPosition.y, 0f);

        // Integer Random.Range excludes its upper bound, so the offset is 3 to 8 times 0.3,
        // placing the cherry 0.9 to 2.4 units right of the door.
        cherry.transform.localPosition = new Vector3(door.transform.localPosition.x + (UnityEngine.Random.Range(3, 9) * .3f), positions[doorRand].localPosition.y, 0f);

        // The door-row platform's x is drawn between -0.9 (door x plus 1.6) and 1.4.
        levelBlocks[doorRand].localPosition = new Vector3(Random.Range(door.transform.localPosition.x + 1.6f, 1.4f), levelBlocks[doorRand].localPosition.y, 0f);

        // Row 1 never gets the zero-gap call.
        if (doorRand != 1) { levelBlocks[doorRand].GetComponent<Platform>().MakeGap(0f); }

        StartCoroutine(SpawnRight(1.9f));

        bool wrapSpawned = false;
        bool cherrySpawned = false;
        // Rows are set from the top down, so each row's x range starts at the already placed row
        // above it; for the top row (row 5 with levelBlocksNum 7), that is block 6 from the
        // layout.
        for (int i = levelBlocksNum - 2; i > 1; i--)
        {
            // The door row keeps the place and zero gap set above.
            if (i == doorRand) { continue; }
            levelBlocks[i].localPosition = new Vector3(Random.Range(levelBlocks[i + 1].localPosition.x, 0.5f), levelBlocks[i].localPosition.y, 0f);
            // The gap shrinks with height: row 2 gets 0.1 and row 5 gets 0.04.
            levelBlocks[i].GetComponent<Platform>().MakeGap(0.2f/i);

            // The integer range is 1 to 19, so 9 of 19 draws place the cherry on this row.
            if (!cherrySpawned && Random.Range(1, 20) < 10 && i < levelBlocksNum - 1)
            {
                cherrySpawned = true;
                cherry.transform.localPosition = new Vector3(levelBlocks[i].localPosition.x + UnityEngine.Random.Range(3, 9) * .1f, positions[i].localPosition.y, 0f);
            }

            // A wrap is tried only when the door is at least two rows above the start (e.g. start
            // 1 with door 3, 4 or 5), and at most once per spawn.
            if (doorRand - currentPos > 1 && !wrapSpawned)
            {
                int rand = Random.Range(1, 20);
                // Draws of 16 to 19 (4 of 19) count as the wrap without moving anything. Draws of
                // 11 to 15 (5 of 19) mirror the platform to the other side and open both border
                // segments on that row. Draws of 1 to 10 retry on the next row down.
                if (rand > 15)
                {
                    wrapSpawned = true;
                    // A draw from 1 to 29 below 25 succeeds 24 times in 29.
                    if (!cherrySpawned && UnityEngine.Random.Range(1, 30) < 25)
                    {
                        cherrySpawned = true;
                        cherry.transform.localPosition = new Vector3(levelBlocks[i].localPosition.x + UnityEngine.Random.Range(3, 9) * .1f, positions[i].localPosition.y, 0f);
                    }
                }
                else if (rand > 10)
                {
                    wrapSpawned = true;
                    levelBlocks[i].localPosition = new Vector3(-levelBlocks[i].localPosition.x, levelBlocks[i].localPosition.y, levelBlocks[i].localPosition.z);

                    ToggleLeftRightCollision(i);
                    if (!cherrySpawned && Random.Range(1, 30) < 25)
                    {
                        cherrySpawned = true;
                        cherry.transform.localPosition = new Vector3(levelBlocks[i].localPosition.x + UnityEngine.Random.Range(3, 9) * .1f, positions[i].localPosition.y, 0f);
                    }
                }
            }

        }

        // In 5 of 19 draws the door row is opened later; an even draw from 1 to 9 (4 of 9) keeps
        // the door where it is.
        if (Random.Range(1, 20) < 6 && doorRand != currentPos)
        {
            bool keepDoor = false;
            if (Random.Range(1, 10) % 2==0)
            {
                keepDoor = true;
            }

            StartCoroutine(CreateWrap(doorRand, keepDoor));
        }

        // The player appears 0.5 units right of the right border on the start row after SpawnNow's
        // delay.
        StartCoroutine(SpawnNow(new Vector3(rightBorder.position.x + 0.5f, positions[currentPos].position.y, 0f)));
    }
	
	/// <summary>
	/// Mirror of SpawnFromRight: the door goes on the right at x 2.5, platforms range from -0.5 to
	/// the block above, cherry offsets are subtracted, and the player spawns left of the left
	/// border. The cherry chance per row is 6 of 19 here rather than 9 of 19.
	/// </summary>
	public void SpawnFromLeft()
    {
        currentPos = Random.Range(1, levelBlocksNum - 2);

        // choose from levelArray
        int tempRand = Random.Range(0, levelArray.GetLength(0));
        currentPos = levelArray[tempRand, 0];
        nextPos = (currentPos + 1) % positions.Length;

        SetActiveAllChild(leftBorder);
        SetActiveAllChild(rightBorder);


        // Started before the door is placed; its delay means it still acts after this method
        // returns.
        StartCoroutine(SpawnLeft(1.9f));

        int doorRand = Random.Range(currentPos, levelBlocksNum - currentPos + 1);
        doorRand = levelArray[tempRand, 1];
        door.transform.localPosition = new Vector3(2.5f, positions[doorRand].localPosition.y, 0f);



        // The door-row platform's x is drawn between -1.4 and 0.9 (door x minus 1.6).
        levelBlocks[doorRand].localPosition = new Vector3(Random.Range(-1.4f, door.transform.localPosition.x - 1.6f), levelBlocks[doorRand].localPosition.y, 0f);
        if (doorRand != 1) { levelBlocks[doorRand].GetComponent<Platform>().MakeGap(0f); }

        cherry.transform.localPosition = new Vector3(door.transform.localPosition.x - (UnityEngine.Random.Range(3, 9) * .3f), positions[doorRand].localPosition.y, 0f);


        bool wrapSpawned = false;
        bool cherrySpawned = false;
        for (int i = levelBlocksNum-2; i > 1; i--)
        {
            if (i == doorRand) { continue; }
            levelBlocks[i].localPosition = new Vector3(Random.Range(-0.5f, levelBlocks[i + 1].localPosition.x), levelBlocks[i].localPosition.y, 0f);
            levelBlocks[i].GetComponent<Platform>().MakeGap(0.2f/i);

            if (!cherrySpawned && Random.Range(1, 20) < 7 && i < levelBlocksNum - 1)
            {
                cherrySpawned = true;
                cherry.transform.localPosition = new Vector3(levelBlocks[i].localPosition.x - UnityEngine.Random.Range(3, 9) * .1f, positions[i].localPosition.y, 0f);
            }

            if (doorRand - currentPos > 1 && !wrapSpawned)
            {
                int rand = Random.Range(1, 20);
                if (rand > 15)
                {
                    wrapSpawned = true;
                    if (!cherrySpawned && UnityEngine.Random.Range(1, 30) < 25)
                    {
                        cherrySpawned = true;
                        cherry.transform.localPosition = new Vector3(levelBlocks[i].localPosition.x - UnityEngine.Random.Range(3, 9) * .1f, positions[i].localPosition.y, 0f);
                    }

                }
                else if (rand > 10)
                {
                    wrapSpawned = true;
                    levelBlocks[i].localPosition = new Vector3(-levelBlocks[i].localPosition.x, levelBlocks[i].localPosition.y,levelBlocks[i].localPosition.z);

                    ToggleLeftRightCollision(i);

                    if (!cherrySpawned && Random.Range(1, 30) < 25)
                    {
                        cherrySpawned = true;
                        cherry.transform.localPosition = new Vector3(levelBlocks[i].localPosition.x - UnityEngine.Random.Range(3, 9) * .1f, positions[i].localPosition.y, 0f);
                    }
                }
            }
        }

        if (Random.Range(1, 20) < 6 && doorRand != currentPos)
        {
            bool keepDoor = false;
            if (Random.Range(1, 10) % 2 == 0)
            {
                keepDoor = true;
            }

            StartCoroutine(CreateWrap(doorRand, keepDoor));
        }

        StartCoroutine(SpawnNow(new Vector3(leftBorder.position.x-0.5f, positions[currentPos].position.y, 0f)));
    
        
    }

    /// <summary>
    /// After 0.7 s, opens both segments on the door row; unless keepDoor is set, it flips the door
    /// to the opposite side, e.g. from x 2.5 to -2.5.
    /// </summary>
    IEnumerator CreateWrap(int doorRand,bool keepDoor = false)
    {
        yield return new WaitForSeconds(0.7f);

        int direction = -1;

        ToggleLeftRightCollision(doorRand);

        if (!keepDoor) { door.transform.localPosition = new Vector3(door.transform.localPosition.x * direction, positions[doorRand].localPosition.y, 0f); }

        yield return null;
    }

    /// <summary>
    /// Both waits follow Time.timeScale. After 1.9 s the player is moved and shown with its
    /// explosion effect off; 0.25 s later the door and cherry reappear, 2.15 s after the spawn
    /// call.
    /// </summary>
    IEnumerator SpawnNow(Vector3 pos)
    {
        yield return new WaitForSeconds(1.9f);
        player.transform.position = pos;

        player.gameObject.SetActive(true);
        player.GetComponent<PlayerController>().explosionParticle.SetActive(false);

        yield return new WaitForSeconds(0.25f);
        door.gameObject.SetActive(true);
        cherry.gameObject.SetActive(true);

    }


	// Update is called once per frame
	void Update ()
    {

    }
}
