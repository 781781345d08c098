using UnityEngine;

/// <summary>
/// Sits on each edge piece of a platform half and keeps the piece's black shadow, a sibling under
/// the same half, in step with it.
/// </summary>
public class AttachSpike : MonoBehaviour
{
    public Transform black;

    /// <summary>
    /// The shadow takes the piece's x position and width, keeping its own height.
    /// </summary>
    public void ScaleBlack()
    {
        black.localPosition = new Vector3(transform.localPosition.x, black.localPosition.y, black.localPosition.z);
        black.localScale = new Vector3(transform.localScale.x, black.localScale.y, black.localScale.z);
    }

    /// <summary>
    /// The halves stand apart, so the shadow shows.
    /// </summary>
    public void ShadowInGap()
    {
        black.gameObject.SetActive(true);
    }

    /// <summary>
    /// The halves meet, so the shadow hides.
    /// </summary>
    public void ShadowInClose()
    {
        black.gameObject.SetActive(false);
    }
}
