/*
 * Pools knives by id. AddKnifeToLib strips a knife's body and pending invokes, resets its
 * transform under this object and deactivates it. GetKnifeFromLib takes the oldest pooled knife
 * with that id or instantiates the matching prefab, and returns null when no prefab has the id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace KnifeGo
{
    public class KnifeLib : MonoBehaviour
    {

        [Tooltip("飞刀预制件")]
        public List<Knife> lstPreClsKnives;  //各式各样的飞刀

        //飞刀库
        private Dictionary<int, List<Knife>> dicKnifeLib;


        private void Awake()
        {
            dicKnifeLib = new Dictionary<int, List<Knife>>();
        }

        /// <summary>
        /// 把飞刀加入库。
        /// </summary>
        /// <param name="obj">Object.</param>
        public void AddKnifeToLib(Knife obj)
        {
            obj.RemoveRig();
            obj.CancelInvoke();
            obj.transform.parent = this.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            obj.gameObject.SetActive(false);
            // Lists are created on demand, so a knife of any id can be pooled.
            if (!dicKnifeLib.ContainsKey(obj.nID))
            {
                dicKnifeLib[obj.nID] = new List<Knife>();
            }
            dicKnifeLib[obj.nID].Add(obj);
        }

        /// <summary>
        /// 根据Id从飞刀库里取出刀。如果没有，则制造一把。
        /// </summary>
        /// <returns>从飞刀库里取出或新制作的刀.</returns>
        /// <param name="id">飞刀Id</param>
        public Knife GetKnifeFromLib(int id, Transform parent)
        {
            Knife ret = null;
            if (dicKnifeLib.ContainsKey(id) && dicKnifeLib[id].Count > 0)
            {
                // Takes from the front, so knives are reused in the order they were pooled. A
                // knife from the pool comes back still inactive, unlike a new instance.
                ret = dicKnifeLib[id][0];
                dicKnifeLib[id].RemoveAt(0);
                ret.transform.parent = parent;
            }
            else
            {
                Knife clsKnife = lstPreClsKnives.Find(item => item.nID.Equals(id));
                if (clsKnife != null)
                {
                    GameObject g = Instantiate(clsKnife.gameObject, parent);
                    ret = g.GetComponent<Knife>();
                    // Writes the id onto the copy, so it returns to the same list later.
                    ret.nID = id;
                }
            }

            return ret;
        }
    }
}
