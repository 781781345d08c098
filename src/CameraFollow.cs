using UnityEngine;

/// <summary>
/// Sits on the camera and keeps its height difference to the player, moving up only.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    public Transform player;
    float offset;

    void Start()
    {
        offset = transform.localPosition.y - player.position.y;
    }

    void LateUpdate()
    {
        float y = player.position.y + offset;
        if (y > transform.localPosition.y)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z);
        }
    }
}
