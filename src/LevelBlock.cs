/*
 * Represents one level screen made of a stack of single blocks, plus a cherry, a door and three
 * teleporter entries, which InfinteLevelManagerV2 fills and repositions. Start spaces the single
 * blocks 2 units apart and records the door block and the starting transform that Reset restores.
 * While enabled, it reacts to the player's door-collision event. The serializable classes below
 * describe a layout in the shape JsonUtility reads.
 */
using UnityEngine;

public class LevelBlock : MonoBehaviour
{


    [SerializeField]
    public SingleBlock[] singleBlocks;
    [SerializeField]
    public Transform cherry;
    [SerializeField]
    public Transform door;
    [SerializeField]
    public Transform entry1, entry2, entry3;
    [SerializeField]
    public Color doorColor;
    /// <summary>
    /// Copied from the instance field in Start, so the last LevelBlock to start sets it.
    /// </summary>
    public static Color DoorColor;
    private Vector3 initPos;
    private Vector3 initScale;
    public SingleBlock doorBlock;
    public ParticleSystem smashParticle;
    private int levelIndex;

    public int LevelIndex
    {
        get
        {
            return levelIndex;
        }
        set
        {
            levelIndex = value;
        }
    }
    /// <summary>
    /// Single block i sits at y = bottomPos + gap * i. For example, i = 3 gives -3.85 + 6 = 2.15.
    /// </summary>
    float bottomPos = -3.85f,topPos = 4.05f, gap = 2f;
    // Use this for initialization
    void Start()
    {
        DoorColor = doorColor;
        int doorCount = 0;
        for(int i=0;i<singleBlocks.Length;i++)
        {
            singleBlocks[i].transform.localPosition = new Vector3(0, bottomPos + (gap * i), 0);
            if (singleBlocks[i].isDoor)
            {
                // If several blocks are doors, the last one found is kept.
                doorBlock = singleBlocks[i];
                doorCount++;
            }
                
        }
        initPos = transform.localPosition;
        initScale = transform.localScale;
    }

    private void OnEnable()
    {
        // Subscribing in OnEnable and unsubscribing in OnDisable means only active blocks respond
        // to the event.
        PlayerController.collideWithDoor += CollideWithDoor;
    }
    private void OnDisable()
    {
        PlayerController.collideWithDoor -= CollideWithDoor;
    }
    void CollideWithDoor()
    {
        // The gap toggles only when a door exists and is currently hidden.
        if(door && !door.gameObject.activeSelf)
        {
            doorBlock.ToggleGap();
        }
    }

    /// <summary>
    /// Restores only the position recorded in Start. The manager sets scale separately.
    /// </summary>
    public void Reset()
    {
        transform.localPosition = initPos;
        cherry.gameObject.SetActive(true);
        door.gameObject.SetActive(true);
    }

    public void SetRandomDoor()
    {
        
        // Random.Range(1, 5) yields 1..4, and the door's y is -3.05 + 2 * random. For example, 2
        // gives 0.95. That single block's platform is shifted to the door's x.
        int random = Random.Range(1, 5);
        door.localPosition = new Vector3(Random.Range(0.7f, 2.4f),-3.05f+(random*gap), 0);
        singleBlocks[random].platform.transform.localPosition = new Vector3(door.transform.localPosition.x,singleBlocks[random].platform.transform.localPosition.y, 0);
        
    }
}

[System.Serializable]
public class SpriteData
{
    public Vector3 leftPos, rightPos, sprite1Pos, sprite1Scale, sprite2Pos, sprite2Scale;
}
[System.Serializable]
public class BlockData
{
    public Vector3 position;
    public SpriteData left, right;
    public bool canWrap, isClosed, isDoor;
    public float moveSpeed, moveOffset, moveDelay, moveInitDelay;
    public bool isFist;
    public float fistSpeed, fistOffset, fistDelay, fistInitDelay;
    public MoveDirection moveDir;
    /// <summary>
    /// Creates left and right so GetNewData can write their fields directly.
    /// </summary>
    public BlockData()
    {
        left = new SpriteData();
        right = new SpriteData();
    }
}
[System.Serializable]
public class LevelBlockData
{
    public BlockData[] blocksData;
    public Vector3 cherryPos, doorPos, entry1, entry2, entry3, exit1, exit2, exit3;
}
[System.Serializable]
public class LevelBLocksDataList
{
    /// <summary>
    /// Root object of the JSON layout data, one entry per level layout.
    /// </summary>
    public System.Collections.Generic.List<LevelBlockData> levelBlocksData;
}
