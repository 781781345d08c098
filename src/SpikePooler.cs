/*
 * Keeps a pool of spike instances. The first component to start creates 500 copies of spike up
 * front. GetObject hands one out, making a new one when the list is empty, and DestroyObjectPool
 * takes it back deactivated. The static counter keeps spike names unique across pools.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpikePooler : MonoBehaviour {
    static int counter;
    public static SpikePooler Instance=null;
    public GameObject spike;
    public List<GameObject> list;

    void Awake(){
    }
    void Start () 
	{
	    if (!Instance)
	    {
            Debug.Log("Awake called");
            Instance = this;
            PoolSystem(500, spike);
	    }
    }

    public void PoolSystem(int size, GameObject prefab)
    {
        list = new List<GameObject>();
        for (int i = 0; i < size; i++)
        {
            GameObject instance = Instantiate(prefab);
            list.Add(instance);
            instance.name = "spike-" + i;
        }
        counter += list.Count;
    }

    public GameObject GetObject()
    {
        // Pooled spikes are taken from the front, activated and parented here; a new spike made
        // when the list is empty stays unparented.
        if(list.Count > 0)
        {
            GameObject ob = list[0];
            list.RemoveAt(0);
            ob.SetActive(true);
            ob.transform.parent = this.transform;
            ob.transform.localScale = spike.transform.localScale;
            return ob;
        }
        GameObject temp = Instantiate(spike);
        temp.name = "spike-" + counter;
        counter += 1;
        temp.transform.localScale = spike.transform.localScale;
        return temp;
    }
    public void DestroyObjectPool(GameObject obj)
    {
        obj.transform.parent = null;
        list.Add(obj);
        obj.SetActive(false);
    }

    public void ClearPool()
    {
        for (int i = list.Count - 1; i >= 0; i--)
        {
            GameObject ob = list[i];
            list.RemoveAt(i);
            GameObject.Destroy(ob);
        }
        // The list is null after this, so PoolSystem must run again before GetObject or
        // DestroyObjectPool is called. Spikes currently handed out are not destroyed.
        list = null;
    }
}
