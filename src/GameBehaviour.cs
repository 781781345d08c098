using UnityEngine;
using System.Collections.Generic;

public class GameBehaviour : MonoBehaviour
{
    /// <summary>
    /// A random index below max that is not yet in used, remembered in used; once every index has
    /// been given, used starts over.
    /// </summary>
    public static int UniqueRandomNumber(int max, List<int> used)
    {
        if (used.Count >= max)
        {
            used.Clear();
        }

        int number = Random.Range(0, max);
        while (used.Contains(number))
        {
            number = Random.Range(0, max);
        }
        used.Add(number);
        return number;
    }
}
