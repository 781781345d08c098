/*
 * Builds and animates one spiked platform made of a left and a right half, each holding two sprite
 * pieces with AttachSpike components and an optional third fist sprite. The halves sit mirrored
 * about the platform's centre at half the gap value each, and every gap change also switches the
 * pieces' shadows between a closed and an open look. AddSpikes measures the pieces and starts
 * InitSpike coroutines that lay rows of pooled spikes along them. RemoveSpikes hands those spikes
 * back to the same pooler, and AddSpikes only ever adds, so calling it again without RemoveSpikes
 * stacks new rows on the old. Door status is read from the SingleBlock on the parent, which the
 * door checks require.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Platform : MonoBehaviour
{
    #region Variables

    #region Sides

    /// <summary>
    /// The two halves: each needs at least two children, the spike-bearing pieces read at index 0
    /// and 1, and may have a third, the fist sprite.
    /// </summary>
    public Transform left;
    public Transform right;
    public Transform sideBox;
    MoveAnim moveAnim;
    /// <summary>
    /// Template spike: only its SpriteRenderer width is read, to size rows; the spikes actually
    /// placed come from SpikePooler.
    /// </summary>
    public GameObject spike;

    /// <summary>
    /// Shared by every Platform: a running total of spikes requested by InitSpike, only ever
    /// increased here.
    /// </summary>
    static int totalSpike;

    #endregion

    #region Map build

    /// <summary>
    /// Returned unchanged by GetFistCloseDistance; nothing in this class changes it.
    /// </summary>
    float normalCloseDistance = 0.161f;

    #endregion

    #endregion

    /// <summary>
    /// Unity calls this when the component loads or its inspector values change, so shadow scaling
    /// is refreshed after edits.
    /// </summary>
    void OnValidate()
    {
        SetScaleOfShadow();
    }

    public float GetFistCloseDistance()
    {
        return normalCloseDistance;
    }

    void Start()
    {
        moveAnim = MoveAnim.None;
        if (spike)
        {
        }
    }

    public void SetScaleOfShadow()
    {
        // Inactive platforms are skipped, so their shadows keep their previous scale.
        if (!gameObject.activeInHierarchy)
            return;
        left.GetChild(0).GetComponent<AttachSpike>().ScaleBlack();
        left.GetChild(1).GetComponent<AttachSpike>().ScaleBlack();
        right.GetChild(0).GetComponent<AttachSpike>().ScaleBlack();
        right.GetChild(1).GetComponent<AttachSpike>().ScaleBlack();
    }

    /// <summary>
    /// Chooses how InitSpike anchors a row; a Middle row on the right side takes its own offset
    /// path.
    /// </summary>
    enum Pivot
    {
        Middle,
        Left,
        Right
    }


    public void EnableFist(bool isFist)
    {
        // Door platforms never show fists; this also requires the parent to carry a SingleBlock.
        if (transform.parent.GetComponent<SingleBlock>().isDoor)
            return;
        if (isFist)
        {
            if (left.childCount >= 3)
            {
                left.GetChild(2).gameObject.SetActive(true);
            }

            if (right.childCount >= 3)
            {
                right.GetChild(2).gameObject.SetActive(true);
                // The right fist is mirrored when shown; hiding leaves flipX set.
                right.GetChild(2).GetComponent<SpriteRenderer>().flipX = true;
            }
        }
        else
        {
            if (left.childCount >= 3)
            {
                left.GetChild(2).gameObject.SetActive(false);
            }

            if (right.childCount >= 3)
            {
                right.GetChild(2).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Expects each half to have its pieces at child indices 0 and 1; the spikes are the pieces'
    /// children, as InitSpike parents them.
    /// </summary>
    public void RemoveSpikes()
    {
        // Each child is handed back to the pooler, which unparents it, so the loops count down.
        for (int i = left.GetChild(0).childCount - 1; i >= 0; i--)
        {
            SpikePooler.Instance.DestroyObjectPool(left.GetChild(0).GetChild(i).gameObject);
        }

        for (int i = left.GetChild(1).childCount - 1; i >= 0; i--)
        {
            SpikePooler.Instance.DestroyObjectPool(left.GetChild(1).GetChild(i).gameObject);
        }

        for (int i = right.GetChild(0).childCount - 1; i >= 0; i--)
        {
            SpikePooler.Instance.DestroyObjectPool(right.GetChild(0).GetChild(i).gameObject);
        }

        for (int i = right.GetChild(1).childCount - 1; i >= 0; i--)
        {
            SpikePooler.Instance.DestroyObjectPool(right.GetChild(1).GetChild(i).gameObject);
        }
    }

    public void AddSpikes()
    {
        // Widths come from renderer bounds, so they include every scale above the pieces.
        float sizeX = left.GetChild(0).GetComponent<SpriteRenderer>().bounds.size.x;
        float sizeX2 = left.GetChild(1).GetComponent<SpriteRenderer>().bounds.size.x;
        float empty = 0;
        bool isSeamless = false;

        if (transform.parent.GetComponent<SingleBlock>().isDoor)
        {
            empty = 0.2f;
        }

        empty = 0;

        // Seamless means the halves are under 0.02 apart, so the gap is closed, and the platform
        // is not a door; it shifts left rows by one step.
        if (Vector3.Distance(left.localPosition, right.localPosition) < 0.02)
        {
            if (!transform.parent.GetComponent<SingleBlock>().isDoor)
                isSeamless = true;
        }
        else
        {
        }

        // Pieces closer than one piece width plus 0.02 are treated as one strip: a single row
        // spanning both widths and both scales is parented to piece 0 with the wider noGap step.
        // Otherwise each piece gets its own row.
        if (Vector3.Distance(left.GetChild(0).localPosition, left.GetChild(1).localPosition) < (sizeX + 0.02f))
        {
            if (isSeamless)
            {
                StartCoroutine(InitSpike(left.GetChild(0).gameObject, sizeX + sizeX2,
                    left.GetChild(0).localScale.x + left.GetChild(1).localScale.x,
                    true, Pivot.Left, empty, true, true));
            }
            else
            {
                StartCoroutine(InitSpike(left.GetChild(0).gameObject, sizeX + sizeX2,
                    left.GetChild(0).localScale.x + left.GetChild(1).localScale.x,
                    true, Pivot.Left, empty, true));
            }
        }
        else
        {
            if (isSeamless)
            {
                StartCoroutine(InitSpike(left.GetChild(0).gameObject, sizeX, left.GetChild(0).localScale.x, true,
                    Pivot.Left));
                StartCoroutine(InitSpike(left.GetChild(1).gameObject, sizeX2, left.GetChild(1).localScale.x, true,
                    Pivot.Left));
            }
            else
            {
                StartCoroutine(InitSpike(left.GetChild(0).gameObject, sizeX, left.GetChild(0).localScale.x, true,
                    Pivot.Middle));
                StartCoroutine(InitSpike(left.GetChild(1).gameObject, sizeX2, left.GetChild(1).localScale.x, true,
                    Pivot.Middle));
            }
        }

        // The right half repeats the measuring with its own pieces; its rows count rightward
        // instead of leftward.
        sizeX = right.GetChild(0).GetComponent<SpriteRenderer>().bounds.size.x;
        sizeX2 = right.GetChild(1).GetComponent<SpriteRenderer>().bounds.size.x;

        if (Vector3.Distance(right.GetChild(0).localPosition, right.GetChild(1).localPosition) < (sizeX + 0.02f))
        {
            empty = 0;
        }
        else
        {
        }

        if (Vector3.Distance(right.GetChild(0).localPosition, right.GetChild(1).localPosition) < (sizeX + 0.02f))
        {
            if (!isSeamless)
            {
                StartCoroutine(InitSpike(right.GetChild(0).gameObject, sizeX + sizeX2,
                    right.GetChild(0).localScale.x + right.GetChild(1).localScale.x,
                    false, Pivot.Right, empty, true, false));
            }
            else
            {
                StartCoroutine(InitSpike(right.GetChild(0).gameObject, sizeX + sizeX2,
                    right.GetChild(0).localScale.x + right.GetChild(1).localScale.x,
                    false, Pivot.Right, empty, true));
            }
        }
        else
        {
            if (isSeamless)
            {
                StartCoroutine(InitSpike(right.GetChild(0).gameObject, sizeX, right.GetChild(0).localScale.x, false,
                    Pivot.Right));
                StartCoroutine(InitSpike(right.GetChild(1).gameObject, sizeX2, right.GetChild(1).localScale.x, false,
                    Pivot.Right));
            }
            else
            {
                StartCoroutine(InitSpike(right.GetChild(0).gameObject, sizeX, right.GetChild(0).localScale.x, false,
                    Pivot.Middle));
                StartCoroutine(InitSpike(right.GetChild(1).gameObject, sizeX2, right.GetChild(1).localScale.x, false,
                    Pivot.Middle));
            }
        }
    }

    /// <summary>
    /// Coroutine that fills one sprite piece with objectCount pooled spikes at y = -0.6 in the
    /// piece's local space, tinted by door state. The step is twice the template spike width, four
    /// times with noGap; positions halve it and divide by scaleX, so local spacing is spikeWidth /
    /// scaleX, or twice that with noGap. Left rows count down from offset, right rows count up.
    /// </summary>
    IEnumerator InitSpike(GameObject sprite, float sizeX, float scaleX, bool onLeft = true, Pivot pivot = Pivot.Middle,
        float empty = 0.25f, bool noGap = false, bool isSeamless = false)
    {
        // Defers spawning to the end of the current frame, after the rest of this frame's work has
        // run.
        yield return new WaitForEndOfFrame();
        // Truncates: a 1.0 wide piece with 0.25 wide spikes gets 4, a 0.9 wide one gets 3.
        int objectCount = (int) (sizeX / spike.GetComponent<SpriteRenderer>().bounds.size.x);
        float offset = sizeX - spike.GetComponent<SpriteRenderer>().bounds.size.x * 2;
        float width = spike.GetComponent<SpriteRenderer>().bounds.size.x * 2;
        if (noGap)
        {
            width *= 2;
        }

        // Example, spike width 0.25, sizeX 1, noGap off: offset 0.5, width 0.5, objectCount 4,
        // maxX = 0.5 + 2 - 2 + 0.25 = 0.75, minX = 0.75, so offset becomes -0.25 for every pivot.
        var maxX = offset + objectCount * width - sizeX * 2 + width * 0.5f;
        var minX = offset + width * 0.5f;
        offset = (minX + maxX) * 0.5f - sizeX;


        if (pivot == Pivot.Middle)
        {
            offset = (minX + maxX) * 0.5f - sizeX;
        }
        else if (pivot == Pivot.Left)
        {
            offset = minX - sizeX;
        }
        else
        {
            offset = minX - sizeX;
        }

        // A Middle right row starts from minX - sizeX and shifts by sizeX minus half the row
        // length; in the example that is -0.25 + (-1 + 1) = -0.25, so with scaleX 1 the right
        // spikes land at 0.125, 0.375, 0.625 and 0.875, mirroring the left row's -0.125 to -0.875.
        if (pivot == Pivot.Middle)
        {
            if (!onLeft)
            {
                offset = minX - sizeX;
                offset += -objectCount * width * 0.5f + sizeX;
            }
            else
            {
            }
        }

        // Seamless left rows move one full step further left, which after halving is one spike
        // width at scaleX 1.
        if (onLeft)
        {
            if (isSeamless)
                offset -= width;
        }

        totalSpike += objectCount;

        for (int i = 0; i < objectCount; i++)
        {
            GameObject temp = SpikePooler.Instance.GetObject();
            temp.transform.SetParent(sprite.transform);
            if (onLeft)
            {
                temp.transform.localPosition = new Vector3((offset - i * width) * 1 / scaleX * 0.5f - empty,
                    -0.6f, 0);
            }
            else
            {
                temp.transform.localPosition = new Vector3(
                    (offset + i * width + width) * 1 / scaleX * 0.5f + empty, -0.6f,
                    0);
            }

            // Door spikes take LevelBlock.DoorColor with alpha forced to 1, others are opaque
            // black; pooled spikes are recoloured on every placement, so reuse carries no old
            // tint.
            if (transform.parent.GetComponent<SingleBlock>().isDoor)
            {
                temp.GetComponent<SpriteRenderer>().color = new Color(LevelBlock.DoorColor.r, LevelBlock.DoorColor.g,
                    LevelBlock.DoorColor.b, 1f);
            }
            else
            {
                temp.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 1);
            }
        }
    }

    /// <summary>
    /// Applies Manage.levelColor, made opaque, to every piece of both halves when its alpha is
    /// above zero and isDoor is false; otherwise nothing changes. Right is indexed by left's child
    /// count, so it needs at least as many children.
    /// </summary>
    public void ColorIt(bool isDoor, Color color)
    {
        for (int i = 0; i < left.childCount; i++)
        {
            if (Manage.levelColor.a > 0 && !isDoor)
            {
                left.GetChild(i).GetComponent<SpriteRenderer>().color = new Color(Manage.levelColor.r,
                    Manage.levelColor.g,
                    Manage.levelColor.b, 1);
                right.GetChild(i).GetComponent<SpriteRenderer>().color = new Color(Manage.levelColor.r,
                    Manage.levelColor.g, Manage.levelColor.b, 1);
            }
            else
            {
            }
        }
    }

    enum MoveAnim
    {
        None,
        MoveOut,
        MoveIn
    }

    /// <summary>
    /// Snaps both halves to plus and minus value/2 on x, keeping y and zeroing z; value 0 closes
    /// the gap. Positions are always set, but shadows are only switched while the object is active.
    /// </summary>
    public void CloseGap(float value = 0)
    {
        left.localPosition = new Vector3(-value * 0.5f, left.localPosition.y, 0);
        right.localPosition = new Vector3(value * 0.5f, right.localPosition.y, 0);
        if (!gameObject.activeInHierarchy)
            return;
        if (value == 0)
        {
            left.GetChild(0).GetComponent<AttachSpike>().ShadowInClose();
            left.GetChild(1).GetComponent<AttachSpike>().ShadowInClose();
            right.GetChild(0).GetComponent<AttachSpike>().ShadowInClose();
            right.GetChild(1).GetComponent<AttachSpike>().ShadowInClose();
        }
        else
        {
            left.GetChild(0).GetComponent<AttachSpike>().ShadowInGap();
            left.GetChild(1).GetComponent<AttachSpike>().ShadowInGap();
            right.GetChild(0).GetComponent<AttachSpike>().ShadowInGap();
            right.GetChild(1).GetComponent<AttachSpike>().ShadowInGap();
        }
    }

    /// <summary>
    /// Same instant move as CloseGap, but switches shadows even on inactive objects.
    /// </summary>
    public void MakeQuickGap(float gapValue)
    {
        left.localPosition = new Vector3(-gapValue * 0.5f, left.localPosition.y, 0);
        right.localPosition = new Vector3(gapValue * 0.5f, right.localPosition.y, 0);
        if (gapValue == 0)
        {
            left.GetChild(0).GetComponent<AttachSpike>().ShadowInClose();
            left.GetChild(1).GetComponent<AttachSpike>().ShadowInClose();
            right.GetChild(0).GetComponent<AttachSpike>().ShadowInClose();
            right.GetChild(1).GetComponent<AttachSpike>().ShadowInClose();
        }
        else
        {
            left.GetChild(0).GetComponent<AttachSpike>().ShadowInGap();
            left.GetChild(1).GetComponent<AttachSpike>().ShadowInGap();
            right.GetChild(0).GetComponent<AttachSpike>().ShadowInGap();
            right.GetChild(1).GetComponent<AttachSpike>().ShadowInGap();
        }
    }

    /// <summary>
    /// Moves both halves over 0.15: the left move runs unawaited while the coroutine waits on the
    /// right one with the same time, so the sound plays after both. Gaps under 0.8, such as 0.5,
    /// play the close sound; 0.8 and above, such as 1.2, play the open sound.
    /// </summary>
    IEnumerator MakeGapCR(float gapValue)
    {
        StartCoroutine(Action.MoveTo(left.gameObject,
            new Vector3(-gapValue * 0.5f, left.localPosition.y, 0), 0.15f));
        yield return StartCoroutine(Action.MoveTo(right.gameObject,
            new Vector3(gapValue * 0.5f, right.localPosition.y, 0), 0.15f)
        );
        if (gapValue < 0.8)
        {
            SoundManager.Instance.PlayDoorCloseSound();
        }
        else
        {
            SoundManager.Instance.PlayDoorOpenSound();
        }
    }

    /// <summary>
    /// To make gaps
    /// </summary>
    public void MakeGap(float gapValue = 0)
    {
        // Zero snaps shut at once; any other value, negative included, animates through MakeGapCR.
        if (gapValue == 0)
        {
            left.localPosition = new Vector3(-gapValue * 0.5f, left.localPosition.y, 0);
            right.localPosition = new Vector3(gapValue * 0.5f, right.localPosition.y, 0);
        }
        else
        {
            StartCoroutine(MakeGapCR(gapValue));
        }


        // Shadows switch immediately, so during an animated opening they show the gap look before
        // the halves arrive.
        if (gapValue == 0)
        {
            left.GetChild(0).GetComponent<AttachSpike>().ShadowInClose();
            left.GetChild(1).GetComponent<AttachSpike>().ShadowInClose();
            right.GetChild(0).GetComponent<AttachSpike>().ShadowInClose();
            right.GetChild(1).GetComponent<AttachSpike>().ShadowInClose();
        }
        else
        {
            left.GetChild(0).GetComponent<AttachSpike>().ShadowInGap();
            left.GetChild(1).GetComponent<AttachSpike>().ShadowInGap();
            right.GetChild(0).GetComponent<AttachSpike>().ShadowInGap();
            right.GetChild(1).GetComponent<AttachSpike>().ShadowInGap();
        }
    }

    /// <summary>
    /// Must be run with StartCoroutine: marks the platform as moving out, waits wait seconds, then
    /// sends the halves to x = -3.8 - gapValue and 3.8 + gapValue. delay goes to Action.MoveTo in
    /// the slot MakeGapCR fills with 0.15, and the coroutine ends without waiting for the moves.
    /// </summary>
    public IEnumerator MoveMoutAnim(float delay = 0, float gapValue = 0, float wait = 0.5f)
    {
        moveAnim = MoveAnim.MoveOut;
        yield return new WaitForSeconds(wait);
        StartCoroutine(Action.MoveTo(left.gameObject,
            new Vector3(-3.8f - gapValue, left.localPosition.y, 0),
            delay));
        StartCoroutine(Action.MoveTo(right.gameObject, new Vector3(3.8f + gapValue, right.localPosition.y, 0), delay)
        );
    }
}
