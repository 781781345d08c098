/*
 * Checks the level machinery of the Gameplay scene: the two endless sections and their rows built
 * from the NewLevelData JSON, and the swap that lifts the lower section above the other. It also
 * covers moving rows and punching fists, gaps that close and toggle, edge wrap and teleporters,
 * and the cherry and door-key pickups. Each test plays a launched game, then changes section state
 * directly, by editing rows, moving the camera or placing pickups in the player's path. It then
 * steps frames with EngineHost.Step or Host.Until to watch the result. Direction gives the
 * player's horizontal sign, so placements land just ahead of the player whichever way it runs.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The endless sections and the rows, wrap, teleporters, cherries and doors.</summary>
public class LevelTests
{
    static LevelBlock Section(string name) => Host.Get<LevelBlock>(name);

    /// <summary>
    /// 1 while the player moves right and -1 while it moves left, taken from the sign of
    /// currSpeedX.
    /// </summary>
    static float Direction => Math.Sign(Host.Player.currSpeedX);

    [Fact]
    public void AtLaunchBothSectionsTakeLayoutsFromTheLevelData()
    {
        Host.Launch();
        Host.Play();
        // The layouts are read straight from the NewLevelData resource so each section can be
        // matched to the entry its LevelIndex picks; there must be at least eight.
        var data = JsonUtility.FromJson<LevelBLocksDataList>(Resources.Load<TextAsset>("NewLevelData").text);
        Assert.True(data.levelBlocksData.Count >= 8);
        foreach (string name in new[] { "LevelBlock1", "LevelBlock2" })
        {
            LevelBlock block = Section(name);
            LevelBlockData layout = data.levelBlocksData[block.LevelIndex];
            // A section's x scale follows the player: -1 when isMirror is set, otherwise 1.
            Assert.Equal(Host.Player.isMirror ? -1 : 1, block.transform.localScale.x);
            for (int i = 0; i < 8; i++)
            {
                BlockData row = layout.blocksData[i];
                SingleBlock single = block.singleBlocks[i];
                // Only rows with no movement are compared by x, since moving rows leave their
                // start position.
                if (row.moveDir == MoveDirection.None)
                {
                    Assert.Equal(row.position.x, single.platform.transform.localPosition.x, 3);
                }
                // A row wraps if its data says so or if it is the door row, and the fist flag maps
                // to the third child of the platform's left part.
                Assert.Equal(row.canWrap || single.isDoor, single.CanWrap);
                Assert.Equal(row.isFist, single.platform.left.GetChild(2).gameObject.activeSelf);
            }
            Assert.Equal(layout.cherryPos, block.cherry.localPosition);
            Assert.Equal(layout.doorPos, block.door.localPosition);
        }
        // The manager's own layout data is edited and ResetLevels rebuilds the section: row 2,
        // made a door with canWrap false, still wraps, while row 4, with neither flag, does not.
        LevelBlock one = Section("LevelBlock1");
        BlockData[] rows = InfinteLevelManagerV2.Instance.lBDL.levelBlocksData[one.LevelIndex].blocksData;
        rows[2].isDoor = true;
        rows[2].canWrap = rows[4].isDoor = rows[4].canWrap = false;
        InfinteLevelManagerV2.Instance.ResetLevels();
        Assert.True(one.singleBlocks[2].isDoor && one.singleBlocks[2].CanWrap);
        Assert.False(one.singleBlocks[4].CanWrap);
    }

    [Fact]
    public void EachSwapLiftsTheLowerSectionWithALayoutFromTheScoreWindow()
    {
        Host.Launch();
        Host.Play();
        LevelBlock one = Section("LevelBlock1"), two = Section("LevelBlock2"), temp = Section("TempBlock");
        // The camera is moved far above the sections, and each step lifts one of them; the lifted
        // one is found by whether LevelBlock1's height changed.
        Camera.main.transform.localPosition = new Vector3(0, 100000, -10);
        int openDoors = 0, closedDoors = 0, extraGaps = 0;
        foreach (int score in new[] { 0, 20 })
        {
            ScoreManager.score = score;
            for (int i = 0; i < 40; i++)
            {
                float before = one.transform.position.y;
                EngineHost.Step();
                LevelBlock moved = one.transform.position.y != before ? one : two, other = moved == one ? two : one;
                float gap = moved.transform.position.y - other.transform.position.y;
                // The lifted section sits 16 above the other, or 20 when an extra gap is put in.
                Assert.True(gap == 16 || gap == 20);
                // The layout range follows the score: score 0 picks layouts 0 to 4, and score 20
                // picks 3 to 9.
                Assert.InRange(moved.LevelIndex, score == 0 ? 0 : 3, score == 0 ? 4 : 9);
                // A section is mirrored when the player is, and flipped again for an extra gap;
                // for example, an unmirrored player with a gap of 20 gets a negative x scale.
                Assert.Equal(Host.Player.isMirror != (gap == 20), moved.transform.localScale.x < 0);
                if (gap == 20)
                {
                    extraGaps++;
                    Assert.Equal(other.transform.position.y + 16, temp.transform.position.y);
                    Assert.True(temp.entry1.gameObject.activeSelf && temp.entry2.gameObject.activeSelf);
                }
                // The door row always wraps and comes open or closed; over the 80 swaps, both
                // states and at least one extra gap must occur.
                SingleBlock door = moved.singleBlocks[Scenes.DoorRow];
                Assert.True(door.CanWrap);
                openDoors += door.isClosed ? 0 : 1;
                closedDoors += door.isClosed ? 1 : 0;
            }
        }
        Assert.True(extraGaps > 0 && openDoors > 0 && closedDoors > 0);
    }

    [Fact]
    public void MovingRowsBounceBetweenTheirBoundsAndFistsPunchWithinTheirs()
    {
        Host.Launch();
        Host.Play();
        LevelBlock block = Section("LevelBlock1");
        // Rows 5 and 6 become moving rows, going right and left with a travel of 0.9, and row 1
        // becomes a fist with a reach of 1.4.
        SingleBlock right = block.singleBlocks[5], left = block.singleBlocks[6], fist = block.singleBlocks[1];
        foreach (SingleBlock row in new[] { right, left })
        {
            row.moveDir = row == right ? MoveDirection.Right : MoveDirection.Left;
            row.moveStart = false;
            row.moveOffset = 0.9f;
            row.moveSpeed = 0.8f;
            row.moveDelay = 0.2f;
        }
        fist.isFist = true;
        fist.fistOffset = 1.4f;
        fist.fistSpeed = 2;
        fist.fistDelay = 0.1f;
        fist.platform.EnableFist(true);
        float x0 = right.platform.transform.localPosition.x, x1 = left.platform.transform.localPosition.x;
        float[] seen = { float.MaxValue, float.MinValue, float.MaxValue, float.MinValue, float.MaxValue, float.MinValue };
        // Over 600 frames the lowest and highest offset is kept for the right row, the left row
        // and the fist's left part, and the fist's two parts must stay mirror images.
        for (int f = 0; f < 600; f++)
        {
            EngineHost.Step();
            float[] now = { right.platform.transform.localPosition.x - x0, left.platform.transform.localPosition.x - x1, fist.platform.left.localPosition.x };
            for (int i = 0; i < 3; i++)
            {
                seen[2 * i] = Math.Min(seen[2 * i], now[i]);
                seen[2 * i + 1] = Math.Max(seen[2 * i + 1], now[i]);
            }
            Assert.Equal(-fist.platform.left.localPosition.x, fist.platform.right.localPosition.x, 1);
        }
        // Expected ranges, each within 0.07: the right row from 0 to 0.9, the left row from -0.9
        // to 0, and the fist's left part from -1.4 to -0.45.
        float[] bounds = { 0, 0.9f, -0.9f, 0, -1.4f, -0.45f };
        for (int i = 0; i < 6; i++)
        {
            Assert.InRange(seen[i], bounds[i] - 0.07f, bounds[i] + 0.07f);
        }
    }

    [Fact]
    public void ClosingAndTogglingGaps()
    {
        Host.Launch();
        Host.Play();
        LevelBlock block = Section("LevelBlock1");
        SingleBlock plain = block.singleBlocks[2], door = block.singleBlocks[Scenes.DoorRow];
        // A plain row closes by bringing its right part to x 0 and opens with it at 1.
        plain.IsClosed = true;
        Assert.Equal(0, plain.platform.right.localPosition.x);
        plain.IsClosed = false;
        Assert.Equal(1, plain.platform.right.localPosition.x);
        door.IsClosed = true;
        // A closed door stops its right part at 0.161 * 1.97 / 2, about 0.1586, instead of 0.
        Assert.Equal(0.161f * 1.97f / 2, door.platform.right.localPosition.x, 4);
        // ToggleGap animates: after 0.3 s the door is open at x 1 with the open sound playing, and
        // a second toggle returns it to the door stop with the close sound.
        door.ToggleGap();
        Host.Run("wait 0.3");
        Assert.False(door.isClosed);
        Assert.Equal(1, door.platform.right.localPosition.x, 2);
        Assert.True(SoundManager.Instance.doorOpen.isPlaying);
        door.ToggleGap();
        Host.Run("wait 0.3");
        Assert.True(door.isClosed);
        Assert.Equal(0.161f * 1.97f / 2, door.platform.right.localPosition.x, 2);
        Assert.True(SoundManager.Instance.doorClose.isPlaying);
        // On the tutorial block the toggle opens the row at once, with no wait.
        Section("TutoBlock1").singleBlocks[0].ToggleGap();
        Assert.False(Section("TutoBlock1").singleBlocks[0].isClosed);
    }

    [Fact]
    public void LeavingAnEdgeWrapsAndATeleporterSendsThePlayerToItsExit()
    {
        Host.Launch();
        Host.Play();
        LevelBlock block = Section("LevelBlock1");
        // With all three teleporter entries hidden, the player runs off its edge and comes back on
        // the other side past x 2.5, at the same height and still alive.
        foreach (Transform entry in new[] { block.entry1, block.entry2, block.entry3 })
        {
            entry.gameObject.SetActive(false);
        }
        float direction = Direction, y = Host.Player.transform.position.y;
        Host.Until(() => Host.Player.transform.position.x * direction < 0 && Math.Abs(Host.Player.transform.position.x) > 2.5f);
        Assert.Equal(y, Host.Player.transform.position.y);
        Assert.False(Host.Player.isDead);

        // Entry1 is put 2 units ahead on the player's row, with its exit 2.7 units higher, and row
        // 1 is made wrappable.
        block.entry1.gameObject.SetActive(true);
        block.singleBlocks[1].CanWrap = true;
        block.entry1.position = new Vector3(direction * 2, y, 0);
        block.entry1.GetComponent<Teleporter>().exit.transform.position = new Vector3(direction * 2, y + 2.7f, 0);
        block.entry1.GetComponent<Teleporter>().ResetPos();
        // ResetPos leaves both the entry and its exit at z 0.
        Assert.Equal(0, block.entry1.position.z);
        Assert.Equal(0, block.entry1.GetComponent<Teleporter>().exit.transform.position.z);
        Host.Until(() => Host.Player.transform.position.y > y);
        // Touching the entry lifts the player exactly one row, 2 units rather than 2.7, and lands
        // it at x 2.8125 on the same side. The player is turned around, and the entry is hidden.
        Assert.Equal(y + 2, Host.Player.transform.position.y, 3);
        Assert.Equal(direction * 2.8125f, Host.Player.transform.position.x, 2);
        Assert.Equal(-direction, Direction);
        Assert.False(block.entry1.gameObject.activeSelf);
        Host.Run("wait 0.5");
        Assert.False(Host.Player.isDead);
    }

    [Fact]
    public void ACherryCountsAndADoorKeyOpensItsRow()
    {
        Host.Launch();
        Host.Play();
        LevelBlock block = Section("LevelBlock1");
        Vector3 p = Host.Player.transform.position;
        // The cherry is placed one unit ahead of the player. Within 0.4 s it is collected: the
        // count and text read 1, the cherry is hidden and the collect sound plays.
        block.cherry.position = new Vector3(p.x + Direction, p.y, 0);
        Host.Run("wait 0.4");
        Assert.Equal(1, ScoreManager.cherryScore);
        Assert.Equal("1", Host.Text("CherryScore"));
        Assert.False(block.cherry.gameObject.activeSelf);
        Assert.True(SoundManager.Instance.scoreCollect.isPlaying);

        // The door row is closed and its key is placed 0.8 ahead; picking the key up hides it,
        // plays the key sound and opens doorBlock to x 1.
        block.doorBlock.IsClosed = true;
        p = Host.Player.transform.position;
        block.door.position = new Vector3(p.x + Direction * 0.8f, p.y, 0);
        Host.Run("wait 0.4");
        Assert.False(block.door.gameObject.activeSelf);
        Assert.True(SoundManager.Instance.keyCollect.isPlaying);
        Assert.False(block.doorBlock.isClosed);
        Assert.Equal(1, block.doorBlock.platform.right.localPosition.x, 2);
        Assert.Empty(EngineHost.Errors);
    }
}
