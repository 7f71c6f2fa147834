/*
 * Pools apples by prefab index. Awake makes one empty list per prefab, AddAppleToLib hides an
 * apple under this object and stores it, and GetAppleFromLib reuses the last stored apple of that
 * index or else instantiates the prefab.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppleLib : MonoBehaviour
{
    [Tooltip("苹果预制件")]
    public List<GameObject> lstPreApples;

    private Dictionary<int, List<Apple>> dicAppleLib;
    private void Awake()
    {
        dicAppleLib = new Dictionary<int, List<Apple>>();
        for (int i = 0; i < lstPreApples.Count; i++)
        {
            dicAppleLib[i] = new List<Apple>();
        }
    }

    public void AddAppleToLib(Apple obj)
    {
        obj.transform.parent = transform;
        obj.gameObject.SetActive(false);
        // nID must be a prefab index, as GetAppleFromLib sets it, because lists exist only for
        // those indices.
        dicAppleLib[obj.nID].Add(obj);
    }

    public Apple GetAppleFromLib(int id, Transform parent)
    {
        Apple apple = null;
        if (dicAppleLib.ContainsKey(id) && dicAppleLib[id].Count > 0)
        {
            int count = dicAppleLib[id].Count;
            apple = dicAppleLib[id][count - 1];
            dicAppleLib[id].RemoveAt(count - 1);
            apple.transform.parent = parent;
            apple.gameObject.SetActive(true);
        }
        else if (id >= 0 && id < lstPreApples.Count)
        {
            GameObject go = Instantiate(lstPreApples[id], parent);
            apple = go.GetComponent<Apple>();
            apple.nID = id;
            apple.gameObject.SetActive(true);
        }
        // Null when nothing is stored for id and id is outside the prefab list.
        return apple;
    }
}
