/*
 * Drives the game's components through a test host that launches the game, runs script commands
 * such as loading a scene, waiting, clicking a method or pressing a key, and finds components by
 * object name. Each test calls Host.Launch first, then loads a scene or calls Host.Play, and
 * asserts on positions, colors, counts and stored values. Several tests read and write static
 * state shared by the game, such as ScoreManager.score, GlobalData.isInTutorial and PlayerPrefs,
 * so their results depend on the order of the calls inside each test.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The older level code and the smaller parts with public calls.</summary>
public class PartsTests
{
    /// <summary>
    /// The Endless scene keeps two level blocks. As the view climbs, the lower block is moved above
    /// the other one and takes the next layout from the LevelData text resource.
    /// </summary>
    [Fact]
    public void TheOlderInfiniteManagerSwapsSixRowSectionsFromLevelData()
    {
        Host.Launch();
        Host.Run("load Endless", "wait 1.2");
        LevelBlock one = Host.Get<LevelBlock>("LevelBlock1"), two = Host.Get<LevelBlock>("LevelBlock2");
        var manager = Host.Get<InfiniteLevelManager>("Main Camera");
        // Layouts 0 and 1 fill the two starting blocks, so swap k checks layout k+2. The loop
        // reads up to index 11, inside the 16 layouts asserted next.
        var data = JsonUtility.FromJson<LevelBLocksDataList>(Resources.Load<TextAsset>("LevelData").text).levelBlocksData;
        Assert.True(data.Count >= 16);
        Assert.Equal(Manage.barColor, manager.topbar.color);
        // The second block starts with layout 1, checked here on its sixth platform.
        Assert.Equal(data[1].blocksData[5].position.x, two.singleBlocks[5].platform.transform.localPosition.x, 3);
        Host.ClimbTo(5);
        Assert.Equal(5, ScoreManager.score);
        int swapped = 0;
        for (int swap = 0; swap < 10; swap++)
        {
            // The blocks take turns: even swaps move block one and odd swaps move block two, so
            // swap 0 moves one with layout 2 and swap 1 moves two with layout 3.
            LevelBlock moved = swap % 2 == 0 ? one : two, other = moved == one ? two : one;
            LevelBlockData layout = data[swap + 2];
            // The first swap has already happened after the climb. Later swaps set the camera y to
            // 9.685*(swap+1)+0.01, which is 19.38 for swap 1.
            if (swap > 0)
            {
                manager.transform.localPosition = new Vector3(0, 9.685f * (swap + 1) + 0.01f, -10);
                Host.Run("wait 0.05");
            }
            // After each swap the moved block sits 9.485 above the block it passed.
            Assert.Equal(other.transform.localPosition.y + 9.485f, moved.transform.localPosition.y, 3);
            for (int i = 0; i < 6; i++)
            {
                Assert.Equal(layout.blocksData[i].position.x, moved.singleBlocks[i].platform.transform.localPosition.x, 3);
                Assert.Equal(layout.blocksData[i].canWrap, moved.singleBlocks[i].CanWrap);
            }
            // Door and cherry either keep the layout positions or trade them. The count below
            // requires at least one trade in ten swaps.
            Assert.True(moved.door.localPosition == layout.doorPos ? moved.cherry.localPosition == layout.cherryPos : moved.door.localPosition == layout.cherryPos && moved.cherry.localPosition == layout.doorPos);
            swapped += moved.door.localPosition == layout.cherryPos ? 1 : 0;
            // The high score runs as swap+3: 3 after the first swap and 12 after the last.
            Assert.Equal(swap + 3, ScoreManager.highScore);
        }
        Assert.True(swapped > 0);
    }

    /// <summary>
    /// In the Round scene the rows are spaced 1.5 apart. Spawning can enter from either border, and
    /// climbing past the top row wraps back to row 0.
    /// </summary>
    [Fact]
    public void TheOlderRoundManagerLaysOutRowsSpawnsFromEitherSideAndWrapsLayers()
    {
        Host.Launch();
        Host.Run("load Round", "wait 0.05");
        var round = Host.Get<LevelManager>("LevelManager");
        Transform[] blocks = round.levelBlocks1, positions = round.positions;
        Transform left = round.leftBorder, right = round.rightBorder;
        float step = 1.5f;
        for (int i = 1; i < 8; i++)
        {
            // Block row i sits at -4.5+(i-1)*1.5, and its position marker sits half a step higher.
            // For i=1 these are -4.5 and -3.75; for i=7 they are 4.5 and 5.25.
            Assert.Equal(-4.5f + (i - 1) * step, blocks[i].localPosition.y, 3);
            Assert.Equal(-4.5f + (i - 0.5f) * step, positions[i].localPosition.y, 3);
        }
        // The fourth border child is scaled to 1.5*4.5 = 6.75 in y.
        Assert.Equal(step * 4.5f, left.GetChild(3).localScale.y, 3);
        Assert.Equal(positions[2].localPosition.y, round.door.localPosition.y);

        foreach (int side in new[] { 0, 1 })
        {
            // Side 0 enters from the left border and side 1 from the right. Door and cherry are
            // hidden right after the click.
            Host.Run("click LevelManager SpawnAgain " + side, "wait 0.3");
            Assert.False(round.door.gameObject.activeSelf || round.cherry.activeSelf);
            // The door's row is found by matching y. That row's platform keeps its right half at x
            // 0, and the block's x, mirrored for side 1, stays between -1.4 and 0.9.
            int doorRow = Array.FindIndex(positions, p => p.localPosition.y == round.door.localPosition.y);
            Assert.Equal(0, blocks[doorRow].GetComponent<Platform>().right.localPosition.x);
            Assert.InRange(blocks[doorRow].localPosition.x * (side == 0 ? 1 : -1), -1.4f, 0.9f);
            Transform entry = side == 0 ? left : right, far = side == 0 ? right : left;
            // The wait has a limit of 3 and ends once the player stands 0.5 outside the entry
            // border: left of the left border, or right of the right one.
            Host.Until(() => Math.Abs(Host.Player.transform.position.x - entry.position.x - (side == 0 ? -0.5f : 0.5f)) < 0.001f, 3);
            Assert.Equal(positions[round.currentPos].position.y, Host.Player.transform.position.y, 3);
            // While the player enters, the entry border piece on the current row is tagged
            // DoNotCollide, and the far side keeps the Border tag.
            Assert.Equal("DoNotCollide", entry.GetChild(round.currentPos).tag);
            Assert.Equal("Border", far.GetChild(round.currentPos).tag);
            Host.Run("wait 0.3");
            // After a further 0.3 wait, door and cherry show again at 2.5 from the centre.
            Assert.True(round.door.gameObject.activeSelf && round.cherry.activeSelf);
            Assert.Equal(2.5f, Math.Abs(round.door.localPosition.x));
        }
        // Eight climbs pass every row, so currentPos has wrapped at least once. It must still name
        // the position that GetCurrentPostion reports.
        for (int i = 0; i < 8; i++)
        {
            Host.Run("click LevelManager MovePlayerToUpperLayer");
        }
        Assert.Equal(round.currentPos, Array.IndexOf(positions, positions.First(p => round.GetCurrentPostion() == p.position)));
        // With the player on row 6 and the next row 7, one more climb makes the next position wrap
        // to positions[0].
        round.currentPos = 6;
        Scenes.Set(round, "nextPos", 7);
        round.MovePlayerToUpperLayer();
        Assert.Equal(positions[0].position, round.GetNextPostion());
    }

    /// <summary>
    /// A touch inside the vertical rectangle gives a full axis value when snapping. With snap
    /// turned off, the value eases instead.
    /// </summary>
    [Fact]
    public void InputAxesSnapOrEaseFromTouchesInsideTheirRectangles()
    {
        Host.Launch();
        Host.Run("load Round", "wait 0.05");
        var input = Host.Get<InputSystem>("InputSystem");
        Assert.Equal(0, input.GetAxis(InputSystem.Axis.Vert));
        // A held touch at (50, 50) snaps the vertical axis to 1 and leaves the horizontal axis at
        // 0.
        EngineHost.HoldTouches(new Vector2(50, 50));
        EngineHost.Step();
        Assert.Equal(1, input.GetAxis(InputSystem.Axis.Vert));
        Assert.Equal(0, input.GetAxis(InputSystem.Axis.Hor));
        // After a second InputSystem with snap off is added, the first one's vertical axis settles
        // at 0.5, to two places, over 60 steps.
        new GameObject("Eased").AddComponent<InputSystem>().snap = false;
        EngineHost.Step();
        float eased = 0;
        for (int f = 0; f < 60; f++)
        {
            EngineHost.Step();
            eased = input.GetAxis(InputSystem.Axis.Vert);
        }
        Assert.Equal(0.5f, eased, 2);
        // Moving the touch to (500, 500) makes the axis drop below the settled value.
        EngineHost.HoldTouches(new Vector2(500, 500));
        EngineHost.Step();
        Assert.True(input.GetAxis(InputSystem.Axis.Vert) < eased);
    }

    /// <summary>
    /// Each arrow key moves the head 0.1, and the body takes the head's previous spot. After Up
    /// then Right the head is at (0.1, 0.1) and the body at (0, 0.1).
    /// </summary>
    [Fact]
    public void ArrowKeysMoveTheSnakeHeadAndThePartBehindFollows()
    {
        Host.Launch();
        Host.Run("load Round", "wait 0.05");
        GameObject head = EngineHost.Find("SnakeHead"), body = EngineHost.Find("SnakeBody");
        Host.Run("key UpArrow");
        Assert.Equal(new Vector3(0, 0.1f, 0), head.transform.localPosition);
        Assert.Equal(Vector3.zero, body.transform.localPosition);
        Host.Run("key RightArrow");
        Assert.Equal(new Vector3(0.1f, 0.1f, 0), head.transform.localPosition);
        Assert.Equal(new Vector3(0, 0.1f, 0), body.transform.localPosition);
    }

    [Fact]
    public void ThePlayerTrailDrawsFadingCopiesAtSampledPositions()
    {
        Host.Launch();
        Host.Play();
        // The trail keeps seven active clones with alphas 0.05+i*0.08, which gives 0.05, 0.13 and
        // so on up to 0.53. The last clone stays within 0.3 of the player.
        Transform[] copies = EngineHost.FindAll<Transform>().Where(t => t.name == "TrailPart(Clone)").ToArray();
        Assert.Equal(7, copies.Length);
        Assert.All(copies, c => Assert.True(c.gameObject.activeSelf));
        Assert.Equal(Enumerable.Range(0, 7).Select(i => 0.05f + i * 0.08f), copies.Select(c => c.GetComponent<SpriteRenderer>().color.a));
        Assert.True(Vector3.Distance(copies[6].localPosition, Host.Player.transform.localPosition) < 0.3f);
        // The first copy's x scale has the opposite sign to the player's.
        Assert.Equal(-Math.Sign(Host.Player.transform.localScale.x), Math.Sign(copies[0].localScale.x));
    }

    [Fact]
    public void ThePoolLendsSpikesThePlatformTakesAndReturnsThemAndGapsMove()
    {
        Host.Launch();
        Host.Play();
        SpikePooler pool = SpikePooler.Instance;
        // The pool starts with 500 spikes. GetObject activates a spike, parents it to the pool and
        // removes it from the list. DestroyObjectPool deactivates the spike, unparents it and
        // returns it to the list.
        Assert.Equal(500, pool.list.Count);
        GameObject spike = pool.GetObject();
        Assert.True(spike.activeSelf && spike.transform.parent == pool.transform && pool.list.Count == 499);
        pool.DestroyObjectPool(spike);
        Assert.True(!spike.activeSelf && spike.transform.parent == null && pool.list.Count == 500);

        Platform platform = Host.Get<LevelBlock>("LevelBlock1").singleBlocks[2].platform;
        platform.AddSpikes();
        Host.Run("wait 0.05");
        // Spikes held by a platform are the children of the first two children of each half. Every
        // held spike is missing from the pool list, and RemoveSpikes returns them all.
        Func<int> held = () => new[] { platform.left, platform.right }.Sum(half => half.GetChild(0).childCount + half.GetChild(1).childCount);
        Assert.True(held() > 0);
        Assert.Equal(500 - held(), pool.list.Count);
        platform.RemoveSpikes();
        Assert.Equal(0, held());
        Assert.Equal(500, pool.list.Count);
        Transform edge = platform.left.GetChild(0);
        // The second spike holder is placed 0.7 left of the edge holder before the two layouts are
        // compared.
        platform.left.GetChild(1).localPosition = edge.localPosition + new Vector3(-0.7f, 0, 0);
        foreach (bool seamless in new[] { false, true })
        {
            platform.left.localPosition = new Vector3(seamless ? 0 : -1, 0, 0);
            platform.right.localPosition = new Vector3(seamless ? 0 : 1, 0, 0);
            platform.AddSpikes();
            Host.Run("wait 0.05");
            // With the halves apart at -1 and 1, the edge's first spike stays at x 0. With both
            // halves at 0, it shifts to -0.4/5/2 = -0.04.
            Assert.Equal(seamless ? -0.4f / 5 / 2 : 0, edge.GetChild(0).localPosition.x, 4);
            platform.RemoveSpikes();
        }
        // ClearPool sets the list to null and destroys the pooled objects, including the spike
        // returned earlier, which then compares equal to null.
        pool.ClearPool();
        Assert.Null(pool.list);
        Assert.True(spike == null);

        // The gap calls are traced by their results. MakeGap(0) leaves the right half at 0,
        // MakeQuickGap(1) puts it at 0.5, and CloseGap(1.5) puts the left half at -0.75.
        platform.MakeGap(0);
        Assert.Equal(0, platform.right.localPosition.x);
        platform.MakeQuickGap(1);
        Assert.Equal(0.5f, platform.right.localPosition.x);
        platform.CloseGap(1.5f);
        Assert.Equal(-0.75f, platform.left.localPosition.x);
        // After 0.5 the move-out animation has pushed the halves to about ±4.3, checked to one
        // decimal.
        platform.StartCoroutine(platform.MoveMoutAnim(0.2f, 0.5f, 0.1f));
        Host.Run("wait 0.5");
        Assert.Equal(4.3f, platform.right.localPosition.x, 1);
        Assert.Equal(-4.3f, platform.left.localPosition.x, 1);
    }

    [Fact]
    public void TheActionAnimationsMoveFadeZoomAndShake()
    {
        Host.Launch();
        // The Action routines are coroutines, so a live MonoBehaviour must run them. Move, FadeTo
        // and FadeToWithColor run at the same time on one object.
        MonoBehaviour runner = Manage.Instance;
        GameObject go = new GameObject("Animated");
        SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
        Image image = go.AddComponent<Image>();
        image.color = new Color(0.2f, 0.4f, 0.6f, 1);
        runner.StartCoroutine(Action.Move(go, new Vector3(3, 0, 0), 0.5f));
        runner.StartCoroutine(Action.FadeTo(go, 0, 0.3f));
        runner.StartCoroutine(Action.FadeToWithColor(image, 0.5f, 0.3f));
        Host.Run("wait 0.6");
        Assert.Equal(new Vector3(3, 0, 0), go.transform.localPosition);
        Assert.Equal(0, sprite.color.a);
        // The image keeps its rgb, and its alpha reaches 0.5 when rounded to one decimal.
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 0.5f).ToString(), new Color(image.color.r, image.color.g, image.color.b, (float)Math.Round(image.color.a, 1)).ToString());
        runner.StartCoroutine(Action.ZoomTo(go, new Vector3(2, 2, 1), 0.3f));
        // ChangeColorTo takes channels from 0 to 255, so 255, 0 and 127.5 become about 1, 0 and
        // 0.5. Alpha stays near 1.
        runner.StartCoroutine(Action.ChangeColorTo(go, 255, 0, 127.5f, 0.3f));
        Host.Run("wait 0.5");
        Assert.Equal(2, go.transform.localScale.x, 1);
        Assert.True(sprite.color.r > 0.99f && sprite.color.g < 0.1f && Math.Abs(sprite.color.b - 0.5f) < 0.05f && sprite.color.a > 0.9f);
        // The shake moves the object while running and then puts it back on its starting point (3,
        // 0, 0).
        runner.StartCoroutine(Action.DoShake(go, 5, 0.3f));
        Host.Run("wait 0.1");
        Assert.NotEqual(new Vector3(3, 0, 0), go.transform.localPosition);
        Host.Run("wait 0.3");
        Assert.Equal(new Vector3(3, 0, 0), go.transform.localPosition);
        // With time 1, the object is still short of (0, 1, 0) after 0.8 and has arrived 0.1 later.
        runner.StartCoroutine(Action.MoveWithFixedTime(go, new Vector3(0, 1, 0), 1));
        Host.Run("wait 0.8");
        Assert.NotEqual(new Vector3(0, 1, 0), go.transform.localPosition);
        Host.Run("wait 0.1");
        Assert.Equal(new Vector3(0, 1, 0), go.transform.localPosition);
        GameObject target = new GameObject("Target");
        go.transform.position = new Vector3(1, 1, 0);
        target.transform.position = new Vector3(3, 1, 0);
        // RotateAgainstObject is called once per step toward a target 2 to the right. After 120
        // steps, z is 270 to whole degrees.
        for (int f = 0; f < 120; f++)
        {
            Action.RotateAgainstObject(go, target);
            EngineHost.Step();
        }
        Assert.Equal(270, go.transform.eulerAngles.z, 0);
    }

    [Fact]
    public void ColorsPrefsTagsAndScoreCalls()
    {
        Host.Launch();
        // Colors.RGB divides each 0 to 255 channel by 255, so 128 becomes 128/255. Alpha replaces
        // only a, so 100 becomes 100/255.
        Assert.Equal(new Color(1, 128 / 255f, 0, 1), Colors.RGB(255, 128, 0, 255));
        Assert.Equal(100 / 255f, Colors.Alpha(Colors.RGB(0, 255, 0), 100).a);

        // SharedPreference writes through PlayerPrefs, since "name" reads back with
        // PlayerPrefs.GetString. GetBool returns false for a key never set.
        SharedPreference.SetBool("flag", true);
        SharedPreference.SetValue("count", 7);
        SharedPreference.SetValue("name", "x");
        Assert.True(SharedPreference.GetBool("flag") && !SharedPreference.GetBool("missing"));
        Assert.Equal(7, SharedPreference.GetValue("count"));
        Assert.Equal("x", PlayerPrefs.GetString("name"));

        GameObject parent = new GameObject("Parent"), child = new GameObject("Child") { tag = "Cherry" }, grandchild = new GameObject("Grandchild") { tag = "Cherry" };
        child.transform.SetParent(parent.transform);
        grandchild.transform.SetParent(child.transform);
        new GameObject("Other").transform.SetParent(parent.transform);
        // Only the direct child with the tag is returned. The tagged grandchild and the untagged
        // child are left out.
        Assert.Equal(new[] { child }, GameManager.FindGameObjectsWithTagInChild(parent, "Cherry"));

        Host.Play();
        ScoreManager score = ScoreManager.Instance;
        // IncreaseScore raises the static score to 1, updates the Score text and plays the score
        // sound.
        score.IncreaseScore();
        Assert.Equal(1, ScoreManager.score);
        Assert.Equal("1", Host.Text("Score"));
        Assert.True(SoundManager.Instance.scoreCollect.isPlaying);
        score.SetHighScore();
        Assert.Equal(1, PlayerPrefs.GetInt("HighScore"));
        // GiveStar adds 1 to the "vc" balance, but adds nothing while GlobalData.isInTutorial is
        // true.
        score.GiveStar();
        Assert.Equal(1, IStore.GetBalance("vc"));
        GlobalData.isInTutorial = true;
        score.GiveStar();
        Assert.Equal(1, IStore.GetBalance("vc"));
        // ResetScore sets the score to 0 and scales the Score object to zero.
        score.ResetScore();
        Assert.Equal(0, ScoreManager.score);
        Assert.Equal(Vector3.zero, EngineHost.Find("Score", false).transform.localScale);
        ScoreManager.score = 9;
        ScoreManager.SaveLastScore();
        Assert.Equal(9, ScoreManager.GetLastScore());
        // SyncScoreWithCloud reads the stored key_hs value, here 12, and reports it to the Play
        // Games platform.
        PlayerPrefs.SetInt("key_hs", 12);
        score.SyncScoreWithCloud();
        Assert.Contains("score 12 YOUR_LEADERBOARD_ID", GooglePlayGames.PlayGamesPlatform.Reported);
    }
}
