/*
 * Keeps an endless upward run going by recycling two level blocks, or two tutorial blocks on the
 * first launch. Start reads level layouts from a JSON text resource into lBDL, and LevelLoad, one
 * frame later, sets both blocks' mirroring and fills them with layouts. Each frame Update checks
 * the main camera's height against a threshold. Once the camera passes it, Update moves the block
 * due for swapping above the other one, mirrors it and has PickALevel copy a layout into its
 * platforms, cherry, door and teleporters. GetNewData does the reverse, reading a block's scene
 * layout into a LevelBlockData, and that is how the tutorial list tLL gets built.
 */
using System.Collections.Generic;
using UnityEngine;

public class InfinteLevelManagerV2 : MonoBehaviour
{
    /// <summary>
    /// Set in Awake only when empty, so a second manager leaves it pointing at the first one.
    /// </summary>
    public static InfinteLevelManagerV2 Instance;

    /// <summary>
    /// Only the last element is read, into lastLevel in Start.
    /// </summary>
    public Transform[] levelBlocks;
    public GameObject[] levelPrefabs;
    public PlayerController player;
    private Transform lastLevel;
    /// <summary>
    /// levelToSwap is the block that moves up at the next threshold. otherLevel is the block that
    /// was placed highest, and the moved block is positioned relative to its y. The two trade roles
    /// after every swap.
    /// </summary>
    private Transform levelToSwap;
    private Transform otherLevel;

    /// <summary>
    /// Camera-height threshold. Update fires at nextLevelValue + 5 and then advances it by
    /// changeLevelValue, plus 4 when an extra gap is inserted.
    /// </summary>
    private float nextLevelValue;
    [SerializeField]
    private Transform levelBlock1, levelBlock2, tutoBlock1, tutoBlock2;
    [SerializeField]
    private LevelBlock tempBlock;
    private LevelBlock currentBlock;

    /// <summary>
    /// lBDL holds the regular layouts read from JSON. tLL holds the tutorial layouts captured from
    /// the tutorial blocks in LevelLoad.
    /// </summary>
    public LevelBLocksDataList lBDL;
    public LevelBLocksDataList tLL;

    [SerializeField]
    private bool levelTest;
    [SerializeField]
    private Vector3 platformOffset;
    /// <summary>
    /// Index of the next layout PickALevel uses when no random or explicit index applies. It wraps
    /// after each pick.
    /// </summary>
    private int currLevelIndex;
    /// <summary>
    /// blockGap is the vertical distance at which a moved block sits above otherLevel.
    /// changeLevelValue is how far the threshold moves per swap. Both are 16, so the threshold
    /// keeps pace with block placement.
    /// </summary>
    private float blockGap = 16, changeLevelValue = 16;
    [SerializeField]
    private bool enableRandomLevel;
    bool firstLevelPicked;
    /// <summary>
    /// Counts regular swaps. The swap away from levelBlock1 can insert a gap only once this reaches
    /// 2.
    /// </summary>
    private int swapCount;
    private void Awake()
    {
        if(Instance==null)
            Instance = this;
        // The tutorial runs only while the "FirstTutorial" key reads 0, which is also its value
        // when missing. Setting it to 1 means later launches skip the tutorial.
        if(PlayerPrefs.GetInt("FirstTutorial")==0)
        {
            PlayerPrefs.SetInt("FirstTutorial",1);
            GlobalData.isInTutorial = true;
        }
    }

    private void Start()
    {
        // Empty lists are created up front. lBDL is replaced wholesale below if the JSON text is
        // non-empty.
        lBDL = new LevelBLocksDataList();
        lBDL.levelBlocksData = new List<LevelBlockData>(8);

        tLL = new LevelBLocksDataList();
        tLL.levelBlocksData = new List<LevelBlockData>(2);

        lastLevel = levelBlocks[levelBlocks.Length - 1];

        // Exactly one pair is shown. That pair also seeds levelToSwap/otherLevel, so Update starts
        // by moving its first block.
        if(!GlobalData.isInTutorial)
        {
            levelToSwap = levelBlock1;
            otherLevel = levelBlock2;
            levelBlock1.gameObject.SetActive(true);
            levelBlock2.gameObject.SetActive(true);
            tutoBlock1.gameObject.SetActive(false);
            tutoBlock2.gameObject.SetActive(false);
        }
        else
        {
            levelToSwap = tutoBlock1;
            otherLevel = tutoBlock2;
            levelBlock1.gameObject.SetActive(false);
            levelBlock2.gameObject.SetActive(false);
            tutoBlock1.gameObject.SetActive(true);
            tutoBlock2.gameObject.SetActive(true);
        }
        // The threshold starts at 1 + 16 = 17, so the first swap happens when the camera reaches y
        // 22.
        nextLevelValue = 1;
        nextLevelValue += changeLevelValue;

        currLevelIndex = 0;
        TextAsset textAsset = (TextAsset)Resources.Load("NewLevelData");
        string dataJson = textAsset.text;
        // With empty text, lBDL stays an empty list and LevelLoad never starts, so the blocks keep
        // their scene layouts and scales.
        if (dataJson != string.Empty)
        {
            lBDL = JsonUtility.FromJson<LevelBLocksDataList>(dataJson);
            StartCoroutine(LevelLoad(!levelTest));

        }
        
    }

