/*
 * Runs a knife-throwing game loop that goes from data loading to stage play, win or loss, shop
 * purchases and saving, and it keeps most progress in the SaveLoadManager's save data. Start loads
 * the data tables and then the save file, and OnDataReady then prepares the UI, knives and reward
 * timers. StartGame and NextStage build a stage and spawn a knife; ThrowKnife launches it, and the
 * Knife calls back into the KnifeOn… handlers on impact. Those handlers change hearts, score and
 * circle HP and end in GameOver, which uses Invoke to schedule the next stage, a result screen or
 * leaving the game. A boss ID of 10000 or more means classic mode, 0–9999 means challenge mode,
 * and every fifth stage is a boss stage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SaveLoadManager))]
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Holds the first GameManager that wakes; any later instance leaves it unchanged.
    /// </summary>
    public static GameManager Inst;

    [Header("Classes")]
    public HinderLib clsHinderLib;
    public KnifeLib clsKnifeLib;
    public SDKMgr clsSDKMgr;
    public UITopDlg clsUITopDlg;
    public BtnTimeReward clsDailyReward;
    public BtnTimeReward clsTimeReward;
    public UIReward clsUIReward;

    [Header("GameScene")]
    public Animator aniCircle;
    public Transform transKnifeSpawn;
    public ParticleSystem parFragment;
    public ParticleSystem parKnife8;
    public Transform transCoins;
    public Transform transCoinTarget;
    public GameObject preCoin3D;
    public GameObject preCoin3D_1;
    public ParticleSystem parPoison;
    public ParticleSystem parSplash;
    public BkFlash clsBkFlash;
    public CircleSpin clsCircleSpin;
    [HideInInspector] public SkillManager clsSkillManager;
    public FXManager clsFXManager;

    [Header("UI")]
    public UILogo clsLogoUI;
    public UIShop clsUIShop;
    public GameObject objMainUI;
    public GameObject objGameUI;
    public GameObject objGameScene;
    public BossAni clsBossAni;
    public InGameRating clsInGameRating;
    public UIGotTomato clsUIGotTomato;
    public Text txtScore;
    public Animator aniTopTomato;
    public UIBossDefeated clsUIBossDefeated;
    [HideInInspector] public WeaponGetManager clsWeaponGetManager;

    [Header("GameUI")]
    public StageProgress clsStageProgress;
    public Text txtStage;
    public Text txtTrunkHP;
    public SlidingNumber clsTxtTomato;
    public UIGame clsUIGame;
    public TestLvScript objTestLvScript;

    [Header("Variables")]
    public GameObject preSndPlayer;
    public List<AudioClip> sndClips;
    public List<AudioClip> sndCircleHit;
    public List<AudioClip> sndCircleDie;
    public List<AudioClip> sndBossHit;
    public List<AudioClip> sndBossDie;
    public List<AudioClip> sndExplosion;
    [HideInInspector] public SaveLoadManager clsSaveLoadManager;
    [HideInInspector] public DBTabs clsDBTabs;
    /// <summary>
    /// Every knife this class takes from the pool and places in the scene. ClearKnife returns all
    /// of them to the pool, and GameOver sends them flying.
    /// </summary>
    private List<Knife> knifes;
    /// <summary>
    /// Gates ThrowKnife so that only one thrown knife is in flight. It is set when a knife spawns
    /// and cleared when one is thrown.
    /// </summary>
    private bool canThrowKnife;
    [HideInInspector] public UIManager clsUIManager;
    private Sprite sptCurKnife;
    public List<Image> lstImgCurKnives;
    public List<SpriteRenderer> lstSptCurKnives;
    /// <summary>
    /// Selects the mode by range: -1 before any game, 0–9999 for a challenge boss, 10000 and above
    /// for a classic boss.
    /// </summary>
    [HideInInspector] public int nBossID = -1;
    /// <summary>
    /// Counts stages advanced since data became ready or since the last ClearGameTimes.
    /// ShowRatingUI reads it.
    /// </summary>
    [HideInInspector] public int nGameTimes;
    public float gameOverUIDelay = 3f;
    /// <summary>
    /// The ID of the last weapon unlocked by a win or a shop action, or -1 for none.
    /// ShowWeaponUnlock reads it.
    /// </summary>
    private int nAddNewWeapon = -1;
    /// <summary>
    /// Marks that a revive offer was already shown in the current run. StartGame resets it.
    /// </summary>
    private bool bReviveAdsOpened = false;
    [HideInInspector] public Knife clsCurKnife;
    public GameObject objHandDir;

    //=====================================================

    void Awake()
    {
        if (Inst == null)
        {
            Inst = this;
        }
        // The tag dictionary is created here so that StrToTagData in OnDataReady can fill it.
        dicTagData = new Dictionary<int, List<int>>(); 

        knifes = new List<Knife>();
        clsUIManager = GetComponent<UIManager>();
        clsSaveLoadManager = GetComponent<SaveLoadManager>();
        clsWeaponGetManager = GetComponent<WeaponGetManager>();
        clsDBTabs = GetComponent<DBTabs>();
        clsSkillManager = GetComponent<SkillManager>();        

        // The logo stays up while data loads, and OnDataReady hides it. The overlay dialogs start
        // hidden.
        clsLogoUI.gameObject.SetActive(true);
        clsUITopDlg.gameObject.SetActive(false);
        clsUIReward.gameObject.SetActive(false);
        clsInGameRating.gameObject.SetActive(false);
        clsUIGotTomato.gameObject.SetActive(false);
        clsUIBossDefeated.gameObject.SetActive(false);
    }

    void Start()
    {        
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        QualitySettings.vSyncCount = 0;  // VSync must be disabled
        Application.targetFrameRate = 60;                        

        clsSDKMgr.PreInit();

        // Admin mode for the level test script is switched on only in Windows player and editor
        // builds.
        if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            objTestLvScript.InitMe(true);
        }
        else
        {
            objTestLvScript.InitMe(false);
        }        

        clsHinderLib.InitMe();        
        clsSkillManager.InitMe();

        // The table loader reports progress as (min, max, text). Only when min equals max are the
        // tables complete, and only then is the save data loaded. OnDataReady therefore runs with
        // both the tables and the save data available.
        clsDBTabs.LoadDBTab((min, max, txt) =>
        {
            if(min == max)
            {
                this.ShowDataLoadComment(txt);
                clsSaveLoadManager.Load((ret) =>
                {
                    // Load result codes: 0 means existing save loaded, 1 means first install, and
                    // any other value means a version mismatch that cleared the data. Each case
                    // still continues to OnDataReady.
                    if (ret == 0)
                    {
                        this.ShowDataLoadComment("save data loaded.");
                    }
                    else if (ret == 1)
                    {
                        this.ShowDataLoadComment("load save data, player is first install this game.");
                    }
                    else
                    {
                        this.ShowDataLoadComment("load save data, different version, data clean.");
                    }

                    this.OnDataReady();
                });
            }
            else
            {
                this.ShowDataLoadComment(txt);
            }
        });
    }

    void Update()
    {
        
    }

    private void ShowDataLoadComment(string s)
    {        
    }

    private void OnDataReady()
    {
        nGameTimes = 0;

        // Rebuilds the knife tag dictionary from the comma-separated strings kept in the save's
        // misc data.
        this.StrToTagData();

        // Writes the loaded or freshly created save data back at once, before any further setup.
        clsSaveLoadManager.Save();

        clsSDKMgr.InitMe();

        clsTxtTomato.InitMe(clsSaveLoadManager.clsSaveData.nApple);

        // Needs the data tables, because the sprite for the current knife is looked up by its ID.
        // The sprite is then pushed to every current-knife image and renderer.
        this.SetCurKnife(clsSaveLoadManager.clsSaveData.nCurKnifeID);
        SDKMgr.Inst.UseKnife(clsSaveLoadManager.clsSaveData.nCurKnifeID);        
        
        clsDailyReward.InitMe(clsSaveLoadManager.clsSaveData.dtDailyReward);
        clsTimeReward.InitMe(clsSaveLoadManager.clsSaveData.dtTimeReward);

        clsFXManager.InitMe();

        // Hiding the logo is the last step, so the main UI is reached only after everything above
        // is set up.
        clsLogoUI.HideMe();
    }

    /// <summary>
    /// Shows the main menu and signs in to the SDK when the logo is clicked.
    /// </summary>
    public void OnLogoUIClick()
    {
        clsUIManager.OnShowUIMain();
        clsSDKMgr.SignIn();        
    }

    public void SetCircleHP(int n)
    {
        clsUIGame.SetHPVal(n, n, false);
    }

    /// <summary>
    /// Resets per-run state (stage 1, full hearts, score 0, no extra hearts, revive offer unused)
    /// for the given boss, then reports the level start. The circle is built and the first knife
    /// spawned only after the knife's skill IDs arrive by callback.
    /// </summary>
    public void StartGame(int bossid)
    {
        objHandDir.SetActive(true);

        clsCurKnife = null;
        clsFXManager.Clear();

        bReviveAdsOpened = false;

        this.nBossID = bossid;        
        this.ClearKnife();
        this.SetStage(1);
        if (objTestLvScript.isAdmin == true)
        {
            clsSaveLoadManager.clsSaveData.nMaxHeart = 4;
        }
        else
        {
            clsSaveLoadManager.clsSaveData.nMaxHeart = 4;
        }
        // Extra-heart flags are cleared before SetHeart, so the heart maximum shown is the base
        // maximum.
        bHeartOne = false;
        bHeartTwo = false;
        this.SetHeart(clsSaveLoadManager.clsSaveData.nMaxHeart);
        clsTxtTomato.InitMe(clsSaveLoadManager.clsSaveData.nApple);
        this.SetScore(0);

        if(nBossID >= 10000)
        {
            SDKMgr.Inst.StartLevel("classic", clsSaveLoadManager.clsSaveData.nStage);
        }
        else
        {
            SDKMgr.Inst.StartLevel("challenge", clsSaveLoadManager.clsSaveData.nStage);
        }

        clsDBTabs.GetKnifeSkillId(clsSaveLoadManager.clsSaveData.nCurKnifeID, (skill0, skill1, skill2) =>
        {
            clsSkillManager.ShowSkill(skill0, skill1, skill2);

            // Stage index 0 matches stage 1, because InitCircleSpin takes the zero-based stage.
            this.InitCircleSpin(0);

            this.CanThrowKnife();
        });
    }

    /// <summary>
    /// Opens the game UI with the challenge boss that follows the current one. Nothing happens when
    /// the table returns -1.
    /// </summary>
    public void NextChallenge()
    {
        int nID = clsDBTabs.GetNextChallengeBossID(nBossID);
        if (nID != -1)
        {
            clsUIManager.OnShowUIGame(nID);
        }
    }

    public bool HaveNextChallengeBoss()
    {
        return clsDBTabs.HaveNextChallengeBoss(nBossID);
    }

    /// <summary>
    /// Called after a win on a non-boss stage, or after the boss-defeated screen. It advances the
    /// stage and counts the play. When the new stage is a multiple of 5, it plays the boss intro
    /// animation first and continues only when that animation calls back.
    /// </summary>
    void NextStage()
    {        
        nGameTimes++;

        this.AddStage();
        clsFXManager.Clear();
        objHandDir.SetActive(true);

        if (nBossID >= 10000)
        {
            SDKMgr.Inst.StartLevel("classic", clsSaveLoadManager.clsSaveData.nStage);
        }
        else
        {
            SDKMgr.Inst.StartLevel("challenge", clsSaveLoadManager.clsSaveData.nStage);
        }        

        if (clsSaveLoadManager.clsSaveData.nStage % 5 == 0)
        {
            clsBossAni.AniBegin(() =>
            {
                this.ContinueFromCheckIsBoss();
            });
        }
        else
        {
            this.ContinueFromCheckIsBoss();
        }
    }

    /// <summary>
    /// In classic mode, the stage after a boss (stage % 5 == 1, e.g. stage 6 or 11) picks a new
    /// random classic boss and switches the background to that boss's scene. In challenge mode, the
    /// boss ID simply goes up by one each stage. The circle is then rebuilt with the zero-based
    /// stage (nStage - 1).
    /// </summary>
    private void ContinueFromCheckIsBoss()
    {
        if (nBossID >= 10000 && clsSaveLoadManager.clsSaveData.nStage % 5 == 1)
        {
            this.nBossID = clsDBTabs.GetClassicBossRandomID(false);

            int scene_idx = clsDBTabs.GetBossSceneIdx(nBossID);
            clsUIManager.ShowGameBkgrd(scene_idx);
        }
        else if (nBossID >= 0 && nBossID < 10000)
        {
            this.nBossID = this.nBossID + 1;
        }

        clsDBTabs.GetKnifeSkillId(clsSaveLoadManager.clsSaveData.nCurKnifeID, (skill0, skill1, skill2) =>
        {
            clsSkillManager.ShowSkill(skill0, skill1, skill2);

            this.InitCircleSpin(clsSaveLoadManager.clsSaveData.nStage - 1);

            this.CanThrowKnife();
        });
    }

    /// <summary>
    /// Shows the in-game rating prompt only when the misc entry "rating" exists and equals "no" and
    /// at least 10 stages have been played.
    /// </summary>
    public void ShowRatingUI()
    {
        var dicMisc = clsSaveLoadManager.GetDicMisc();

        if (dicMisc.ContainsKey("rating"))
        {
            if(dicMisc["rating"] == "no")
            {
                if (nGameTimes >= 10)
                {
                    clsInGameRating.gameObject.SetActive(true);
                }
            }
        }
    }

    public void ClearGameTimes()
    {
        nGameTimes = 0;
    }

    /// <summary>
    /// Forces a win on the current stage without a final knife hit, using the same sound and camera
    /// shake as a real last hit.
    /// </summary>
    public void AdminKill()
    {
        this.PlayKnifeOnCircleSnd(true);
        this.LastThrow();
    }

    /// <summary>
    /// Used both directly and by name through Invoke in OnTestLvScript, so renaming it also means
    /// changing that string.
    /// </summary>
    void CanThrowKnife()
    {
        this.SpawnKnife();
        canThrowKnife = true;
    }

    /// <summary>
    /// Receives the zero-based stage (nStage - 1) from GameOver. In challenge mode the star index
    /// is (st % 5) + 1; for example, nStage 5 gives st 4 and star 5. A higher star than stored
    /// updates the boss's best star and its time. Star 5 unlocks every class-1 knife whose cost
    /// equals this boss ID. In classic mode, every class-2 knife with cost not -1 and cost at or
    /// below st is unlocked. Newly added knives are tagged, and only the last one lands in
    /// nAddNewWeapon.
    /// </summary>
    void CheckIfAddLevelKnife(int st)
    {
        // Reset first so that a win with no unlock shows no weapon screen.
        nAddNewWeapon = -1;

        if (nBossID < 10000)
        {
            int nStarIdx = (st % 5) + 1;
            if (nStarIdx > clsSaveLoadManager.clsSaveData.lstBossLastKilledStar[nBossID])
            {
                clsSaveLoadManager.clsSaveData.lstBossLastKilledStar[nBossID] = nStarIdx;
                clsSaveLoadManager.clsSaveData.lstBossLastKilledTime[nBossID] = System.DateTime.Now;
            }

            if (nStarIdx == 5)
            {
                clsDBTabs.dicKnivesData[1].ForEach(item =>
                {
                    if(nBossID == item.cost)
                    {
                        if(clsSaveLoadManager.clsSaveData.dicPlayerKnives.ContainsKey(item.id) == false)
                        {
                            clsSaveLoadManager.clsSaveData.dicPlayerKnives[item.id] = 1;
                            nAddNewWeapon = item.id;

                            AddTag(item.id);                            
                        }                        
                    }
                });
            }
        }
        else
        {
            clsDBTabs.dicKnivesData[2].ForEach(item =>
            {
                if(st >= item.cost && item.cost != -1)
                {
                    if(clsSaveLoadManager.clsSaveData.dicPlayerKnives.ContainsKey(item.id) == false)
                    {
                        clsSaveLoadManager.clsSaveData.dicPlayerKnives[item.id] = 1;
                        nAddNewWeapon = item.id;

                        AddTag(item.id);
                    }
                }
            });
        }
        
    }

    /// <summary>
    /// Runs cb right away when nothing was unlocked; otherwise it runs cb after the weapon-get
    /// screen finishes. nAddNewWeapon itself is not reset here.
    /// </summary>
    private void ShowWeaponUnlock(System.Action cb)
    {
        if (nAddNewWeapon != -1)
        {
            clsWeaponGetManager.AddNewWeaponGet(nAddNewWeapon, ()=> 
            {
                cb();
            });
        }
        else
        {
            cb();
        }
    }

    /// <summary>
    /// Takes a zero-based stage. Classic mode uses the per-stage script and a speed factor of 1 +
    /// 0.1 × (stage / 5) with integer division, capped at 2. For example, stage 0–4 gives 1.0,
    /// stage 12 gives 1.2, and stage 50 or more gives 2.0. Challenge mode uses the boss's own level
    /// script at speed 1.
    /// </summary>
    private void InitCircleSpin(int stage)
    {
        if (nBossID >= 10000)
        {
            string cls_script = clsDBTabs.GetStageScript(stage);

            float cs = 1f + 0.1f * (stage / 5);
            if(cs > 2f)
            {
                cs = 2f;
            }

            clsCircleSpin.InitMe(nBossID, 
                clsDBTabs.GetBossSprite(nBossID),
                clsDBTabs.GetBossAvatarColors(nBossID),
                stage,                
                cls_script,
                cs);
        }
        else
        {
            string lv_script = clsDBTabs.GetLvScript(nBossID);

            clsCircleSpin.InitMe(nBossID,
                clsDBTabs.GetBossSprite(nBossID),
                clsDBTabs.GetBossAvatarColors(nBossID),
                stage,
                lv_script, 1f);
        }        
    }

    /// <summary>
    /// Restarts play from a level test script string. CancelInvoke first drops every pending Invoke
    /// on this object, such as a scheduled DoNextStage or DoLeaveGame, so that none of them fires
    /// into the test run.
    /// </summary>
    public void OnTestLvScript(string s)
    {
        this.CancelInvoke();

        this.ClearKnife();
        this.SetStage(1);
        this.SetHeart(4);
        this.SetScore(0);

        clsCircleSpin.InitMeByTestLvScript(s);

        Invoke("CanThrowKnife", 0.5f);
    }

    #region Knife    

    /// <summary>
    /// Takes the current knife type from the pool, parented to the spawn point, and fades it in
    /// from 1 unit below the spawn point over 0.2 s. It then records the knife in knifes and
    /// re-enables throwing. When the pool returns null, nothing is spawned and throwing stays as it
    /// was.
    /// </summary>
    void SpawnKnife()
    {
        Knife knife = clsKnifeLib.GetKnifeFromLib(clsSaveLoadManager.clsSaveData.nCurKnifeID, transKnifeSpawn);
        if (knife != null)
        {            
            knife.InitMe();
            Vector3 fromPos = new Vector3(transKnifeSpawn.position.x, transKnifeSpawn.position.y - 1f, transKnifeSpawn.position.z);
            knife.transform.rotation = transKnifeSpawn.rotation;
            knife.transform.localScale = Vector3.one;
            knife.gameObject.SetActive(true);
            knife.FadeIn(fromPos, transKnifeSpawn.position, 0.2f);

            knifes.Add(knife);
            canThrowKnife = true;
            clsFXManager.OnSpawnKnife(knife);
        }        
    }

    /// <summary>
    /// Does nothing unless a knife is ready. It first takes one knife off the UI counter, then
    /// detaches the knife from the spawn point so that it moves freely, and throws it with
    /// fThrowKnifeForce. When the circle has fewer than 2 HP left, this throw is the last one, and
    /// the last-throw effect is triggered.
    /// </summary>
    public void ThrowKnife()
    {
        if (canThrowKnife == true)
        {            
            clsUIGame.SubPlayerKnife(1);
            clsCircleSpin.OnCircleAniReady();
            this.PlaySnd(sndClips[(int)typSndClips.KnifeFly], 0.3f, 0f);
            // Finds the knife that is waiting under the spawn point rather than the last entry in
            // knifes.
            Knife knife = transKnifeSpawn.GetComponentInChildren<Knife>();
            if (knife != null)
            {
                clsCurKnife = knife;
                knife.transform.parent = null;
                knife.ThrowKnife(fThrowKnifeForce);
                canThrowKnife = false;

                if (clsUIGame.GetHP() < 2)
                {
                    clsFXManager.OnLastThrow(knife);
                }
            }
        }
    }

    public float fThrowKnifeForce = 20f;

    /// <summary>
    /// Throws a knife every `it` seconds until the circle's HP reaches 1 or less, which stops the
    /// repeat.
    /// </summary>
    public void TestThrowKnife(float it)
    {
        InvokeRepeating("DoTestThrowKnife", 0, it);
    }

    void DoTestThrowKnife()
    {
        if (clsUIGame.GetHP() > 1)
        {
            ThrowKnife();
        }
        else
        {
            CancelInvoke("DoTestThrowKnife");
        }
    }

    /// <summary>
    /// Places a pre-set obstacle knife (pool ID 0) on the circle. Only its handle collider is
    /// active, so thrown knives collide with it as with a handle. Position and rotation are set
    /// before it is re-parented to p. It is then flipped 180° about Z and moved 0.25 along its own
    /// Y axis.
    /// </summary>
    public void SetPreKnifeOnCircle(Vector3 pos, Quaternion rot, Transform rp, Transform p)
    {
        Knife knife = clsKnifeLib.GetKnifeFromLib(0, rp);
        if (knife != null)
        {
            knife.InitMe();
            
            knife.bladeCol.enabled = false;
            knife.handleCol.enabled = true;

            knife.transform.localPosition = pos;
            knife.transform.rotation = rot;
            knife.transform.Rotate(0, 0, 180, Space.Self);
            knife.transform.Translate(0, 0.25f, 0, Space.Self);

            knife.transform.parent = p;
            knife.gameObject.SetActive(true);

            knifes.Add(knife);
        }
    }

    /// <summary>
    /// Handles a thrown knife hitting another knife. The splash, flash, sound and vibration play,
    /// and one heart is lost. If hearts remain, the knife counter is refreshed and a new knife
    /// spawns; otherwise the game is lost.
    /// </summary>
    public void KnifeOnKnife(Knife knife, Vector3 pos)
    {
        // The splash is drawn at Z -1 and Y -0.1 whatever the hit position's height.
        pos.z = -1f;
        pos.y = -0.1f;

        parSplash.transform.position = pos;
        parSplash.Emit(3);

        clsBkFlash.PlayFlash();
        this.PlaySnd((int)typSndClips.Splash);
        this.OnVibrate();

        clsFXManager.OnHinderHit(knife);

        bool ret = this.SubHeart();
        if (ret == true)
        {
            clsUIGame.UpdatePlayerKnife();

            this.SpawnKnife();
        }
        else
        {
            this.GameOver();
        }
    }

    /// <summary>
    /// Emits a hit particle and creates a 3D coin that flies from the hit point to the coin target.
    /// Any tomato count change happens outside this method.
    /// </summary>
    public void KnifeOnApple(Vector3 pos)
    {
        pos.z = -1f;

        parKnife8.transform.position = pos;
        parKnife8.Emit(1);

        GameObject objCoin = Instantiate(preCoin3D, transCoins) as GameObject;
        Coin3D coin = objCoin.GetComponent<Coin3D>();
        coin.InitMe(pos, transCoinTarget.position);

        this.PlaySnd((int)typSndClips.Pickup1);
    }

    public void KnifeOnCoin_1(Vector3 pos)
    {
        pos.z = -1f;

        parKnife8.transform.position = pos;
        parKnife8.Emit(1);

        GameObject objCoin = Instantiate(preCoin3D_1, transCoins) as GameObject;
        Coin3D coin = objCoin.GetComponent<Coin3D>();
        coin.InitMe(pos, transCoinTarget.position);

        this.PlaySnd((int)typSndClips.Coin);
    }

    /// <summary>
    /// A poison hit costs 2 hearts. The return value is not checked here, so reaching zero hearts
    /// does not call GameOver from this method; KnifeOnCircle's own check ends the game at the next
    /// circle hit.
    /// </summary>
    public void KnifeOnPoison(Knife knife, Vector3 pos)
    {
        pos.z = -1f;

        parPoison.transform.position = pos;
        parPoison.Emit(38);

        this.PlaySnd((int)typSndClips.Poison);

        clsFXManager.OnHinderHit(knife);

        this.SubHeart(2);
    }

    public void KnifeOnTimeScale(Knife knife, Vector3 pos)
    {
        pos.z = -1f;

        parKnife8.transform.position = pos;
        parKnife8.Emit(1);

        this.PlaySnd((int)typSndClips.Pickup1);

        clsFXManager.OnTimeScaleHit();
    }

    /// <summary>
    /// Explosions are added only in classic mode on non-boss stages. The second argument is true
    /// when the circle has exactly 2 HP left.
    /// </summary>
    public void KnifeOnGrenade(Knife knife, Vector3 pos)
    {
        if (nBossID >= 10000 && clsSaveLoadManager.clsSaveData.nStage % 5 != 0)
        {
            clsCircleSpin.AddExplosion(pos, clsUIGame.GetHP() == 2);
        }
    }    

    /// <summary>
    /// Returns true only when this hit finished the circle. It first ends the game as a loss if
    /// hearts are already below 1. Otherwise it scores 1, adds a crack (classic non-boss stages
    /// only) and takes 1 HP from the circle. If the circle survives, it runs skills and spawns the
    /// next knife; if not, it triggers the final-hit effects and a win.
    /// </summary>
    public bool KnifeOnCircle(Knife knife, Vector3 hitpos, Vector3 knifepos, Quaternion rot)
    {
        if (clsSaveLoadManager.clsSaveData.nHeart < 1)
        {
            this.GameOver();
            return false;
        }

        hitpos.z = -1f;

        parFragment.transform.position = hitpos;
        parFragment.Emit(3);

        // Uses the "OnShake" trigger on the circle animator for every accepted hit.
        aniCircle.SetTrigger("OnShake");

        this.AddScore(1);

        if (nBossID >= 10000 && clsSaveLoadManager.clsSaveData.nStage % 5 != 0)
        {
            clsCircleSpin.AddCrack(hitpos, rot, clsUIGame.GetHP() == 2);
        }

        bool ret = clsUIGame.SubHPVal(1);
        //not last knife
        if (ret == true)
        {            
            this.PlayKnifeOnCircleSnd(false);
            clsSkillManager.RunSkill();
            clsFXManager.OnCircleHit(knife);            
            this.SpawnKnife();

            return false;
        }
        //last knife
        else
        {
            if(nBossID >= 0 && nBossID < 10000)
            {
                this.BgShake(true);
            }            
            
            this.PlayKnifeOnCircleSnd(true);
            clsFXManager.OnLastHit(knife);
            this.LastThrow();
            return true;
        }
    }

    /// <summary>
    /// Plays nothing for normal hits. On the last hit it plays a circle-death sound, plus a
    /// boss-death sound in challenge mode.
    /// </summary>
    void PlayKnifeOnCircleSnd(bool islast)
    {
        if (islast == true)
        {
            this.PlaySndCircleDie();

            if (nBossID >= 0 && nBossID < 10000)
            {
                this.PlaySndBossDie();
            }
        }        
    }

    /// <summary>
    /// Classic non-boss stages pick a random circle-hit clip; boss stages and challenge mode use
    /// the fixed CircleHit clip.
    /// </summary>
    public void PlayHitCircleSnd()
    {
        if (nBossID >= 10000 && clsSaveLoadManager.clsSaveData.nStage % 5 != 0)
        {
            PlaySndCircleHit();
        }
        else
        {
            this.PlaySnd((int)typSndClips.CircleHit);
        }
    }
    
    /// <summary>
    /// In challenge mode the camera plays its first shake preset before the win is processed.
    /// </summary>
    void LastThrow()
    {
        if (nBossID >= 0 && nBossID < 10000)
        {            
            Com.LuisPedroFonseca.ProCamera2D.ShakePreset sp = Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.ShakePresets[0];
            Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.Shake(sp);      
        }

        this.GameOver(true);
    }

    #endregion

    #region Stage

    /// <summary>
    /// The stage is kept in save data, so this increment survives a save.
    /// </summary>
    void AddStage()
    {
        clsSaveLoadManager.clsSaveData.nStage++;
        this.SetStage(clsSaveLoadManager.clsSaveData.nStage);
    }

    /// <summary>
    /// Sets the stage and its label. The progress bar gets the position within the block of 5: ((n
    /// - 1) % 5) + 1, so stage 7 shows 2 and stage 10 shows 5.
    /// </summary>
    void SetStage(int n)
    {
        clsSaveLoadManager.clsSaveData.nStage = n;
        txtStage.text = "STAGE " + clsSaveLoadManager.clsSaveData.nStage.ToString();

        clsStageProgress.SetVal(((clsSaveLoadManager.clsSaveData.nStage - 1) % 5) + 1);
    }

    #endregion

    #region Apple

    /// <summary>
    /// Changes the stored tomato count by n (it cannot go below 0), updates the counter and
    /// triggers the top icon's "OnTouch" animation.
    /// </summary>
    public void AddApple(int n = 1, bool snd = false)
    {
        this.SetApple(clsSaveLoadManager.clsSaveData.nApple + n, snd);
        aniTopTomato.SetTrigger("OnTouch");
    }

    void SubApple(int n, bool snd = false)
    {
        this.SetApple(clsSaveLoadManager.clsSaveData.nApple - n, snd);
        aniTopTomato.SetTrigger("OnTouch");
    }

    /// <summary>
    /// Clamps negative totals to 0, so subtracting more than the player has leaves 0.
    /// </summary>
    void SetApple(int n, bool snd = false)
    {
        if(n < 0)
        {
            n = 0;
        }
        clsSaveLoadManager.clsSaveData.nApple = n;

        clsTxtTomato.SetNumber(n, snd);
    }

    /// <summary>
    /// Changes only the displayed count. The icon animates only when the counter reports that the
    /// shown number changed.
    /// </summary>
    public void AddTomatoOnlyShow(int shownum, bool snd = false)
    {
        bool ret = clsTxtTomato.SetNumber(shownum, snd);
        if (ret == true)
        {
            aniTopTomato.SetTrigger("OnTouch");
        }
    }

    /// <summary>
    /// Changes only the stored count, leaving the display unchanged. UpdateTomatoOnlyShow or
    /// UpdateTomatoCnt can later bring the display into line. It saves only when asked.
    /// </summary>
    public void AddTomatoOnlyData(int dt, bool save = false)
    {
        clsSaveLoadManager.clsSaveData.nApple += dt;

        if (save == true)
        {
            clsSaveLoadManager.Save();
        }
    }

    public void UpdateTomatoOnlyShow(bool snd = false)
    {
        bool ret = clsTxtTomato.SetNumber(clsSaveLoadManager.clsSaveData.nApple, snd);
        if (ret == true)
        {
            aniTopTomato.SetTrigger("OnTouch");
        }
    }

    public void UpdateTomatoCnt(bool snd = false)
    {
        this.SetApple(clsSaveLoadManager.clsSaveData.nApple, snd);
        aniTopTomato.SetTrigger("OnTouch");
    }

    public void ShowGotTomatoUI(int tc)
    {
        clsUIGotTomato.ShowMe(tc);
    }

    #endregion

    #region Heart

    /// <summary>
    /// Subtracts n hearts, and a negative n adds them. The result is clamped to the range 0…max,
    /// where max = nMaxHeart + 1 if bHeartOne + 2 if bHeartTwo. It returns false only when hearts
    /// drop below 1. For example, with nMaxHeart 4 and bHeartOne set, 5 hearts plus 1 gives 6,
    /// which is clamped to 5, and the method returns true.
    /// </summary>
    bool SubHeart(int n = 1)
    {
        clsSaveLoadManager.clsSaveData.nHeart -= n;

        int maxheart = clsSaveLoadManager.clsSaveData.nMaxHeart;
        if (bHeartOne == true)
            maxheart++;
        if (bHeartTwo == true)
            maxheart += 2;

        if (clsSaveLoadManager.clsSaveData.nHeart < 1)
        {
            this.SetHeart(0);

            return false;
        }
        else if(clsSaveLoadManager.clsSaveData.nHeart > maxheart)
        {
            this.SetHeart(maxheart);

            return true;
        }
        else
        {
            this.SetHeart(clsSaveLoadManager.clsSaveData.nHeart);

            return true;
        }
    }    

    void AddHeart(int n = 1)
    {
        this.SubHeart(-n);
    }

    /// <summary>
    /// Stores the count without clamping and shows it against the current maximum, extras included.
    /// </summary>
    void SetHeart(int n)
    {
        clsSaveLoadManager.clsSaveData.nHeart = n;

        int maxheart = clsSaveLoadManager.clsSaveData.nMaxHeart;
        if (bHeartOne == true)
            maxheart++;
        if (bHeartTwo == true)
            maxheart += 2;

        clsUIGame.SetHeart(clsSaveLoadManager.clsSaveData.nHeart, maxheart);
    }

    public void FullHeart()
    {
        int maxheart = clsSaveLoadManager.clsSaveData.nMaxHeart;
        if (bHeartOne == true)
            maxheart++;
        if (bHeartTwo == true)
            maxheart += 2;

        this.SetHeart(maxheart);
    }

    /// <summary>
    /// Extra heart slots: bHeartOne adds 1 to the maximum and bHeartTwo adds 2. They are cleared by
    /// StartGame and ClearExtraHeart.
    /// </summary>
    [HideInInspector] public bool bHeartTwo = false;
    [HideInInspector] public bool bHeartOne = false;

    /// <summary>
    /// Drops both extras and trims hearts down to the base maximum if they were above it.
    /// </summary>
    public void ClearExtraHeart()
    {
        bHeartOne = false;
        bHeartTwo = false;

        if (clsSaveLoadManager.clsSaveData.nHeart > clsSaveLoadManager.clsSaveData.nMaxHeart)
        {
            clsSaveLoadManager.clsSaveData.nHeart = clsSaveLoadManager.clsSaveData.nMaxHeart;
        }

        this.SetHeart(clsSaveLoadManager.clsSaveData.nHeart);
    }

    public void AddExtraHeartOne()
    {
        bHeartOne = true;
        this.FullHeart();
    }

    public void AddExtraHeartTwo()
    {
        bHeartTwo = true;
        this.FullHeart();
    }

    /// <summary>
    /// True only when hearts equal exactly the maximum including extras. For example, with
    /// nMaxHeart 4 and both extras set, 7 is full.
    /// </summary>
    public bool IsHeartFull()
    {
        if(clsSaveLoadManager.clsSaveData.nHeart == clsSaveLoadManager.clsSaveData.nMaxHeart + (bHeartOne ? 1 : 0) + (bHeartTwo ? 2 : 0))
        {
            return true;
        }
        return false;
    }

    #endregion

    #region Score

    bool AddScore(int n)
    {
        this.SetScore(clsSaveLoadManager.clsSaveData.nScore + n);

        return true;
    }

    /// <summary>
    /// Raises the saved best score whenever the current score goes past it.
    /// </summary>
    void SetScore(int n)
    {
        clsSaveLoadManager.clsSaveData.nScore = n;
        if (clsSaveLoadManager.clsSaveData.nScore > clsSaveLoadManager.clsSaveData.nMaxScore)
        {
            clsSaveLoadManager.clsSaveData.nMaxScore = clsSaveLoadManager.clsSaveData.nScore;
        }
        txtScore.text = clsSaveLoadManager.clsSaveData.nScore.ToString();
    }

    #endregion

    #region Snd

    /// <summary>
    /// Every PlaySnd variant creates a new sound player prefab instance for each sound and plays
    /// nothing at all when sound is off in the save data.
    /// </summary>
    public void PlaySnd(int idx)
    {
        if (clsSaveLoadManager.clsSaveData.bSoundOn == true)
        {
            GameObject objPlayer = Instantiate(preSndPlayer, this.transform) as GameObject;
            SoundPlayer player = objPlayer.GetComponent<SoundPlayer>();
            player.PlaySound(sndClips[idx], 1f, 0f);
        }
    }

    void PlaySndCircleHit()
    {
        if (clsSaveLoadManager.clsSaveData.bSoundOn == true)
        {
            GameObject objPlayer = Instantiate(preSndPlayer, this.transform) as GameObject;
            SoundPlayer player = objPlayer.GetComponent<SoundPlayer>();
            player.PlaySound(sndCircleHit[Random.Range(0, sndCircleHit.Count)], 1f, 0f);
        }
    }

    public void PlaySndExplosion()
    {
        if (clsSaveLoadManager.clsSaveData.bSoundOn == true)
        {
            GameObject objPlayer = Instantiate(preSndPlayer, this.transform) as GameObject;
            SoundPlayer player = objPlayer.GetComponent<SoundPlayer>();
            player.PlaySound(sndExplosion[Random.Range(0, sndExplosion.Count)], 1f, 0f);
        }
    }

    public void PlaySndDelay(int idx, float t)
    {
        if (clsSaveLoadManager.clsSaveData.bSoundOn == true)
        {
            GameObject objPlayer = Instantiate(preSndPlayer, this.transform) as GameObject;
            SoundPlayer player = objPlayer.GetComponent<SoundPlayer>();
            player.PlaySound(sndClips[idx], 1f, t);
        }
    }

    public void PlaySnd(AudioClip ac, float volume = 1f, float delay = 0f)
    {
        if (clsSaveLoadManager.clsSaveData.bSoundOn == true)
        {
            GameObject objPlayer = Instantiate(preSndPlayer, this.transform) as GameObject;
            SoundPlayer player = objPlayer.GetComponent<SoundPlayer>();
            player.PlaySound(ac, volume, delay);
        }
    }

    /// <summary>
    /// Returns the created player so the caller can manage it, or null when sound is off.
    /// </summary>
    public SoundPlayer PlaySnd(Transform parent, int idx, float ltime, float volume, float delay)
    {
        if (clsSaveLoadManager.clsSaveData.bSoundOn == true)
        {
            GameObject objPlayer = Instantiate(preSndPlayer, parent) as GameObject;
            SoundPlayer player = objPlayer.GetComponent<SoundPlayer>();
            if (player != null)
            {
                player.PlaySound(sndClips[idx], ltime, volume, delay);                
            }
            return player;
        }

        return null;
    }

    public void PlaySndBossHit()
    {
        if (clsSaveLoadManager.clsSaveData.bSoundOn == true)
        {
            GameObject objPlayer = Instantiate(preSndPlayer, this.transform) as GameObject;
            SoundPlayer player = objPlayer.GetComponent<SoundPlayer>();
            player.PlaySound(sndBossHit[Random.Range(0, sndBossHit.Count)], 1f, 0f);
        }
    }

    public void PlaySndBossDie()
    {
        if (clsSaveLoadManager.clsSaveData.bSoundOn == true)
        {
            GameObject objPlayer = Instantiate(preSndPlayer, this.transform) as GameObject;
            SoundPlayer player = objPlayer.GetComponent<SoundPlayer>();
            player.PlaySound(sndBossDie[Random.Range(0, sndBossDie.Count)], 1f, 0f);
        }
    }

    public void PlaySndCircleDie()
    {
        if (clsSaveLoadManager.clsSaveData.bSoundOn == true)
        {
            GameObject objPlayer = Instantiate(preSndPlayer, this.transform) as GameObject;
            SoundPlayer player = objPlayer.GetComponent<SoundPlayer>();
            player.PlaySound(sndCircleDie[Random.Range(0, sndCircleDie.Count)], 1f, 0f);
        }
    }

    #endregion

    /// <summary>
    /// On a win, it explodes the circle, grants 1 heart (up to the maximum), sends every knife
    /// except the last one added flying, raises the best stage, checks for unlocks and saves. After
    /// gameOverUIDelay seconds it goes to a boss-defeated screen (classic), a challenge victory
    /// screen (challenge) or the next stage. A loss either offers a revive or stops the circle and
    /// leaves after the delay.
    /// </summary>
    void GameOver(bool win = false)
    {
        clsSkillManager.HideSkill();

        if (win == true)
        {
            clsCircleSpin.PlayExplode();

            this.AddHeart(1);

            for (int i = 0; i < knifes.Count; i++)
            {
                if (i != knifes.Count - 1)
                {
                    knifes[i].KnifeFly();
                }
            }

            if (clsSaveLoadManager.clsSaveData.nStage > clsSaveLoadManager.clsSaveData.nMaxStage)
            {
                clsSaveLoadManager.clsSaveData.nMaxStage = clsSaveLoadManager.clsSaveData.nStage;
            }

            // Passes the zero-based stage, which matches how CheckIfAddLevelKnife computes star
            // indices.
            this.CheckIfAddLevelKnife(clsSaveLoadManager.clsSaveData.nStage - 1);

            // Saving happens after the unlock check, so newly unlocked knives are written together
            // with the stage progress.
            clsSaveLoadManager.Save();

            bool isBoss = false;

            if (nBossID >= 10000)
            {
                // Multiples of 5 are boss stages. In classic mode that shows the boss-defeated UI,
                // which later calls DoNextStageFromBossDefeated.
                if (clsSaveLoadManager.clsSaveData.nStage > 0 && clsSaveLoadManager.clsSaveData.nStage % 5 == 0)
                {
                    isBoss = true;
                    Invoke("DoShowBossDefeatedUI", gameOverUIDelay);
                }
                else
                {
                    isBoss = false;
                    Invoke("DoNextStage", gameOverUIDelay);
                }

                SDKMgr.Inst.FinishLevel("classic", clsSaveLoadManager.clsSaveData.nStage, isBoss);
            }
            else
            {
                if (clsSaveLoadManager.clsSaveData.nStage > 0 && clsSaveLoadManager.clsSaveData.nStage % 5 == 0)
                {
                    isBoss = true;
                    Invoke("DoShowChallengesVictoryUI", gameOverUIDelay);
                }
                else
                {
                    isBoss = false;
                    Invoke("DoNextStage", gameOverUIDelay);
                }

                SDKMgr.Inst.FinishLevel("challenge", clsSaveLoadManager.clsSaveData.nStage, isBoss);
            }
        }
        else
        {
            if (CanShowReviveAds() == true)
            {
                this.ShowContinueUI();
            }
            else
            {
                clsCircleSpin.RotateStop();

                Invoke("DoLeaveGame", gameOverUIDelay);
            }            
        }
    }

    void ShowContinueUI()
    {
        clsUIGame.ShowGameContinue();
    }

    /// <summary>
    /// A completed video restores up to 4 hearts (clamped to the maximum) and spawns a knife so
    /// play resumes. A failed or skipped video leaves the game after the usual delay.
    /// </summary>
    public void ViewAdsForGameContinue()
    {
        clsSDKMgr.ShowVideoForLife((ret) =>
        {
            if(ret == true)
            {
                AddHeart(4);
                clsUIGame.UpdatePlayerKnife();

                this.SpawnKnife();
            }
            else
            {
                clsCircleSpin.RotateStop();
                Invoke("DoLeaveGame", gameOverUIDelay);
            }
        });
    }

    public void LeaveGameFromUIContinue()
    {
        clsCircleSpin.RotateStop();

        this.DoLeaveGame();
    }

    /// <summary>
    /// The knives are returned to the pool before the boss-defeated screen is shown.
    /// </summary>
    void DoShowBossDefeatedUI()
    {
        this.ClearKnife();
        clsUIBossDefeated.ShowMe();
    }

    public void DoNextStageFromBossDefeated()
    {
        this.DoNextStage();
    }

    /// <summary>
    /// New players always get the offer. Otherwise the first offer in a run comes from stage 4
    /// onward. After one offer in this run, further offers come only on boss stages (stage % 5 ==
    /// 0) with a 1-in-10 chance. Showing an offer marks it as used and clears the new-player flag.
    /// </summary>
    bool CanShowReviveAds()
    {
        bool ret = false;
        if(clsSaveLoadManager.clsSaveData.bNewPlayer == true)
        {
            ret = true;
        }
        else
        {
            if (bReviveAdsOpened == true)
            {
                if (clsSaveLoadManager.clsSaveData.nStage % 5 == 0)
                {
                    if (UnityEngine.Random.Range(0, 10) == 0)
                    {
                        ret = true;
                    }
                }
            }
            else
            {
                if (clsSaveLoadManager.clsSaveData.nStage == 4)
                {
                    ret = true;
                }
                else if (clsSaveLoadManager.clsSaveData.nStage == 5)
                {
                    ret = true;
                }
                else if (clsSaveLoadManager.clsSaveData.nStage > 5)
                {
                    ret = true;
                }
            }
        }
        
        if(ret == true)
        {
            bReviveAdsOpened = true;
            clsSaveLoadManager.clsSaveData.bNewPlayer = false;
        }

        return ret;
    }

    /// <summary>
    /// Shows a game-win interstitial unless ads are removed, then any weapon unlock, then the
    /// challenge victory UI.
    /// </summary>
    void DoShowChallengesVictoryUI()
    {
        this.ClearKnife();

        if (clsSaveLoadManager.clsSaveData.bNoAds == false)
        {
            clsSDKMgr.ShowInterstitial_GameWin();
        }

        this.ShowWeaponUnlock(() =>
        {
            clsUIManager.OnShowUIChallengesVictory();
        });
    }

    /// <summary>
    /// Invoked by name after a win; it clears knives and shows any unlock before advancing.
    /// </summary>
    void DoNextStage()
    {
        this.ClearKnife();

        this.ShowWeaponUnlock(() =>
        {
            this.NextStage();
        });
    }

    /// <summary>
    /// Saves and reports the failed level (classic reports max stage, challenge reports max
    /// challenge), then shows the matching lost screen. A lose interstitial follows unless ads are
    /// removed.
    /// </summary>
    void DoLeaveGame()
    {
        this.ClearKnife();
        clsSaveLoadManager.Save();

        if (nBossID >= 10000)
        {
            SDKMgr.Inst.MaxStage(clsSaveLoadManager.clsSaveData.nStage);
            SDKMgr.Inst.FailLevel("classic", clsSaveLoadManager.clsSaveData.nStage);

            clsUIManager.OnShowUIPlayLost();
        }
        else
        {
            SDKMgr.Inst.MaxChallenge(clsSaveLoadManager.clsSaveData.nStage);
            SDKMgr.Inst.FailLevel("challenge", clsSaveLoadManager.clsSaveData.nStage);

            clsUIManager.OnShowUIChallengesLost();
        }          

        if (clsSaveLoadManager.clsSaveData.bNoAds == false)
        {
            clsSDKMgr.ShowInterstitial_GameLose();
        }
    }

    #region KnifeList

    /// <summary>
    /// Returns every tracked knife to the pool and forgets them all; both the thrown knives and the
    /// circle's pre-set knives go back.
    /// </summary>
    public void ClearKnife()
    {
        for (int i = 0; i < knifes.Count; i++)
        {
            clsKnifeLib.AddKnifeToLib(knifes[i]);
        }
        knifes.Clear();
    }

    #endregion

    #region Shop

    /// <summary>
    /// Choosing a knife that is not current makes it current, updates every current-knife sprite,
    /// saves and reports it. Choosing the current knife again plays a deny sound and opens a
    /// dialog, chosen by shop page, that offers to start a game. Pages 3 and 4 offer both modes:
    /// choice 1 starts a challenge, and any other choice starts classic.
    /// </summary>
    public void ChgCurKnifeFromShop(int pageidx, int id, Sprite knife)
    {
        if (clsSaveLoadManager.clsSaveData.nCurKnifeID != id)
        {
            clsSaveLoadManager.clsSaveData.nCurKnifeID = id;
            sptCurKnife = knife;
            this.UpdateCurKnifeObj();

            clsSaveLoadManager.Save();

            SDKMgr.Inst.UseKnife(id);

            Inst.PlaySnd((int)typSndClips.KnifeFly);
        }
        else
        {
            this.PlaySnd((int)typSndClips.ButtonDeny);

            switch (pageidx)
            {
                case 1:
                    clsUITopDlg.ShowMe(3, (sel) =>
                    {
                        if (sel == 1)
                        {
                            PlayChallengeFromShop();
                        }
                    });
                    break;

                case 2:
                    clsUITopDlg.ShowMe(5, (sel) =>
                    {
                        if (sel == 1)
                        {
                            PlayClasicFromShop();
                        }
                    });
                    break;

                case 3:
                case 4:
                    clsUITopDlg.ShowMe(7, (sel) =>
                    {
                        if (sel == 1)
                        {
                            PlayChallengeFromShop();
                        }
                        else
                        {
                            PlayClasicFromShop();
                        }
                    });
                    break;

                default:
                    clsUITopDlg.ShowMe(1, (sel) =>
                    {
                        if (sel == 1)
                        {
                            PlayClasicFromShop();
                        }
                    });
                    break;
            }            
        }
    }

    /// <summary>
    /// Buys a knife with tomatoes only when the player has enough and does not own it yet. It then
    /// deducts the tomatoes, saves and shows the unlock before refreshing the shop. When the player
    /// owns it already, nothing happens. When there are too few tomatoes, a dialog offers a classic
    /// game.
    /// </summary>
    public void GetTomatoKnifeFromShop(int id, int need_tomato)
    {
        if (clsSaveLoadManager.clsSaveData.nApple >= need_tomato)
        {
            if (clsSaveLoadManager.clsSaveData.dicPlayerKnives.ContainsKey(id) == false)
            {
                clsSaveLoadManager.clsSaveData.dicPlayerKnives[id] = 1;
                nAddNewWeapon = id;

                this.SubApple(need_tomato);
                clsSaveLoadManager.Save();
                this.ShowWeaponUnlock(() => { clsUIManager.UpdateShopList(); });
            }
        }
        else
        {
            clsUITopDlg.ShowMe(2, (sel) =>
            {
                if (sel == 1)
                {
                    this.PlayClasicFromShop();
                }
            });
        }
    }

    public void BuyKnifeFromShop(int id)
    {
        if (clsSaveLoadManager.clsSaveData.dicPlayerKnives.ContainsKey(id) == false)
        {
            clsSaveLoadManager.clsSaveData.dicPlayerKnives[id] = 1;
            nAddNewWeapon = id;

            clsSaveLoadManager.Save();
            this.ShowWeaponUnlock(() => { clsUIManager.UpdateShopList(); });
        }
    }

    /// <summary>
    /// Each ad view adds 1 to the knife's stored count, creating the entry at 1. When leftad is 1
    /// or less, this view completes the unlock and the weapon-get screen is shown before the shop
    /// refreshes.
    /// </summary>
    public void GetADKnifeFromShop(int id, int leftad)
    {
        if (clsSaveLoadManager.clsSaveData.dicPlayerKnives.ContainsKey(id) == true)
        {
            clsSaveLoadManager.clsSaveData.dicPlayerKnives[id]++;
        }
        else
        {
            clsSaveLoadManager.clsSaveData.dicPlayerKnives[id] = 1;
        }

        if (leftad <= 1)
        {
            nAddNewWeapon = id;

            clsSaveLoadManager.Save();
            this.ShowWeaponUnlock(() => { clsUIManager.UpdateShopList(); });
        }
        else
        {
            clsSaveLoadManager.Save();
            clsUIManager.UpdateShopList();
        }

    }

    #endregion

    public void ChallengeByTopDlg()
    {
        clsUITopDlg.ShowMe(4, (sel) =>
        {
            if (sel == 1)
            {
                this.PlayChallengeFromShop();
            }
        });
    }

    public void ClasicByTopDlg()
    {
        clsUITopDlg.ShowMe(6, (sel) =>
        {
            if (sel == 1)
            {
                this.PlayClasicFromShop();
            }
        });
    }

    /// <summary>
    /// Starts classic mode with a random classic boss from the data tables.
    /// </summary>
    public void PlayClasicFromShop()
    {
        int id = clsDBTabs.GetClassicBossRandomID(false);
        clsUIManager.OnShowUIGame(id);
    }

    public void PlayChallengeFromShop()
    {
        clsUIManager.OnShowUIChallengesSel();
    }

    void SetCurKnife(int id)
    {
        clsSaveLoadManager.clsSaveData.nCurKnifeID = id;
        sptCurKnife = clsDBTabs.GetKnifeSprite(id);
        this.UpdateCurKnifeObj();
    }

    void UpdateCurKnifeObj()
    {
        lstImgCurKnives.ForEach(item => { item.sprite = sptCurKnife; });
        lstSptCurKnives.ForEach(item => { item.sprite = sptCurKnife; });
    }

    public void OnVibrate()
    {
        if (clsSaveLoadManager.clsSaveData.bVibrateOn == true)
        {
            Handheld.Vibrate();
        }
    }

    public void BgShake(bool big)
    {
        clsUIManager.BgShake(big);
    }

    public void DoNoAds()
    {
        clsSaveLoadManager.clsSaveData.bNoAds = true;
        clsSaveLoadManager.Save();

        clsUIManager.UpdateBtnNoAds();
        clsSDKMgr.ClearAdsAll();
    }

    public void DoNoAdsAndAddAllAdKnives()
    {
    }

    public void DoReopenAds()
    {
        clsSaveLoadManager.clsSaveData.bNoAds = false;
        clsSaveLoadManager.Save();

        clsUIManager.UpdateBtnNoAds();
        clsSDKMgr.ReOpenAdsAll();
    }

    /// <summary>
    /// On regaining focus, it refreshes both reward timers, may show an in-game interstitial unless
    /// ads are removed, and signs in. On losing focus, it signs off and saves, so progress is
    /// written when the app goes to the background.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if(focus == true)
        {
            clsDailyReward.InitMe(clsSaveLoadManager.clsSaveData.dtDailyReward);            
            clsTimeReward.InitMe(clsSaveLoadManager.clsSaveData.dtTimeReward);

            if (clsSaveLoadManager.clsSaveData.bNoAds == false)
            {
                clsSDKMgr.ShowInterstitial_InGame();
            }

            clsSDKMgr.SignIn();            
        }
        else
        {
            clsSDKMgr.SignOff();
            clsSaveLoadManager.Save();            
        }        
    }

    //new tag version   //////////////////////////
    private Dictionary<int, List<int>> dicTagData;

    /// <summary>
    /// Adds a knife ID to a knife class's tag list without duplicates, creating the dictionary or
    /// list if missing.
    /// </summary>
    public void AddTag(int cls, int knifeid)
    {
        if (dicTagData == null)
        {
            dicTagData = new Dictionary<int, List<int>>();
        }

        if (dicTagData.ContainsKey(cls) == true)
        {
            if (dicTagData[cls] != null)
            {
                for (int i = 0; i < dicTagData[cls].Count; i++)
                {
                    if (dicTagData[cls][i] == knifeid)
                    {
                        return;
                    }
                }
            }
            else
            {
                dicTagData[cls] = new List<int>();
            }
            dicTagData[cls].Add(knifeid);
        }
        else
        {
            dicTagData[cls] = new List<int>();
            dicTagData[cls].Add(knifeid);
        }
    }

    /// <summary>
    /// Tags the knife under every class in the knife table whose list contains that ID.
    /// </summary>
    public void AddTag(int knifeid)
    {
        foreach(KeyValuePair<int, List<KnivesData>> kp in clsDBTabs.dicKnivesData)
        {
            var kd = kp.Value.Find(knife => knife.id.Equals(knifeid));
            if(kd != null)
            {
                this.AddTag(kp.Key, kd.id);
            }            
        }
    }

    /// <summary>
    /// Removes every copy of the ID from the class's list, and removes the class key once its list
    /// is empty or null. This keeps the "any tags" checks below based on key counts.
    /// </summary>
    public void SubTag(int cls, int knifeid)
    {
        if (dicTagData != null)
        {
            if (dicTagData.ContainsKey(cls) == true)
            {
                if (dicTagData[cls] != null)
                {
                    dicTagData[cls].RemoveAll(n => n == knifeid);

                    if (dicTagData[cls].Count < 1)
                    {
                        dicTagData[cls] = null;
                    }
                }

                if (dicTagData[cls] == null)
                {
                    dicTagData.Remove(cls);
                }
            }
        }
    }

    public void SubTag(int knifeid)
    {
        foreach (KeyValuePair<int, List<KnivesData>> kp in clsDBTabs.dicKnivesData)
        {
            var kd = kp.Value.Find(knife => knife.id.Equals(knifeid));
            if (kd != null)
            {
                this.SubTag(kp.Key, kd.id);
            }
        }
    }

    /// <summary>
    /// Reads classes 0–3 from misc entries "knife_cls_0" to "knife_cls_3", each a comma-separated
    /// list of knife IDs. int.Parse throws on any entry that is not an integer; for example, a
    /// trailing comma gives an empty entry.
    /// </summary>
    private void StrToTagData()
    {
        for (int i = 0; i < 4; i++)
        {
            string kname = "knife_cls_" + i.ToString();
            if (clsSaveLoadManager.clsSaveData.dicMisc.ContainsKey(kname) == true)
            {
                string sval = clsSaveLoadManager.clsSaveData.dicMisc[kname];

                if (string.IsNullOrEmpty(sval) == false)
                {
                    string[] arr = sval.Split(',');
                    for (int j = 0; j < arr.Length; j++)
                    {
                        int knifeid = int.Parse(arr[j]);
                        this.AddTag(i, knifeid);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Writes classes 0–3 back as comma-separated strings, for example [3, 7] becomes "3,7". A
    /// class with no tags gets an empty string. It must run before a save for the tags to reach the
    /// save file.
    /// </summary>
    public void TagDataToStr()
    {
        for (int i = 0; i < 4; i++)
        {
            string kname = "knife_cls_" + i.ToString();
            string sval = string.Empty;

            if (dicTagData != null)
            {
                if (dicTagData.ContainsKey(i) == true)
                {
                    if (dicTagData[i] != null)
                    {
                        for (int j = 0; j < dicTagData[i].Count; j++)
                        {
                            sval += dicTagData[i][j].ToString();
                            if (j < dicTagData[i].Count - 1)
                            {
                                sval += ",";
                            }
                        }
                    }
                }
            }

            clsSaveLoadManager.clsSaveData.dicMisc[kname] = sval;
        }
    }

    /// <summary>
    /// True when any class still has tags, which relies on SubTag removing empty classes.
    /// </summary>
    public bool BtnKnivesTagShow()
    {
        if (dicTagData == null || dicTagData.Count == 0)
        {
            return false;
        }

        return true;
    }

    public bool BtnKnivesClsTagShow(int cls)
    {
        if (dicTagData == null || dicTagData.Count == 0)
        {
            return false;
        }

        if (dicTagData.ContainsKey(cls) == true && dicTagData[cls] != null && dicTagData[cls].Count >0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True when the given knife ID is tagged under the given class.
    /// </summary>
    public bool BtnKnivesItemTagShow(int cls, int knifeid)
    {
        if (dicTagData == null || dicTagData.Count == 0)
        {
            return false;
        }

        if (dicTagData.ContainsKey(cls) == true && dicTagData[cls] != null && dicTagData[cls].Count > 0)
        {
            for(int i=0; i<dicTagData[cls].Count; i++)
            {
                if(dicTagData[cls][i] == knifeid)
                {
                    return true;
                }
            }
        }

        return false;
    }

    //new tag version   //////////////////////////
}
