/*
 * Returns the direct children of a GameObject whose tag equals the given one. Grandchildren are
 * not searched, and when nothing matches the result is an empty array.
 */
using UnityEngine;
using System.Linq;

public class GameManager : MonoBehaviour {

    public static GameObject[]FindGameObjectsWithTagInChild(GameObject parentGameObject, string tag)
    {
        var children = from child in parentGameObject.transform.Cast<Transform>() where child.gameObject.tag == tag select child;
        return (from child in children select child.gameObject).ToArray();
    }
}
