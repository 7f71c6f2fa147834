/*
 * Pools apples by prefab index. A returned apple is hidden under this object in a per-index list,
 * and a request pops the most recently returned one or else instantiates a new one from the
 * matching prefab.
 */
using System.Collections.Generic;
using UnityEngine;

namespace KnifeGo
{
    public class AppleLib:MonoBehaviour
    {
        [Tooltip("苹果预制件")]
        public List<GameObject> lstPreApples;
        Dictionary<int, List<Apple>> dicAppleLib = null;

        void Awake()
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
            // nID must be one of the indices created in Awake, or the dictionary lookup throws.
            dicAppleLib[obj.nID].Add(obj);
        }
        public Apple GetAppleFromLib(int id, Transform parent)
        {
            Apple a = null;
            if (dicAppleLib.ContainsKey(id) && dicAppleLib[id].Count > 0)
            {
                int last = dicAppleLib[id].Count;
                a = dicAppleLib[id][last-1];
                dicAppleLib[id].RemoveAt(last - 1);
                a.transform.parent = parent;
                a.gameObject.SetActive(true);
            }else
            {
                // An id outside the prefab list yields null. A new apple gets nID set so that it
                // goes back to the right list.
                if (id >= 0 && id < lstPreApples.Count)
                {
                    GameObject goApple = Instantiate(lstPreApples[id], parent);
                    a = goApple.GetComponent<Apple>();
                    a.nID = id;
                    a.gameObject.SetActive(true);
                }
            }
            return a;
        }
    }
}