    /// <summary>
    /// Waits for the end of the first frame, by which time the objects' Start methods have run,
    /// including LevelBlock.Start positioning the single blocks.
    /// </summary>
    IEnumerator<WaitForEndOfFrame> LevelLoad(bool isLoad = false)
    {
        yield return new WaitForEndOfFrame();
        // A negative x scale mirrors a block horizontally to match the player's mirror state.
        int flip = player.isMirror ? -1 : 1;
        if(!GlobalData.isInTutorial)
        {
            levelBlock1.transform.localScale = new Vector3(1 * flip, 1, 1);
            levelBlock2.transform.localScale = new Vector3(1 * flip, 1, 1);
        }
        else
        {
            // Tutorial layouts are captured from the tutorial blocks' own scene setup, giving tLL
            // two entries. PickALevel later wraps its index modulo 2 over them.
            tLL.levelBlocksData.Add(GetNewData(tutoBlock1, null, player.isMirror));
            tLL.levelBlocksData.Add(GetNewData(tutoBlock2, null, player.isMirror));

            tutoBlock1.transform.localScale = new Vector3(1 * flip, 1, 1);
            tutoBlock2.transform.localScale = new Vector3(1 * flip, 1, 1);
        }
        
        // Regular blocks are filled from data only when loading. Tutorial blocks keep their scene
        // layout for their first appearance.
        if (isLoad && !GlobalData.isInTutorial)
        {
            // Without random levels these two calls take indices 0 and 1, leaving currLevelIndex
            // at 2 for the first swap.
            PickALevel(levelBlock1.GetComponent<LevelBlock>(), lBDL, player.isMirror);
            PickALevel(levelBlock2.GetComponent<LevelBlock>(), lBDL, player.isMirror);
        }
    }

