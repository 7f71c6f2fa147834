/*
 * Sets up and tears down the target circle for each stage. CreateRandomPos builds a ring of slot
 * transforms around the circle, and lstPosUsed lists the slot indexes still free. InitMe picks a
 * boss avatar, a boss sprite or a normal sprite, then hands SetKnife, SetHinder and
 * HinderCreateEnd to CircleRun, and those callbacks use up the free slots. Cracks and explosions
 * are instantiated under transCrack and destroyed by ClearCircleSpin. PlayExplode ends the circle:
 * it turns off the collider, runs the boss or normal break effect and sends the hinders flying.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace KnifeGo
{
    public class CircleSpin : MonoBehaviour
    {
        [Header("Variables")]
        public Animator aniCircle;
        public Transform transApples;
        public Transform transKnives;
        public Transform transRandomPoints;
        public Transform transFirstPos;
        public int RandomPosNum = 20;
        /// <summary>
        /// Index into lstSptNormals and lstTextureNormals for the current normal circle, or -1 when
        /// the current circle is a boss; InitMe reads the previous value to decide whether to reuse
        /// the sprite.
        /// </summary>
        private int nNormalTargetIdx = -1;

        [Header("Circles")]
        public ParticleSystem parCircle;
        public Transform transCrack;
        public GameObject preCrack;
        List<Crack> lstCrack;
        public GameObject preExplosion;
        List<GameObject> lstExplosion;

        public Color cDefaultKilledColor;
        public Material matNormal;
        public List<Sprite> lstSptNormals;
        public List<Texture2D> lstTextureNormals;
        public List<BossAvatar> lstBossAvatars;

        public List<ParticleSystem> Explode;

        /// <summary>
        /// Slot transforms around the circle; index 0 is transFirstPos itself, the rest are created
        /// once and kept for reuse.
        /// </summary>
        private List<Transform> lstRandomPos;
        /// <summary>
        /// Indexes into lstRandomPos of slots that no knife or hinder has taken yet; each placement
        /// removes its index.
        /// </summary>
        private List<int> lstPosUsed;


        SpriteRenderer sptCircle;
        CircleRun clsCircleRun;

        bool isBoss;
        Color keyColor;


        [HideInInspector]
        public bool isAdminTest;

        private void Awake()
        {
            DoInit();
        }

        CircleCollider2D colCircle;
        /// <summary>
        /// Lets InitMe and InitMeByTestLvScript cache the components themselves if they run before
        /// Awake.
        /// </summary>
        bool isReady;
        private void DoInit()
        {
            colCircle = GetComponent<CircleCollider2D>();
            sptCircle = GetComponent<SpriteRenderer>();
            clsCircleRun = GetComponent<CircleRun>();
            isReady = true;
        }

        /// <summary>
        /// Creates the slots only on the first call, then on every call refills the free list with
        /// 0..Count-1, so each stage starts with every slot free.
        /// </summary>
        private void CreateRandomPos()
        {
            if (lstRandomPos == null)
            {
                lstRandomPos = new List<Transform>();
                lstRandomPos.Add(transFirstPos);
                // Example: RandomPosNum 20 gives a step of -18 degrees, so slot i is transFirstPos
                // rotated -18*i degrees around the circle centre on the z axis, evenly spaced over
                // the full turn.
                float f360split = -360f / RandomPosNum;
                for (int i = 1; i < RandomPosNum; i++)
                {
                    GameObject go = new GameObject("RandomPos");
                    go.transform.parent = transRandomPoints;
                    go.transform.position = transFirstPos.position;
                    go.transform.rotation = transFirstPos.rotation;
                    go.transform.RotateAround(transform.position, Vector3.forward, f360split * i);
                    lstRandomPos.Add(go.transform);
                }
                lstPosUsed = new List<int>();
            }
            lstPosUsed.Clear();
            for (int i = 0; i < lstRandomPos.Count; i++)
            {
                lstPosUsed.Add(i);
            }
        }

        /// <summary>
        /// Clears cracks and explosions first, then disables the collider so later knives no longer
        /// register on the circle.
        /// </summary>
        public void PlayExplode()
        {
            ClearCircleSpin();
            colCircle.enabled = false;
            transCrack.gameObject.SetActive(false);

            // Bosses burst into particles tinted with the stage key colour and hide every avatar;
            // normal circles run TrunkExplode and play a sound instead.
            if (isBoss)
            {
                sptCircle.enabled = false;
                var main = parCircle.main;
                main.startColor = keyColor;
                parCircle.Emit(38);
                lstBossAvatars.ForEach((item)=>
                {
                    item.gameObject.SetActive(false);
                });

            }
            else
            {
                sptCircle.enabled = false;
                StartCoroutine(TrunkExplode());
                GameManager.Inst.PlaySnd(3);

            }
            // Every hinder under transApples, knives included if they carry HinderBase, is handed
            // to the hinder library to fly off.
            GameManager.Inst.clsHinderLib.DoFly(transApples.GetComponentsInChildren<HinderBase>());
        }


        /// <summary>
        /// Sets the shared matNormal texture to match the current normal sprite, so its pieces look
        /// like it, then fires one particle from each Explode system 0.01 s apart.
        /// </summary>
        private IEnumerator TrunkExplode()
        {
            if (nNormalTargetIdx != -1)
            {
                matNormal.SetTexture("_MainTex", lstTextureNormals[nNormalTargetIdx]);
            }
            for (int i = 0; i < Explode.Count; i++)
            {
                Explode[i].Emit(1);

                yield return new WaitForSeconds(0.01f);
            }
        }


        /// <summary>
        /// Stage number from the last InitMe; AddRandomHinder adds extra hinders only from stage 10
        /// on.
        /// </summary>
        int nCurStage;

        /// <summary>
        /// Stage 0 empties the hinder ID cache. The previous normal index is saved in nTargetIdx
        /// and the field is reset to -1, so it ends up -1 unless a normal sprite is chosen below.
        /// keycs must hold at least four colours on the boss paths, because keycs[3] is read.
        /// </summary>
        public void InitMe(int cbossid, Sprite bossimg, Color[] keycs, int stage, string s, float drate)
        {
            nCurStage = stage;
            if (stage == 0)
            {
                ClearHinderCache();
            }
            int nTargetIdx = nNormalTargetIdx;
            nNormalTargetIdx = -1;

            if (!isReady)
            {
                DoInit();
            }

            ClearCircleSpin();
            transCrack.gameObject.SetActive(true);
            CreateRandomPos();
            isAdminTest = false;
            colCircle.enabled = true;
            lstBossAvatars.ForEach((item) =>
            {
                item.gameObject.SetActive(false);
            });
            aniCircle.SetTrigger("OnEnter");
            GameManager.Inst.PlaySnd(6);//创建圆行
            // IDs of 10000 and up use the circle sprite; lower IDs index lstBossAvatars directly,
            // so they must be valid indexes into that list.
            if (cbossid >= 10000)
            {
                sptCircle.enabled = true;
                int mod = stage % 5;
                // Every fifth stage (4, 9, 14, ...) shows the boss image given by the caller.
                if (mod == 4)
                {
                    sptCircle.sprite = bossimg;
                    keyColor = keycs[3];
                    isBoss = true;
                }
                else
                {
                    // The normal sprite carries over until a stage divisible by 5 or a stage after
                    // a boss. Example: stages 0 to 3 use sprite 0, stage 4 is a boss, stage 5
                    // picks a random sprite, and stages 6 to 8 reuse it.
                    if (mod == 0 || nTargetIdx == -1)
                    {
                        if (stage == 0)
                        {
                            nTargetIdx = 0;
                        }
                        else
                        {
                            nTargetIdx = Random.Range(0, lstSptNormals.Count);
                        }
                    }
                    nNormalTargetIdx = nTargetIdx;
                    sptCircle.sprite = lstSptNormals[nNormalTargetIdx];

                    isBoss = false;
                    keyColor = cDefaultKilledColor;
                }


            }
            else
            {
                // Avatar bosses hide the circle sprite and show the chosen avatar, coloured with
                // keycs.
                isBoss = true;
                sptCircle.enabled = false;
                lstBossAvatars[cbossid].SetKeyColor(keycs);
                lstBossAvatars[cbossid].gameObject.SetActive(true);
                keyColor = keycs[3];


            }

            // Old hinders are cleared before CircleRun gets the callbacks. Those callbacks take
            // slots from the free list that CreateRandomPos refilled above, so that call has to
            // come first.
            ClearHinder();
            clsCircleRun.RunLan(drate, s, SetKnife, SetHinder, HinderCreateEnd);
        }

        /// <summary>
        /// Test-level setup: clears the hinder cache on every call, marks isAdminTest, always uses
        /// a random classic boss sprite and key colour, and runs the script at rate 1.
        /// </summary>
        public void InitMeByTestLvScript(string s)
        {
            ClearHinderCache();

            if (!isReady)
            {
                DoInit();
            }

            ClearCircleSpin();
            transCrack.gameObject.SetActive(true);
            CreateRandomPos();
            isAdminTest = true;
            colCircle.enabled = true;
            lstBossAvatars.ForEach((item) =>
            {
                item.gameObject.SetActive(false);
            });
            aniCircle.SetTrigger("OnEnter");
            GameManager.Inst.PlaySnd(6);//创建圆行
            sptCircle.enabled = true;

            int bossid = GameManager.Inst.clsDBTabs.GetClassicBossRandomID(false);
            sptCircle.sprite = GameManager.Inst.clsDBTabs.GetBossSprite(bossid);
            keyColor = GameManager.Inst.clsDBTabs.GetBossKeyColor(bossid);
            isBoss = true;

            ClearHinder();
            clsCircleRun.RunLan(1f, s, SetKnife, SetHinder, HinderCreateEnd);
        }



        #region Hinder

        /// <summary>
        /// Distinct hinder IDs placed through SetHinder since the last cache clear; AddRandomHinder
        /// draws its extra hinders from here.
        /// </summary>
        List<int> lstHinderIDCache;


        private void ClearHinderCache()
        {
            if (lstHinderIDCache == null)
            {
                lstHinderIDCache = new List<int>();
            }
            lstHinderIDCache.Clear();
        }

        private void TryAddHinderIDToCache(int hid)
        {
            // IDs 0 and 4 are never cached, so they are never added as random extras.
            if (hid == 0 || hid == 4)
                return;
            if (lstHinderIDCache == null)
            {
                lstHinderIDCache = new List<int>();
            }

            // Adds the ID only if it is not already present, so the list has no duplicates.
            int idx = lstHinderIDCache.FindIndex((item) =>
            {
                return item.Equals(hid);
            });
            if (idx == -1)
            {
                lstHinderIDCache.Add(hid);
            }

        }

        /// <summary>
        /// Runs only when GameManager.nBossID is at least 1000 and the stage is at least 10.
        /// </summary>
        private void AddRandomHinder()
        {
            if (GameManager.Inst.nBossID < 1000 || nCurStage < 10)
                return;

            if ((lstHinderIDCache != null) && lstHinderIDCache.Count > 0)
            {
                // The integer Random.Range excludes its upper bound, so hinderCnt is 0 or 1: at
                // most one extra hinder, with about an even chance.
                int hinderCnt = Random.Range(0, 2);
                if (hinderCnt > 0)
                {
                    int repos = 0;
                    for (int i = 0; i < hinderCnt; i++)
                    {
                        if (lstPosUsed.Count > 0)
                        {
                            repos = Random.Range(0, lstPosUsed.Count);
                            // Puts a random cached hinder ID on a random free slot, then frees
                            // that slot index from the list.
                            CreateHinderAtPos(lstPosUsed[repos], lstHinderIDCache[Random.Range(0, lstHinderIDCache.Count)]);
                            lstPosUsed.RemoveAt(repos);
                        }
                    }
                }
            }
        }





        #endregion









        public void OnCircleAniReady()
        {
            aniCircle.SetTrigger("OnReady");
        }


        /// <summary>
        /// With rand, n is a count: up to n knives go on random free slots, and placing stops early
        /// when the slots run out. Without rand, or when no slot is free, n is a slot index, and
        /// the knife is placed only if that slot is still free.
        /// </summary>
        public void SetKnife(int n, bool rand)
        {
            if (rand && lstPosUsed.Count > 0)
            {
                int repos = 0;
                for (int i = 0; i < n && lstPosUsed.Count > 0; i++)
                {
                    repos = Random.Range(0, lstPosUsed.Count);
                    CreateKnifeAtPos(lstPosUsed[repos]);
                    lstPosUsed.RemoveAt(repos);
                }
            }
            else
            {
                for (int i = 0; i < lstPosUsed.Count; i++)
                {
                    if (lstPosUsed[i] == n)
                    {
                        CreateKnifeAtPos(n);
                        lstPosUsed.RemoveAt(i);
                        break;
                    }
                }
            }
        }



        /// <summary>
        /// Same slot rules as SetKnife, using hinder ID hindid; each hinder that is placed also
        /// records its ID for random extras.
        /// </summary>
        public void SetHinder(int hindid, int n, bool rand)
        {
            if (rand && lstPosUsed.Count > 0)
            {
                int repos = 0;
                for (int i = 0; i < n && lstPosUsed.Count > 0; i++)
                {
                    repos = Random.Range(0, lstPosUsed.Count);
                    CreateHinderAtPos(lstPosUsed[repos], hindid);
                    lstPosUsed.RemoveAt(repos);
                    TryAddHinderIDToCache(hindid);

                }
            }
            else
            {
                for (int i = 0; i < lstPosUsed.Count; i++)
                {
                    if (lstPosUsed[i] == n)
                    {
                        CreateHinderAtPos(n, hindid);
                        lstPosUsed.RemoveAt(i);
                        TryAddHinderIDToCache(hindid);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Passed to CircleRun as the end callback; may add one random hinder to the slots still
        /// free.
        /// </summary>
        private void HinderCreateEnd()
        {
            AddRandomHinder();
        }

        private void ClearHinder()
        {
            GameManager.Inst.clsHinderLib.Clear();
        }

        /// <summary>
        /// Hinders are parented under transApples. If the library returns null, nothing is placed,
        /// but the caller still removes the slot.
        /// </summary>
        private void CreateHinderAtPos(int posidx, int hinderid)
        {
            HinderBase hb = GameManager.Inst.clsHinderLib.GetHinderFromLib(hinderid, transApples);
            if (hb != null)
            {
                // Hinder ID 0 keeps the slot's x and y and gets z -2; all others take the slot
                // position as it is.
                if (hinderid == 0)
                {
                    hb.transform.position = new Vector3(lstRandomPos[posidx].position.x, lstRandomPos[posidx].position.y, -2);
                }
                else
                {
                    hb.transform.position = lstRandomPos[posidx].position;
                }
                hb.transform.localScale = Vector3.one;
                // Copies the slot rotation so the hinder sits at the same angle as a knife in that
                // slot would.
                hb.transform.rotation = lstRandomPos[posidx].rotation;
                hb.InitMe();
            }
        }

        private void CreateKnifeAtPos(int idx)
        {
            // Passes the slot's local position together with its parent transRandomPoints and the
            // knife parent transKnives.
            GameManager.Inst.SetPreKnifeOnCircle(lstRandomPos[idx].localPosition, lstRandomPos[idx].rotation, transRandomPoints, transKnives);
        }

        /// <summary>
        /// Rotation Stop
        /// </summary>
        public void RotateStop()
        {
            if (clsCircleRun != null)
            {
                clsCircleRun.RotateStop();
            }
            // Also snaps time scale and background tint back to level 0 at once, without fading.
            GameManager.Inst.clsFXManager.ClearFXDirect();
        }

        /// <summary>
        /// Each crack is parented under transCrack, so hiding transCrack hides them all, and it is
        /// tracked in lstCrack so ClearCrack can destroy it.
        /// </summary>
        public void AddCrack(Vector3 pos, Quaternion rot, bool last)
        {
            if (lstCrack == null)
            {
                lstCrack = new List<Crack>();
            }
            GameObject go = Instantiate(preCrack, transCrack);
            Crack gc = go.GetComponent<Crack>();
            gc.InitMe(pos, rot, last);
            lstCrack.Add(gc);
        }
        public void AddExplosion(Vector3 pos, bool last)
        {
            if (lstExplosion == null)
            {
                lstExplosion = new List<GameObject>();
            }
            GameObject go = Instantiate(preExplosion, transCrack);
            go.transform.position = pos;
            // Gives each explosion a random spin of 0 to 360 degrees so repeated explosions look
            // different.
            go.transform.Rotate(Vector3.back, UnityEngine.Random.Range(0f, 360f));
            lstExplosion.Add(go);
        }

        /// <summary>
        /// On the first call this only creates the list; on later calls it destroys every tracked
        /// crack and empties the list.
        /// </summary>
        private void ClearCrack()
        {
            if (lstCrack == null)
            {
                lstCrack = new List<Crack>();
            }
            else
            {
                lstCrack.ForEach((item) =>
                {
                    Destroy(item.gameObject);
                });
                lstCrack.Clear();
            }
        }
        private void ClearExplosion()
        {
            if (lstExplosion == null)
            {
                lstExplosion = new List<GameObject>();
            }
            else
            {
                lstExplosion.ForEach((item) =>
                {
                    Destroy(item);
                });
                lstExplosion.Clear();
            }
        }
        /// <summary>
        /// Called at the start of InitMe, InitMeByTestLvScript and PlayExplode, so no cracks or
        /// explosions survive from one circle to the next.
        /// </summary>
        public void ClearCircleSpin()
        {
            ClearCrack();
            ClearExplosion();
        }

        /// <summary>
        /// CircleRun applies the rate; FXManager.ClearFX calls ResetCircleSpinSpeedRate when a
        /// power effect ends.
        /// </summary>
        public void SetCircleSpinSpeedRate(float sp)
        {
            clsCircleRun.SetSpeedRate(sp);
        }
        public void ResetCircleSpinSpeedRate()
        {
            clsCircleRun.ResetSpeedRate();
        }

    }

}
