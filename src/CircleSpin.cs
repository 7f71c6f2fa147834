/*
 * Sets up one round's target and cleans up after it. InitMe or InitMeByTestLvScript clears old
 * cracks and explosions, marks every slot on the ring free, picks a normal sprite, boss sprite or
 * boss avatar and its key colour, clears hinders, then starts CircleRun, whose script parsing
 * calls SetKnife and SetHinder to fill slots. Each slot is taken at most once per round, so placed
 * items do not overlap. PlayExplode hides the target, plays its break effect and sends child
 * hinders to the hinder library's DoFly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CircleSpin : MonoBehaviour
{
    [Header("Variables")]
    public Animator aniCircle;
    public Transform transApples;
    public Transform transKnives;

    public Transform transRandomPoints;
    public Transform transFirstPos;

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
    /// Slot transforms around the centre are built once; lstPosUsed holds the indices still free
    /// this round.
    /// </summary>
    List<Transform> lstRandomPos;
    List<int> lstPosUsed;
    SpriteRenderer sptCircle;
    CircleRun clsCircleRun;

    bool isBoss;
    Color keyColor;

    [HideInInspector]
    public bool isAdminTest = false;
    CircleCollider2D colCircle;
    bool isReady;

    public int RandomPosNum = 20;// 分成 20 份, 5*4=20, 所以一个 pos 占 18 度

    private void Awake()
    {
        DoInit();
    }

    void DoInit()
    {
        // 为了造成切割的瞬间、碰撞不会出现计算不准确的情况， Awake() 就初始化锁定
        colCircle = GetComponent<CircleCollider2D>();

        sptCircle = GetComponent<SpriteRenderer>();
        clsCircleRun = GetComponent<CircleRun>();
        isReady = true;
    }

    /// <summary>
    /// Slots are built only on the first call, by rotating copies of transFirstPos about this
    /// centre in steps of -360/RandomPosNum degrees; with 20 slots, slot 5 sits 90° clockwise of
    /// slot 0. Every call marks all slots free again.
    /// </summary>
    private void CreateRandomPos()
    {
        if (lstRandomPos == null)
        {
            lstRandomPos = new List<Transform>();
            lstRandomPos.Add(transFirstPos);//第一个为R.PosList1
            float fstepangle = -360f / (RandomPosNum);
            for (int i = 1; i < RandomPosNum; i++)
            {
                GameObject po = new GameObject("RandomPos");
                po.transform.parent = transRandomPoints;
                po.transform.position = transFirstPos.position;
                po.transform.rotation = transFirstPos.rotation;
                po.transform.RotateAround(transform.position, Vector3.forward, fstepangle * i);
                lstRandomPos.Add(po.transform);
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
    /// The collider is switched off so no more hits register. A boss emits 38 particles in its key
    /// colour and hides its avatars; a normal target runs TrunkExplode with a sound. In both cases
    /// the hinders under transApples are handed to DoFly.
    /// </summary>
    public void PlayExplode()
    {
        ClearCircleSpin();
        colCircle.enabled = false;
        transCrack.gameObject.SetActive(false);
        if (isBoss)
        {
            sptCircle.enabled = false;
            ParticleSystem.MainModule mm = parCircle.main;
            mm.startColor = keyColor;
            parCircle.Emit(38);
            lstBossAvatars.ForEach(item => item.gameObject.SetActive(false));
        }
        else
        {
            sptCircle.enabled = false;
            StartCoroutine(TrunkExplode());
            GameManager.Inst.PlaySnd(3);
        }

        GameManager.Inst.clsHinderLib.DoFly(transApples.GetComponentsInChildren<HinderBase>());
    }

    /// <summary>
    /// Puts this round's normal texture on matNormal, which changes every renderer sharing it, then
    /// fires one particle from each Explode system 0.01 s apart.
    /// </summary>
    IEnumerator TrunkExplode()
    {
        if (nNormalTargetIdx != -1)
            matNormal.SetTexture("_MainTex", lstTextureNormals[nNormalTargetIdx]);
        for (int i = 0; i < Explode.Count; i++)
        {
            Explode[i].Emit(1);
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// The normal look shown this round, as an index into both normal lists, or -1 for bosses;
    /// InitMe reads the old value to keep one look across stages.
    /// </summary>
    int nNormalTargetIdx = -1;
    /// <summary>
    /// cbossid &gt;= 10000 shows a sprite chosen by stage, and smaller values index lstBossAvatars;
    /// boss cases read keycs[3], so keycs needs four colours.
    /// </summary>
    public void InitMe(int cbossid, Sprite bossimg, Color[] keycs,int stage,  string s, float drate)
    {
        int tt = nNormalTargetIdx;
        nNormalTargetIdx = -1;
        if(!isReady)
        {
            DoInit();
        }
        ClearCircleSpin();//由以下四部
        transCrack.gameObject.SetActive(true);
        CreateRandomPos();
        isAdminTest = false;
        colCircle.enabled = true;
        lstBossAvatars.ForEach(item => item.gameObject.SetActive(false));
        aniCircle.SetTrigger("OnEnter");
        GameManager.Inst.PlaySnd(6);

        if (cbossid >= 10000)
        {
            sptCircle.enabled = true;
            // Within each five stages, stage%5 == 4 shows bossimg. Other stages keep the previous
            // look and pick a new random one at stage%5 == 0 or when the last round showed none,
            // so stages 5 to 8 share one look and stage 9 is the boss; stage 0 always uses look 0.
            int kxxx = stage % 5;
            if (kxxx == 4)
            {

                sptCircle.sprite = bossimg;
                keyColor = keycs[3];
                isBoss = true;
            }
            else
            {
                if (kxxx == 0 || tt == -1)
                {
                    if(stage == 0)//教学图
                    {
                        tt = 0;
                    }
                    else
                    {
                        tt = Random.Range(0, lstSptNormals.Count);
                    }
                }
                nNormalTargetIdx = tt;
                sptCircle.sprite = lstSptNormals[nNormalTargetIdx];
                isBoss = false;
                keyColor = cDefaultKilledColor;
            }
        }
        else
        {
            isBoss = true;
            sptCircle.enabled = false;
            lstBossAvatars[cbossid].SetKeyColor(keycs);
            lstBossAvatars[cbossid].gameObject.SetActive(true);
            keyColor = keycs[3];
        }

        // Hinders are cleared before RunLan, because parsing the script places this round's
        // hinders right away.
        ClearHinder();
        clsCircleRun.RunLan(drate, s, SetKnife, SetHinder);

    }

    /// <summary>
    /// Same setup as InitMe, but always a random classic boss sprite from clsDBTabs at drate 1,
    /// with isAdminTest set.
    /// </summary>
    public void InitMeByTestLvScript(string s)
    {
        if (!isReady)
        {
            DoInit();
        }
        ClearCircleSpin();//由以下四部
        transCrack.gameObject.SetActive(true);
        CreateRandomPos();
        isAdminTest = true;
        colCircle.enabled = true;
        lstBossAvatars.ForEach(item => item.gameObject.SetActive(false));
        aniCircle.SetTrigger("OnEnter");
        GameManager.Inst.PlaySnd(6);

        sptCircle.enabled = true;
        int id = GameManager.Inst.clsDBTabs.GetClassicBossRandomID(false);
        sptCircle.sprite = GameManager.Inst.clsDBTabs.GetBossSprite(id);
        keyColor = GameManager.Inst.clsDBTabs.GetBossKeyColor(id);
        isBoss = true;
        ClearHinder();
        clsCircleRun.RunLan(1, s, SetKnife, SetHinder);
    }

    public void OnCircleAniReady()
    {
        aniCircle.SetTrigger("OnReady");
    }


    /// <summary>
    /// With rand, up to n distinct free slots are drawn and taken, fewer once the ring is full; n 3
    /// with 2 free slots places 2. Without rand, n is a slot index that is used only if still free,
    /// and otherwise nothing is placed.
    /// </summary>
    public void SetKnife(int n, bool rand)
    {
        //在圆上参与碰撞的飞刀数量。rand=true n 表示随机的数量
        if (rand && lstPosUsed.Count > 0)
        {
            int p = 0;
            for (int i = 0; i < n && lstPosUsed.Count > 0; i++)
            {
                p = Random.Range(0, lstPosUsed.Count);
                CreateKnifeAtPos(lstPosUsed[p]);
                lstPosUsed.RemoveAt(p);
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
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Same slot rules as SetKnife and the same lstPosUsed, so each slot holds either a knife or a
    /// hinder.
    /// </summary>
    public void SetHinder(int hindid, int n, bool rand)
    {
        //在圆上放置的障碍数量。rand=true n 表示随机的数量
        if (rand && lstPosUsed.Count > 0)
        {
            int p = 0;
            for (int i = 0; i < n && lstPosUsed.Count > 0; i++)
            {
                p = Random.Range(0, lstPosUsed.Count);
                CreateHinderAtPos(lstPosUsed[p], hindid);
                lstPosUsed.RemoveAt(p);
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
                    return;
                }
            }
        }
    }


    void ClearHinder()
    {
        GameManager.Inst.clsHinderLib.Clear();
    }

    /// <summary>
    /// Type 0 goes at z -2 and other types at the slot's z; all take the slot's rotation and unit
    /// scale.
    /// </summary>
    void CreateHinderAtPos(int posidx, int hinderid)
    {
        HinderBase obj = GameManager.Inst.clsHinderLib.GetHinderFromLib(hinderid, transApples);
        if (obj != null)
        {
            if (hinderid == 0)
                obj.transform.position = new Vector3(lstRandomPos[posidx].position.x, lstRandomPos[posidx].position.y, -2);
            else
                obj.transform.position = lstRandomPos[posidx].position;
            obj.transform.localScale = Vector3.one;
            obj.transform.rotation = lstRandomPos[posidx].rotation;
            obj.InitMe();
        }
    }

    /// <summary>
    /// Passes the slot's position local to transRandomPoints, its world rotation and both parents
    /// to GameManager.Inst.SetPreKnifeOnCircle.
    /// </summary>
    void CreateKnifeAtPos(int idx)
    {
        GameManager.Inst.SetPreKnifeOnCircle(lstRandomPos[idx].localPosition, lstRandomPos[idx].rotation, transRandomPoints, transKnives);
    }

    public void RotateStop()
    {
        clsCircleRun.RotateStop();
    }
    // 在 transCrack 下生成一个裂痕
    public void AddCrack(Vector3 pos, Quaternion rot, bool last)
    {
        if (lstCrack == null)
        {
            lstCrack = new List<Crack>();
        }
        GameObject go = Instantiate(preCrack, transCrack);
        Crack clsCrack = go.GetComponent<Crack>();
        clsCrack.InitMe(pos, rot, last);
        // Kept so that ClearCrack destroys it at the next clear.
        lstCrack.Add(clsCrack);
    }
    // 在 transCrack 下生成一个爆炸效果
    public void AddExplosion(Vector3 pos, bool last)
    {
        if (lstExplosion == null)
        {
            lstExplosion = new List<GameObject>();
        }
        GameObject go = Instantiate(preExplosion, transCrack);
        go.transform.position = pos;
        go.transform.Rotate(Vector3.back, Random.Range(0f, 360f));

        lstExplosion.Add(go);
    }

    void ClearCrack()
    {
        if (lstCrack == null)
        {
            lstCrack = new List<Crack>();
        }
        else
        {
            lstCrack.ForEach(item => Destroy(item.gameObject));
            lstCrack.Clear();
        }
    }

    void ClearExplosion()
    {
        if (lstExplosion == null)
        {
            lstExplosion = new List<GameObject>();
        }
        else
        {
            lstExplosion.ForEach(item => Destroy(item));
            lstExplosion.Clear();
        }
    }

    /// <summary>
    /// Runs at each round start and in PlayExplode, destroying every crack and explosion recorded
    /// since the last clear.
    /// </summary>
    public void ClearCircleSpin()
    {
        ClearCrack();
        ClearExplosion();
    }
}