    /// <summary>
    /// Puts the regular pair back at their start positions with their current layouts. It sets the
    /// threshold to 0 + 16, so the next swap happens at camera y 21, and it always uses the regular
    /// pair.
    /// </summary>
    public void ResetLevels()
    {
        nextLevelValue = 0;
        nextLevelValue += changeLevelValue;
        levelToSwap = levelBlock1;
        otherLevel = levelBlock2;
        Camera.main.transform.position = new Vector3(0, 0, -10);
        levelBlock1.GetComponent<LevelBlock>().Reset();
        levelBlock2.GetComponent<LevelBlock>().Reset();
        tempBlock.Reset();
        int flip = player.isMirror ? -1 : 1;
        levelBlock1.transform.localScale = new Vector3(1 * flip, 1, 1);
        levelBlock2.transform.localScale = new Vector3(1 * flip, 1, 1);
        // Passing each block's stored LevelIndex overrides random selection, so the same two
        // layouts reappear.
        PickALevel(levelBlock1.GetComponent<LevelBlock>(), lBDL, player.isMirror, levelBlock1.GetComponent<LevelBlock>().LevelIndex);
        PickALevel(levelBlock2.GetComponent<LevelBlock>(), lBDL, player.isMirror, levelBlock2.GetComponent<LevelBlock>().LevelIndex);
    }
    /// <summary>
    /// Reads the first eight children of levelBlock, each expected to carry a SingleBlock whose
    /// platform's left and right have two children. It also reads the block's cherry, door and
    /// three Teleporter entries with their exits. It fills lBD, or a new object when null.
    /// </summary>
    LevelBlockData GetNewData(Transform levelBlock,LevelBlockData lBD=null,bool isMirror = false)
    {
        int flip = isMirror ? -1 : 1;
        if (lBD == null)
            lBD = new LevelBlockData();
        flip = 1;
        // A fresh array replaces any blocksData already on a passed-in object.
        lBD.blocksData = new BlockData[8];
        for (int i = 0; i < 8; i++)
        {
            BlockData bD = new BlockData();
            bD.position = Vector3.Scale( levelBlock.GetChild(i).GetComponent<SingleBlock>().platform.transform.localPosition,new Vector3 (flip,1,1));
            bD.isDoor = levelBlock.GetChild(i).GetComponent<SingleBlock>().isDoor;
            bD.isClosed = levelBlock.GetChild(i).GetComponent<SingleBlock>().isClosed;
            bD.left.leftPos = levelBlock.GetChild(i).GetComponent<SingleBlock>().platform.left.localPosition;
            bD.right.rightPos = levelBlock.GetChild(i).GetComponent<SingleBlock>().platform.right.localPosition;
            bD.left.sprite1Pos = levelBlock.GetChild(i).GetComponent<SingleBlock>().platform.left.GetChild(0).transform.localPosition;
            bD.left.sprite1Scale = levelBlock.GetChild(i).GetComponent<SingleBlock>().platform.left.GetChild(0).transform.localScale;
            bD.left.sprite2Pos = levelBlock.GetChild(i).GetComponent<SingleBlock>().platform.left.GetChild(1).transform.localPosition;
            bD.left.sprite2Scale = levelBlock.GetChild(i).GetComponent<SingleBlock>().platform.left.GetChild(1).transform.localScale;
            bD.right.sprite1Pos = levelBlock.GetChild(i).GetComponent<SingleBlock>().platform.right.GetChild(0).transform.localPosition;
            bD.right.sprite1Scale = levelBlock.GetChild(i).GetComponent<SingleBlock>().platform.right.GetChild(0).transform.localScale;
            bD.right.sprite2Pos = levelBlock.GetChild(i).GetComponent<SingleBlock>().platform.right.GetChild(1).transform.localPosition;
            bD.right.sprite2Scale = levelBlock.GetChild(i).GetComponent<SingleBlock>().platform.right.GetChild(1).transform.localScale;
            bD.canWrap = levelBlock.GetChild(i).GetComponent<SingleBlock>().CanWrap;
            bD.moveDir = levelBlock.GetChild(i).GetComponent<SingleBlock>().moveDir;
            // Moving platforms store their initial position rather than wherever they currently
            // are, so the captured layout does not depend on timing.
            if(bD.moveDir!=MoveDirection.None)
            {
                bD.position = levelBlock.GetChild(i).GetComponent<SingleBlock>().initPlatformPos;
            }
            bD.moveOffset = levelBlock.GetChild(i).GetComponent<SingleBlock>().moveOffset;
            bD.moveSpeed = levelBlock.GetChild(i).GetComponent<SingleBlock>().moveSpeed;
            bD.moveDelay = levelBlock.GetChild(i).GetComponent<SingleBlock>().moveDelay;
            bD.moveInitDelay = levelBlock.GetChild(i).GetComponent<SingleBlock>().moveInitDelay;
            bD.isFist = levelBlock.GetChild(i).GetComponent<SingleBlock>().isFist;
            bD.fistOffset = levelBlock.GetChild(i).GetComponent<SingleBlock>().fistOffset;
            bD.fistSpeed = levelBlock.GetChild(i).GetComponent<SingleBlock>().fistSpeed;
            bD.fistDelay = levelBlock.GetChild(i).GetComponent<SingleBlock>().fistDelay;
            bD.fistInitDelay = levelBlock.GetChild(i).GetComponent<SingleBlock>().fistInitDelay;
            lBD.blocksData[i] = bD;
        }

        lBD.cherryPos = levelBlock.GetComponent<LevelBlock>().cherry.localPosition;
        lBD.doorPos = levelBlock.GetComponent<LevelBlock>().door.localPosition;
        lBD.entry1= levelBlock.GetComponent<LevelBlock>().entry1.transform.localPosition;
        lBD.entry2 = levelBlock.GetComponent<LevelBlock>().entry2.transform.localPosition;
        lBD.entry3 = levelBlock.GetComponent<LevelBlock>().entry3.transform.localPosition;
        lBD.exit1 = levelBlock.GetComponent<LevelBlock>().entry1.GetComponent<Teleporter>().exit.transform.localPosition;
        lBD.exit2 = levelBlock.GetComponent<LevelBlock>().entry2.GetComponent<Teleporter>().exit.transform.localPosition;
        lBD.exit3 = levelBlock.GetComponent<LevelBlock>().entry3.GetComponent<Teleporter>().exit.transform.localPosition;
        return lBD;
    }
    /// <summary>
    /// Chooses a layout index and writes that layout into lb's single blocks, cherry, door and
    /// teleporters. An explicit levelNum of 0 or more overrides both random and sequential choice.
    /// </summary>
    void PickALevel(LevelBlock lb,LevelBLocksDataList lBlockData,bool isMirror=false,int levelNum=-1 )
    {


        if (enableRandomLevel && !GlobalData.isInTutorial)
        {
            // Worked example with score 7: max = 5 + 3 = 8, capped at the list size, and min = 1.
            // Random.Range on ints excludes max, so indices 1..7 are possible. From score 15
            // upward min is capped at 3.
            int max = 5;
            max += (int)(ScoreManager.score * 0.5f);
            
            if (max > lBDL.levelBlocksData.Count)
                max = lBDL.levelBlocksData.Count;
            int min = (int)(ScoreManager.score * 0.2f);
            if (min > 3)
                min = 3;
            currLevelIndex = Random.Range(min,max);
        }
        if (levelNum >= 0)
            currLevelIndex = levelNum;
        // Stored on the block so ResetLevels can reapply the same layout.
        lb.LevelIndex = currLevelIndex;
        firstLevelPicked = true;
        // The index must lie within lBlockData. The sequential path keeps it there by wrapping at
        // the end of this method.
        LevelBlockData levelData = lBlockData.levelBlocksData[currLevelIndex];
        for (int i = 0; i < 8; i++)
        {
            lb.singleBlocks[i].CanWrap = true;
            lb.singleBlocks[i].isDoor = levelData.blocksData[i].isDoor;
            lb.singleBlocks[i].platform.transform.localPosition = new Vector3(levelData.blocksData[i].position.x, levelData.blocksData[i].position.y, levelData.blocksData[i].position.z);
            // Colouring reads isDoor, so isDoor has to be assigned first.
            lb.singleBlocks[i].platform.ColorIt(lb.singleBlocks[i].isDoor, lb.doorColor);
            lb.singleBlocks[i].moveStart = false;
            lb.singleBlocks[i].sideBlocks.ColorIt();
            lb.singleBlocks[i].platform.left.localPosition = levelData.blocksData[i].left.leftPos;
            lb.singleBlocks[i].platform.right.localPosition = levelData.blocksData[i].right.rightPos;
            lb.singleBlocks[i].platform.left.GetChild(0).localPosition = levelData.blocksData[i].left.sprite1Pos;
            lb.singleBlocks[i].platform.left.GetChild(0).localScale = levelData.blocksData[i].left.sprite1Scale;
            lb.singleBlocks[i].platform.left.GetChild(1).localPosition = levelData.blocksData[i].left.sprite2Pos;
            lb.singleBlocks[i].platform.left.GetChild(1).localScale = levelData.blocksData[i].left.sprite2Scale;
            lb.singleBlocks[i].platform.right.GetChild(0).localPosition = levelData.blocksData[i].right.sprite1Pos;
            lb.singleBlocks[i].platform.right.GetChild(0).localScale = levelData.blocksData[i].right.sprite1Scale;
            lb.singleBlocks[i].platform.right.GetChild(1).localPosition = levelData.blocksData[i].right.sprite2Pos;
            lb.singleBlocks[i].platform.right.GetChild(1).localScale = levelData.blocksData[i].right.sprite2Scale;


            // Runs after the side sprites have their new positions and scales.
            lb.singleBlocks[i].platform.SetScaleOfShadow();

            // The stored wrap flag applies, but door blocks are always forced to wrap.
            lb.singleBlocks[i].CanWrap = levelData.blocksData[i].canWrap;
            if (lb.singleBlocks[i].isDoor)
                lb.singleBlocks[i].CanWrap = true;
            lb.singleBlocks[i].IsClosed = levelData.blocksData[i].isClosed;
            lb.singleBlocks[i].moveDir = levelData.blocksData[i].moveDir;
            lb.singleBlocks[i].moveSpeed = levelData.blocksData[i].moveSpeed;
            lb.singleBlocks[i].moveOffset = levelData.blocksData[i].moveOffset;
            lb.singleBlocks[i].moveDelay = levelData.blocksData[i].moveDelay;
            lb.singleBlocks[i].moveInitDelay = levelData.blocksData[i].moveInitDelay;
            lb.singleBlocks[i].isFist = levelData.blocksData[i].isFist;
            lb.singleBlocks[i].fistSpeed = levelData.blocksData[i].fistSpeed;
            lb.singleBlocks[i].fistOffset = levelData.blocksData[i].fistOffset;
            lb.singleBlocks[i].fistDelay = levelData.blocksData[i].fistDelay;
            lb.singleBlocks[i].fistInitDelay = levelData.blocksData[i].fistInitDelay;

            // The side box is switched off first and on again only for door or fist blocks, so a
            // recycled block does not keep one from its previous layout.
            lb.singleBlocks[i].ActivateSideBox(false);
            lb.singleBlocks[i].platform.EnableFist(lb.singleBlocks[i].isFist);

            if (lb.singleBlocks[i].isDoor || lb.singleBlocks[i].isFist)
            {
                lb.singleBlocks[i].ActivateSideBox(true);
            }

            // Random.Range(0, 10) returns 0..9, so outside the tutorial each door block gets a
            // quick gap half the time.
            if (lb.singleBlocks[i].isDoor && Random.Range(0, 10) < 5 && !GlobalData.isInTutorial)
            {
                lb.singleBlocks[i].ToggleQuickGap();
            }

            // In the tutorial the platform's third child is shown on every single block.
            if(GlobalData.isInTutorial)
            {
                lb.singleBlocks[i].platform.transform.GetChild(2).gameObject.SetActive(true);
            }
        }

        // Re-shown because a recycled block may still have its cherry hidden.
        lb.cherry.localPosition = new Vector3(levelData.cherryPos.x, levelData.cherryPos.y, levelData.cherryPos.z);
        lb.cherry.gameObject.SetActive(true);

        lb.door.localPosition = new Vector3(levelData.doorPos.x, levelData.doorPos.y, levelData.doorPos.z);
        if(lb.door.localPosition.x<0)
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height * 0.5f, 0));
            pos.y = levelData.doorPos.y;
            pos.x += 0.5f;
        }
        else
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height * 0.5f, 0));
            pos.y = levelData.doorPos.y;
            pos.x -= 0.5f;
        }
        lb.door.gameObject.SetActive(true);

        // For each teleporter the entry and exit are placed before ResetPos, so the reset works
        // from the new positions.
        lb.entry1.gameObject.SetActive(true);
        lb.entry1.localPosition = levelData.entry1;
        lb.entry1.GetComponent<Teleporter>().exit.transform.localPosition = levelData.exit1;
        lb.entry1.GetComponent<Teleporter>().ResetPos();

        lb.entry2.gameObject.SetActive(true);
        lb.entry2.localPosition = levelData.entry2;
        lb.entry2.GetComponent<Teleporter>().exit.transform.localPosition = levelData.exit2;
        lb.entry2.GetComponent<Teleporter>().ResetPos();

        lb.entry3.gameObject.SetActive(true);
        lb.entry3.localPosition = levelData.entry3;
        lb.entry3.GetComponent<Teleporter>().exit.transform.localPosition = levelData.exit3;
        lb.entry3.GetComponent<Teleporter>().ResetPos();

        // Example with two layouts: after index 1, (1 + 1) % 2 = 0. The guard avoids a modulo by
        // zero on an empty list.
        currLevelIndex++;
        if (lBlockData.levelBlocksData.Count > 0)
            currLevelIndex = currLevelIndex % lBlockData.levelBlocksData.Count;
    }

    private void Update1()
    {
        if (Camera.main.transform.localPosition.y >= nextLevelValue)
        {
        }
    }
    /// <summary>
    /// Example: with the threshold at 17, the swap fires at camera y 22 and the threshold becomes
    /// 33, or 37 when a gap is inserted.
    /// </summary>
    private void Update()
    {
        if (Camera.main.transform.localPosition.y >= nextLevelValue + 5)
        {
            nextLevelValue += changeLevelValue;
            if (!GlobalData.isInTutorial)
            {
                if (levelToSwap == levelBlock1)
                {
                    bool isMirror = player.isMirror;
                    float moveLevels = 0;
                    // Random.Range(1, 20) yields 1..19, so more than 10 is 9 chances in 19,
                    // checked only after two swaps.
                    if (swapCount >= 2 && Random.Range(1, 20) > 10)
                    {
                        // Gap case: tempBlock sits blockGap above otherLevel, and the swapped
                        // block and threshold move 4 further. The newly placed block is mirrored
                        // opposite to the player.
                        moveLevels = 4;
                        tempBlock.entry1.gameObject.SetActive(true);
                        tempBlock.entry2.gameObject.SetActive(true);
                        int ran = Random.Range(1, 20);
                        isMirror = !player.isMirror;
                        tempBlock.singleBlocks[0].CanWrap = true;
                        tempBlock.singleBlocks[1].CanWrap = true;
                        tempBlock.gameObject.transform.localPosition = new Vector3(0, otherLevel.localPosition.y + blockGap, 0);
                    }
                    nextLevelValue += moveLevels;
                    // Example: with otherLevel at y 16, the moved block lands at 32, or 36 with a
                    // gap.
                    levelToSwap.localPosition = new Vector3(0, otherLevel.localPosition.y + blockGap + moveLevels, 0);
                    // Roles flip, so the block just moved becomes otherLevel (the highest) and is
                    // the one filled below.
                    levelToSwap = levelBlock2;
                    otherLevel = levelBlock1;

                    int flip = isMirror ? -1 : 1;
                    otherLevel.transform.localScale = new Vector3(1 * flip, 1, 1);
                    PickALevel(otherLevel.GetComponent<LevelBlock>(), lBDL, isMirror);
                    swapCount++;
                }
                else
                {
                    // This branch counts the swap first, and its gap roll has no swapCount
                    // condition.
                    swapCount++;
                    bool isMirror = player.isMirror;
                    float moveLevels = 0;
                    if (Random.Range(1, 20) > 10)
                    {
                        moveLevels = 4;
                        tempBlock.entry1.gameObject.SetActive(true);
                        tempBlock.entry2.gameObject.SetActive(true);
                        int ran = Random.Range(1, 20);
                        isMirror = !player.isMirror;
                        tempBlock.singleBlocks[0].CanWrap = true;
                        tempBlock.singleBlocks[1].CanWrap = true;
                        tempBlock.gameObject.transform.localPosition = new Vector3(0, otherLevel.localPosition.y + blockGap, 0);
                    }
                    nextLevelValue += moveLevels;
                    levelToSwap.localPosition = new Vector3(0, otherLevel.localPosition.y + blockGap + moveLevels, 0);
                    levelToSwap = levelBlock1;
                    otherLevel = levelBlock2;

                    int flip = isMirror ? -1 : 1;
                    otherLevel.transform.localScale = new Vector3(1 * flip, 1, 1);
                    PickALevel(otherLevel.GetComponent<LevelBlock>(), lBDL, isMirror);
                }
            }
            else
            {
                // Tutorial swaps never insert a gap, always follow the player's mirror state and
                // take layouts from tLL.
                if (levelToSwap == tutoBlock1)
                {
                    bool isMirror = player.isMirror;
                    float moveLevels = 0;
                    nextLevelValue += moveLevels;
                    levelToSwap.localPosition = new Vector3(0, otherLevel.localPosition.y + blockGap + moveLevels, 0);
                    levelToSwap = tutoBlock2;
                    otherLevel = tutoBlock1;

                    int flip = isMirror ? -1 : 1;
                    otherLevel.transform.localScale = new Vector3(1 * flip, 1, 1);
                    PickALevel(otherLevel.GetComponent<LevelBlock>(), tLL, isMirror);

                }
                else
                {
                    bool isMirror = player.isMirror;
                    float moveLevels = 0;
                    nextLevelValue += moveLevels;
                    levelToSwap.localPosition = new Vector3(0, otherLevel.localPosition.y + blockGap + moveLevels, 0);
                    levelToSwap = tutoBlock1;
                    otherLevel = tutoBlock2;

                    int flip = isMirror ? -1 : 1;
                    otherLevel.transform.localScale = new Vector3(1 * flip, 1, 1);
                    PickALevel(otherLevel.GetComponent<LevelBlock>(), tLL, isMirror);

                }
            }
        }
    }
    /// <summary>
    /// Builds a path to NewLevelData.txt inside the platform's persistent data folder.
    /// </summary>
    public string GetPath()
    {
        return Application.persistentDataPath + "/NewLevelData.txt";
    }
}
