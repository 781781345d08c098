/*
 * Keeps an endless vertical run going by leapfrogging two level blocks. Once this object's local
 * height passes a threshold that grows by a fixed step, the lower block is moved one block gap
 * above the other and refilled with a layout from a list read as JSON from a Resources text asset.
 * PickALevel copies a layout's platform positions, wrap flags, cherry and door onto a block,
 * choosing by score when random levels are on and in sequence otherwise. Mirroring is applied
 * through the blocks' x scale, not through the stored positions.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InfiniteLevelManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later instances leave it unchanged.
    /// </summary>
    public static InfiniteLevelManager Instance;

    [SerializeField]
    private Transform levelBlock1, levelBlock2;

    [SerializeField]
    private PlayerController player;

    /// <summary>
    /// levelToSwap is the lower block, the one moved next; otherLevel is the block it gets placed
    /// above. Update exchanges the two roles after every move.
    /// </summary>
    private Transform levelToSwap, otherLevel;

    [SerializeField]
    private bool enableRandomLevel, levelTest;

    [SerializeField]
    private Vector3 platformOffset;

    private float bottomPos = -4.5f, topPos = 3.3f;
    private float gap = 2f;
    private float blockGap = 9.485f;
    private float changeLevelValue = 9.685f;

    /// <summary>
    /// Height this object's local y must reach before the next swap; it grows by changeLevelValue
    /// each time, e.g. 9.685, 19.37, 29.055.
    /// </summary>
    private float nextLevelValue;

    private LevelBlock currentBlock;

    public LevelBLocksDataList lBDL;

    public SpriteRenderer bg;
    public Image topbar, bottombar;

    public GameObject tutoObject;

    /// <summary>
    /// Index of the next layout in lBDL; after each pick it advances and wraps by the list count.
    /// </summary>
    private int currLevelIndex;
    /// <summary>
    /// Set by the door collision event and cleared at every block swap.
    /// </summary>
    private bool gotDoor;
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void OnEnable()
    {
        // Paired with the unsubscribe in OnDisable so a disabled manager stops receiving door
        // events.
        PlayerController.collideWithDoor += CollideWithDoor;
    }

    private void OnDisable()
    {
        PlayerController.collideWithDoor -= CollideWithDoor;
    }

    void CollideWithDoor()
    {
        gotDoor = true;
    }

    // Start is called before the first frame update
    void Start()
    {
        // This empty list stays in use only if the asset's text is empty; otherwise the parsed
        // JSON replaces it.
        lBDL = new LevelBLocksDataList();
        lBDL.levelBlocksData = new List<LevelBlockData>(6);
        currLevelIndex = 0;

        nextLevelValue += changeLevelValue;
        levelToSwap = levelBlock1;
        otherLevel = levelBlock2;

        // Stored colors are applied only when the background color has nonzero alpha, and alpha is
        // forced to 1 on all three.
        if (Manage.bgColor.a > 0)
        {
            bg.color = new Color(Manage.bgColor.r, Manage.bgColor.g, Manage.bgColor.b, 1);
            topbar.color = new Color(Manage.barColor.r, Manage.barColor.g, Manage.barColor.b, 1);
            bottombar.color = new Color(Manage.barColor.r, Manage.barColor.g, Manage.barColor.b, 1);
        }

        var File = Resources.Load<TextAsset>("LevelData");
        var n = File.text;

        if (n != string.Empty)
            lBDL = JsonUtility.FromJson<LevelBLocksDataList>(n);

        // Must follow loading, since both blocks are filled from lBDL.
        ResetLevels();
    }

    public void ResetLevels()
    {
        // Zeroed first so a repeated reset doesn't add to the previous threshold.
        nextLevelValue = 0f;
        nextLevelValue += changeLevelValue;
        levelToSwap = levelBlock1;
        otherLevel = levelBlock2;

        Camera.main.transform.position = new Vector3(0, -1f, -10);

        levelBlock1.GetComponent<LevelBlock>().Reset();
        levelBlock2.GetComponent<LevelBlock>().Reset();

        // Mirroring flips whole blocks with a negative x scale, so the layouts are written
        // unflipped.
        int flip = player.isMirror ? -1 : 1;
        levelBlock1.transform.localScale = new Vector3(1 * flip, 1, 1);
        levelBlock2.transform.localScale = new Vector3(1 * flip, 1, 1);
        PickALevel(levelBlock1.GetComponent<LevelBlock>(), player.isMirror);

        PickALevel(levelBlock2.GetComponent<LevelBlock>(), player.isMirror);
    }
    private void ChangeLevel(Transform tr)
    {
        int rand = Random.Range(0, 5);

        currentBlock = levelToSwap.GetComponent<LevelBlock>();
        currentBlock.SetRandomDoor();
    }

    /// <summary>
    /// Captures levelBlock1's current layout into a record, reusing lBD when given. Platform x is
    /// negated when mirrored, e.g. (1.2, 0.5, 0) is stored as (-1.2, 0.5, 0); cherry and door
    /// positions are stored without the flip.
    /// </summary>
    private LevelBlockData GetNewData(LevelBlockData lBD = null, bool isMirror = false)
    {
        int flip = isMirror ? -1 : 1;

        if (lBD == null)
        {
            lBD = new LevelBlockData();
        }
        lBD.blocksData = new BlockData[6];

        for (int i = 0; i < 6; i++)
        {
            BlockData data = new BlockData();
            data.position = Vector3.Scale(levelBlock1.GetChild(i).GetComponent<SingleBlock>().platform.transform.localPosition, new Vector3(flip, 1, 1));
            data.canWrap = levelBlock1.GetChild(i).GetComponent<SingleBlock>().CanWrap;
            lBD.blocksData[i] = data;
        }

        lBD.cherryPos = levelBlock1.GetComponent<LevelBlock>().cherry.localPosition;
        lBD.doorPos = levelBlock1.GetComponent<LevelBlock>().door.localPosition;

        return lBD;
    }

    private void PickALevel(LevelBlock lb, bool isMirror = false)
    {
        if (GlobalData.isInTutorial)
        {
            // In the tutorial, sequential picks cycle only between layouts 0 and 1.
            currLevelIndex = currLevelIndex % 2;
        }

        int flip = isMirror ? -1 : 1;

        // Range widens and shifts with score; at score 25, maxRand is 10 + 20 = 30 and randomStart
        // is 10, so the index falls in 10..29 (upper bound exclusive) if the list holds at least
        // 30 layouts.
        if (enableRandomLevel)
        {
            int maxRand = 10;
            maxRand += (int)(ScoreManager.score * 0.8f);
            if (maxRand > lBDL.levelBlocksData.Count)
            {
                maxRand = lBDL.levelBlocksData.Count;
            }

            int randomStart = (int)(ScoreManager.score * 0.4f);
            if (randomStart > 15)
            {
                randomStart = 15;
            }

            currLevelIndex = UnityEngine.Random.Range(randomStart, maxRand);
        }

        LevelBlockData d = lBDL.levelBlocksData[currLevelIndex];
        // Stored positions are applied as they are, because block scale already handles mirroring.
        flip = 1;

        for (int i = 0; i < 6; i++)
        {
            lb.singleBlocks[i].platform.transform.localPosition = new Vector3(d.blocksData[i].position.x * flip, d.blocksData[i].position.y, d.blocksData[i].position.z);
            lb.singleBlocks[i].CanWrap = d.blocksData[i].canWrap;
            // Tutorial mode places a marker at each platform's world position.
            if (GlobalData.isInTutorial)
            {
                GameObject go = Instantiate(tutoObject);
                go.transform.position = lb.singleBlocks[i].platform.transform.position;
            }
        }

        lb.cherry.localPosition = new Vector3(d.cherryPos.x * flip, d.cherryPos.y, d.cherryPos.z);
        lb.cherry.gameObject.SetActive(true);

        lb.door.localPosition = new Vector3(d.doorPos.x * flip, d.doorPos.y, d.doorPos.z);

        if (lb.door.localPosition.x < 0)  //if door is at left
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height * 0.5f, 0));
            pos.y = d.doorPos.y;
            pos.x += 0.5f;
        }
        else
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height * 0.5f, 0));
            pos.y = d.doorPos.y;
            pos.x -= 0.5f;
        }

        lb.door.gameObject.SetActive(true);

        // When the cherry sits more than 0.5 below the fifth platform, 8 of the 20 outcomes (40%)
        // swap the door and cherry positions.
        if (lb.cherry.localPosition.y < lb.singleBlocks[4].transform.localPosition.y - 0.5f)
        {
            if (Random.Range(0,20) < 8)
            {
                Vector3 vec = lb.door.localPosition;
                lb.door.localPosition = lb.cherry.localPosition;
                lb.cherry.localPosition = vec;
            }
        }

        currLevelIndex++;

        // Guards against modulo by zero; with 30 layouts, index 29 becomes 30 and wraps to 0.
        if (lBDL.levelBlocksData.Count > 0)
        {
            currLevelIndex = currLevelIndex % lBDL.levelBlocksData.Count;
        }

        ScoreManager.highScore = currLevelIndex;
    }

    // Update is called once per frame
    void Update()
    {
        // At most one swap per frame, since the threshold moves one step per swap.
        if (transform.localPosition.y >= nextLevelValue)
        {

            //especial level changes to get hard in later stage
            nextLevelValue += changeLevelValue;
            // Places the lower block one blockGap above the other, e.g. other at 9.485 puts it at
            // 18.97.
            levelToSwap.localPosition = new Vector3(0, otherLevel.localPosition.y + blockGap, 0);

            // After this exchange otherLevel names the block just moved, so that block is the one
            // refilled.
            if (levelToSwap == levelBlock1)
            {
                levelToSwap = levelBlock2;
                otherLevel = levelBlock1;
                PickALevel(otherLevel.GetComponent<LevelBlock>(), player.isMirror);
            }
            else
            {
                levelToSwap = levelBlock1;
                otherLevel = levelBlock2;
                PickALevel(otherLevel.GetComponent<LevelBlock>(), player.isMirror);
            }

            // The lower block's door state picks the gap passed to MakeGap for the new block's
            // first platform: 0 when the door is active, otherwise gap.
            if (levelToSwap.GetComponent<LevelBlock>().door.gameObject.activeSelf)
            {
                otherLevel.GetComponent<LevelBlock>().singleBlocks[0].platform.MakeGap(0);
            }
            else
            {
                otherLevel.GetComponent<LevelBlock>().singleBlocks[0].platform.MakeGap(gap);
            }

            // Both branches apply the same test: once score passes 20, a first platform with the
            // second platform to its right loses wrapping.
            if (!player.isMirror)
            {
                Transform left1 = otherLevel.GetComponent<LevelBlock>().singleBlocks[0].platform.transform;
                Transform front1 = otherLevel.GetComponent<LevelBlock>().singleBlocks[1].platform.transform;

                if (front1.localPosition.x > left1.localPosition.x && ScoreManager.score > 20)
                {
                    otherLevel.GetComponent<LevelBlock>().singleBlocks[0].CanWrap = false;
                }
            }
            else
            {
                Transform left1 = otherLevel.GetComponent<LevelBlock>().singleBlocks[0].platform.transform;
                Transform front1 = otherLevel.GetComponent<LevelBlock>().singleBlocks[1].platform.transform;

                if (front1.localPosition.x > left1.localPosition.x && ScoreManager.score > 20)
                {
                    otherLevel.GetComponent<LevelBlock>().singleBlocks[0].CanWrap = false;
                }
            }

            gotDoor = false;
        }
    }

    public string GetPath()
    {
        // Builds the path inside the platform's persistent data folder.
        return Application.persistentDataPath + "/LevelData.txt";
    }
}
