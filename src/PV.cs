using UnityEngine;

/// <summary>
/// Shared values, so animations do not allocate them each time.
/// </summary>
public class PV
{
    public static Vector3 VECTOR_0 = Vector3.zero;
    public static Vector3 VECTOR_1 = Vector3.one;

    /// <summary>
    /// The overshoot of the popup zoom.
    /// </summary>
    public static Vector3 VECTOR_1_P3 = new Vector3(1.3f, 1.3f, 1f);

    public static WaitForSeconds WAIT_FOR_P2 = new WaitForSeconds(0.2f);
}
