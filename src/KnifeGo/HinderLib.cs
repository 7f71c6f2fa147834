/*
 * Pools obstacles by id. InitMe must run first, because it creates an empty list for each prefab
 * id in lstPreHinder. GetHinderFromLib takes a pooled obstacle or instantiates the matching
 * prefab, and records every obstacle it hands out in lstHinder. Clear returns all recorded
 * obstacles to the pool, deactivated and parented under this object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace KnifeGo
{
    public class HinderLib : MonoBehaviour
    {

        [Tooltip("障碍预制件")]
        public List<HinderBase> lstPreHinder;  //各式各样的障碍

        private Dictionary<int, List<HinderBase>> dicHinderLib;



        /// <summary>
        /// Holds every obstacle handed out since the last Clear, whether it came from the pool or
        /// was newly made.
        /// </summary>
        List<HinderBase> lstHinder;

        /// <summary>
        /// 初始化。
        /// </summary>

        public void InitMe()
        {
            dicHinderLib = new Dictionary<int, List<HinderBase>>();
            lstPreHinder.ForEach((item) =>
            {
                // Prefabs with the same id share one list, because a later entry replaces the
                // earlier empty list.
                dicHinderLib[item.nID] = new List<HinderBase>();
            });
            lstHinder = new List<HinderBase>();
        }

        /// <summary>
        /// 把障碍加入库。
        /// </summary>
        /// <param name="obj">Object.</param>
        public void AddHinderToLib(HinderBase obj)
        {
            obj.transform.parent = this.transform;
            obj.gameObject.SetActive(false);
            // The id must be one InitMe created. An unknown id throws KeyNotFoundException from
            // the dictionary indexer.
            dicHinderLib[obj.nID].Add(obj);
        }

        /// <summary>
        /// 根据Id从障碍库里取出障碍。如果没有，则制造一个。
        /// </summary>
        /// <returns>从障碍库里取出或新制作的障碍.</returns>
        /// <param name="id">障碍Id</param>
        public HinderBase GetHinderFromLib(int id, Transform parent)
        {
            HinderBase ret = null;
            if (dicHinderLib.ContainsKey(id) && dicHinderLib[id].Count > 0)
            {
                // Takes from the end, so RemoveAt does not shift the rest of the list.
                int nLastIndex = dicHinderLib[id].Count - 1;
                ret = dicHinderLib[id][nLastIndex];
                dicHinderLib[id].RemoveAt(nLastIndex);
                ret.transform.parent = parent;
                ret.gameObject.SetActive(true);
            }
            else if (id >= 0 && id < lstPreHinder.Count)
            {
                HinderBase clsHinder = lstPreHinder.Find(item => item.nID.Equals(id));
                if (clsHinder != null)
                {
                    GameObject g = Instantiate(clsHinder.gameObject, parent);
                    ret = g.GetComponent<HinderBase>();
                    g.SetActive(true);
                }
            }

            if (ret != null)
            {
                lstHinder.Add(ret);
            }
            return ret;
        }

        public void Clear()
        {
            // Only Clear puts handed-out obstacles back. Until then they stay outside the pool,
            // even when hidden.
            lstHinder.ForEach(item => AddHinderToLib(item));
            lstHinder.Clear();
        }

        public void DoFly(HinderBase[] hbs)
        {
            for (int i = 0; i < hbs.Length; i++)
            {
                hbs[i].DoFly();
            }
        }

    }
}
