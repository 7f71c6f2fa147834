/*
 * Runs the knife-throwing game as a scene singleton. Start loads the data tables, then the save
 * file, then OnDataReady restores the current knife, apples, reward timers and "new" knife tags. A
 * stage goes StartGame or NextStage, then InitCircleSpin and SpawnKnife; ThrowKnife releases the
 * knife, and the public KnifeOn… handlers react to what it hits. The last hit calls
 * GameOver(true), which schedules DoNextStage or a boss/victory screen through string-named Invoke
 * calls. All of this shares nBossID (10000 and above is classic, 0–9999 is challenge) and the
 * saved fields nStage, nHeart, nApple and nScore, which each step reads and rewrites.
 */
using UnityEngine;
using KnifeGo.DBClass;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace KnifeGo
{
	[RequireComponent(typeof(SaveLoadManager))]
	public class GameManager : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake to the first instance only; a second GameManager leaves it pointing at the
		/// first.
		/// </summary>
		public static GameManager Inst;	//=== Initialize the GameManager singleton ===//

		//=== Components ===//
	#region Components
		[Header("Classes")]
		public HinderLib clsHinderLib;
		public KnifeLib clsKnifeLib;
        public SDKMgr clsSDKMgr;
		public UITopDlg clsUITopDlg;
		public BtnTimeReward clsDailyReward;
		public BtnTimeReward clsTimeReward;
		public UIReward clsUIReward;
		public NetVer clsNetVer;
	#endregion Components
	#region GameScene
		[Header("GameScene")]
		public BgCommon clsBgCommon;
		public Animator aniCircle;
		public Transform transKnifeSpawn;
		public Transform transKnivesOnTarget;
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
        [HideInInspector]
        public SkillManager clsSkillManager;
        public FXManager clsFXManager;
        public AudioSource clsAudioSource;
        public ShakeCamera clsShakeCamera;
    #endregion GameScene
    #region UI
        [Header("UI")]
        public UILogo clsLogoUI;
		public UIShop clsUIShop;
		public GameObject objMainUI;
		public GameObject objGameUI;
		public GameObject objGameScene;
		public EmitKnives clsEmitKnives;
        public InGameRating clsInGameRating;
        public UIGotTomato clsUIGotTomato;
		public Text txtScore;
		public Animator aniTextScore;
		public TopConis clsTopConis;
		public UIBossDefeated clsUIBossDefeated;
        [HideInInspector]
        public WeaponGetManager clsWeaponGetManager;
        public UIDailyReward clsUIDailyReward;
		public UIVIP clsUIVIP;
    #endregion UI
    #region GameUI
        [Header("GameUI")]
        public StageProgress clsStageProgress;
        public Text txtStage;
        public Text txtTrunkHP;
		public SlidingNumber clsTxtTomato;
		public UIGame clsUIGame;
		public TestLvScript objTestLvScript;
    #endregion GameUI
    #region 管理類別
        [HideInInspector]
		public SaveLoadManager clsSaveLoadManager;
		[HideInInspector]
		public DBTabs clsDBTabs;
    #endregion 管理類別

		//===  Variables ===//
	#region Variables
		[Header("Variables")]
		public float gameOverUIDelay = 3.0f;
		[HideInInspector]
		public int nBossID = -1;

		public GameObject preSndPlayer;
		public List<AudioClip> sndClips;
		public List<AudioClip> sndCircleHit;
		public List<AudioClip> sndCircleDie;
		public List<AudioClip> sndBossHit;
		public List<AudioClip> sndBossDie;
		public List<AudioClip> sndExplosion;
		public List<AudioClip> sndGlassCrack;

        /// <summary>
        /// Id of the knife unlocked by the last win or shop action, or -1 for none.
        /// ShowWeaponUnlock reads it, and CheckIfAddLevelKnife resets it to -1 before each check.
        /// </summary>
        private int nAddNewWeapon = -1;

		/// <summary>
		/// Passed unchanged to Knife.ThrowKnife for every throw.
		/// </summary>
		public float fThrowKnifeForce = 20.0f;
		/// <summary>
		/// UpdateSkipData records a classic skip point only when the rounded-down stage is above
		/// this value. With the default 15, the first stage that records one is 16.
		/// </summary>
		public int nClassicSkipMinStage = 15;
        public int nPlayerMaxHeart = 2;

		/// <summary>
		/// Every knife taken from clsKnifeLib during a stage is added here, both the player's
		/// knives and the pre-placed ones. ClearKnife hands them all back to the pool.
		/// </summary>
		private List<Knife> knifes;
		/// <summary>
		/// Gate for ThrowKnife. SpawnKnife sets it and a successful throw clears it, so only one
		/// knife flies at a time.
		/// </summary>
		private bool canThrowKnife;

		[HideInInspector]
		public UIManager clsUIManager;

		private Sprite sptCurKnife;
		public List<Image> lstImgCurKnives;
		public List<SpriteRenderer> lstSptCurKnives;

        [HideInInspector]
        public int nGameTimes;

        private bool bReviveAdsOpened;

        private bool bIsSkipStage;

        /// <summary>
        /// Maps a knife class key to the knife ids that carry a "new" tag. It is rebuilt from
        /// dicMisc in StrToTagData and written back by TagDataToStr.
        /// </summary>
        private Dictionary<int, List<int>> dicTagData;

        [HideInInspector]
        public Knife clsCurKnife;
        [HideInInspector]
        public bool bHeartTwo;
        [HideInInspector]
        public bool bHeartOne;
		public GameObject objHandDir;
		public bool bAutoFullHeart;
		[HideInInspector]
		public bool bIsVIP1;
	#endregion Variables

        //=== Test Skill ===//
        #region Test Skill
        private bool bHippoTestMode;

        #endregion Test Skill

        //=== Test 新玩家經驗方案 ===//
        #region Test
        private bool bABTestPegLightning;
        #endregion Test ===//

        public string sUDID;

		/// <summary>
		/// Awake resolves sibling components and hides the popup panels before any Start runs. The
		/// logo stays visible until OnDataReady.
		/// </summary>
		void Awake()
        {
            if(Inst == null)
            {
                Inst = this;
            }

			sUDID = SystemInfo.deviceUniqueIdentifier;

            dicTagData = new Dictionary<int, List<int>>();
            
            knifes = new List<Knife>();

			// These GetComponent calls look on this same GameObject; SaveLoadManager is guaranteed
			// there by the RequireComponent attribute.
			clsUIManager = GetComponent<UIManager>();

			clsSaveLoadManager = GetComponent<SaveLoadManager>();
            clsWeaponGetManager = GetComponent<WeaponGetManager>();
            clsDBTabs = GetComponent<DBTabs>();
			clsSkillManager = GetComponent<SkillManager>();

			clsLogoUI.gameObject.SetActive(true);
			clsUITopDlg.gameObject.SetActive(false);
			clsUIReward.gameObject.SetActive(false);
            clsInGameRating.gameObject.SetActive(false);
            clsUIGotTomato.gameObject.SetActive(false);
            clsUIBossDefeated.gameObject.SetActive(false);
            clsUIDailyReward.gameObject.SetActive(false);
			clsUIVIP.HideMe();
        }

        // Use this for initialization
        void Start()
		{
			// Keeps the screen on and drops vSync, so the 60 fps target set below takes effect.
			Screen.sleepTimeout = SleepTimeout.NeverSleep;

			QualitySettings.vSyncCount = 0;
			Application.targetFrameRate = 60;

			//Menu and Editor.
			if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
			{
				objTestLvScript.InitMe(true);
			}
			else
			{
				objTestLvScript.InitMe(false);
			}

            clsHinderLib.InitMe();
			clsSkillManager.InitMe();

			// LoadDBTab reports progress as (min, max, txt). The save file is loaded only on the
			// callback where min equals max, so OnDataReady never runs before the tables exist.
			clsDBTabs.LoadDBTab( (min, max, txt) =>
				{
					if(min == max)
					{
						ShowDataLoadComment(txt);

						clsSaveLoadManager.Load( (ret)=>
							{
								// Return codes: 0 means an existing save, 1 means a first install,
								// and any other value means a save from a different version that
								// was cleared. OnDataReady runs in every case.
								if(ret == 0) ShowDataLoadComment("save data loaded.");
								else if(ret == 1) ShowDataLoadComment("load save data, player is first install this game.");
								else ShowDataLoadComment("load save data, different version, data clean.");

                                OnDataReady();
                            });
					}
					else ShowDataLoadComment(txt);
				});
		}

		void Update()
		{
		}

        private void ShowDataLoadComment(string s)
        {
        }

        /// <summary>
        /// Runs once, after both the tables and the save are loaded. Tags are rebuilt before the
        /// first Save so that the saved misc data starts from the loaded tags.
        /// </summary>
        private void OnDataReady()
        {
            nGameTimes = 0;

            StrToTagData();
            clsSaveLoadManager.Save();
            clsTxtTomato.InitMe(clsSaveLoadManager.clsSaveData.nApple);
            SetCurKnife(clsSaveLoadManager.clsSaveData.nCurKnifeID);
            SDKMgr.Inst.UseKnife(clsSaveLoadManager.clsSaveData.nCurKnifeID);

            clsDailyReward.InitMe(clsSaveLoadManager.clsSaveData.dtDailyReward);
            clsTimeReward.InitMe(clsSaveLoadManager.clsSaveData.dtTimeReward);

			clsFXManager.InitMe();

			CheckShowDailyReward();

            clsLogoUI.HideMe();

            PlayMusic(clsSaveLoadManager.GetMusic());


            // Calls the ad/IAP setup directly with true.
            OnNetVerInitEnd(true);
        }

        private void OnNetVerInitEnd(bool ish)
        {
            clsSDKMgr.InitMe(ish);
            clsSDKMgr.clsIAPMgr.CheckIsNoAdsDelay();
        }

        #region Test Skill
        /////////////////////
        ///  Test Skill
        /////////////////////
        public void SwitchHippoTester(Action<bool> cb)
        {
            if (clsUIManager.IsUIShow(AniUI.AniUITag.CONFIG))
            {
                if(bHippoTestMode)
                {
                    clsSaveLoadManager.LockAllKnife((ret) =>
                    {
                        // After a successful lock the current knife is reset to id 0. A locked-out
                        // selection would otherwise stay equipped.
                        if(ret)
                        {
                            SetCurKnife(0);
                        }
                        bHippoTestMode = false;

                        PlaySnd(11);
                        cb(bHippoTestMode);
                    });
                }
                else
                {
                    clsSaveLoadManager.UnlockAllKnife((ret) =>
                    {
                        bHippoTestMode = true;

                        PlaySnd(44);
                        cb(bHippoTestMode);
                    });
                }
            }
        }
        #endregion Test Skill

        private void CheckShowDailyReward()
        {
            clsUIDailyReward.CheckShowDailyReward();
        }

        public void OnLogoUIClick()
		{
			clsUIManager.OnShowUIMain();
			clsSDKMgr.SignIn();
		}
        #region UIGame

        #region CircleSpin
        /// <summary>
        /// Sets the displayed HP and its maximum to the same value n.
        /// </summary>
        public void SetCircleHP(int n)
        {
            clsUIGame.SetHPVal(n, n);
        }

        #endregion CircleSpin

        #region GameStart
        /// <summary>
        /// Resets the per-run state and then builds the target. stage is 1-based, so InitCircleSpin
        /// gets stage - 1. The player can throw only after GetKnifeSkillId calls back.
        /// </summary>
        public void StartGame(int bossid, int stage = 1)
        {
            objHandDir.SetActive(true);
            clsCurKnife = null;
            clsFXManager.Clear();
            bReviveAdsOpened = false;

            nBossID = bossid;
            // A classic run that starts past stage 1 is marked as a skip start. Challenge runs and
            // stage 1 always clear the flag.
            if(nBossID >= 10000 && stage != 1)
            {
                bIsSkipStage = true;
            }
            else
            {
                bIsSkipStage = false;
            }
            ClearKnife();

			SetStage(stage);
			if(objTestLvScript.isAdmin)
			{
				clsSaveLoadManager.clsSaveData.nMaxHeart = nPlayerMaxHeart;
			}
			else
			{
				clsSaveLoadManager.clsSaveData.nMaxHeart = nPlayerMaxHeart;
			}

            bHeartOne = false;
            bHeartTwo = false;
            // Hearts refill to nMaxHeart because both extra-heart flags were just cleared.
            SetHeart(clsSaveLoadManager.clsSaveData.nMaxHeart);

            clsTxtTomato.InitMe(clsSaveLoadManager.clsSaveData.nApple);
            SetScore(0);
            if(nBossID >= 10000)
            {
                SDKMgr.Inst.StartLevel("classic", clsSaveLoadManager.clsSaveData.nStage);
            }
            else
            {
                SDKMgr.Inst.StartLevel("challenge", clsSaveLoadManager.clsSaveData.nStage);
            }
            //Skill
            clsDBTabs.GetKnifeSkillId(clsSaveLoadManager.clsSaveData.nCurKnifeID, (skill0, skill1, skill2) =>
            {
                clsSkillManager.ShowSkill(skill0, skill1, skill2);

                InitCircleSpin(stage - 1);

                CanThrowKnife();
            });
        }


        /// <summary>
        /// Opens the game UI on the boss that the table lists after the current one. A result of -1
        /// means there is none, and then nothing happens.
        /// </summary>
        public void NextChallenge()
        {
            int bossid = clsDBTabs.GetNextChallengeBossID(nBossID);
            if(bossid != -1)
            {
                clsUIManager.OnShowUIGame(bossid);
            }
        }

        public bool HaveNextChallengeBoss()
        {
            return clsDBTabs.HaveNextChallengeBoss(nBossID);
        }

        /// <summary>
        /// Advances a stage inside the same run. The stage counter is bumped first, so the modulo
        /// checks below see the new number; for example, going from 4 to 5 plays the knife emit
        /// before the stage is built.
        /// </summary>
        private void NextStage()
        {
            nGameTimes ++;

            AddStage();
			clsFXManager.Clear();

            objHandDir.SetActive(true);

            if(nBossID >= 10000)
            {
                SDKMgr.Inst.StartLevel("classic", clsSaveLoadManager.clsSaveData.nStage);
            }
            else
            {
                SDKMgr.Inst.StartLevel("challenge", clsSaveLoadManager.clsSaveData.nStage);
            }

            if(clsSaveLoadManager.clsSaveData.nStage % 5 == 0)
            {
                clsEmitKnives.Emit(ContinueFromCheckIsBoss);
            }
            else
            {
                ContinueFromCheckIsBoss();
            }
        }

        /// <summary>
        /// A classic boss stage is a stage number with remainder 0 mod 5. The stage right after it
        /// (6, 11, …) draws a new random classic boss and switches the background to that boss's
        /// scene. A challenge run moves on to the next boss id instead.
        /// </summary>
        private void ContinueFromCheckIsBoss()
        {
            //隨機換Boss
            if (nBossID >= 10000 && clsSaveLoadManager.clsSaveData.nStage % 5 == 1)
            {
                nBossID = clsDBTabs.GetClassicBossRandomID();
                int sceneid = clsDBTabs.GetBossSceneIdx(nBossID);
                clsUIManager.ShowGameBkgrd(sceneid);
            }
            else if (nBossID >= 0 && nBossID < 10000)
            {
                nBossID++;
            }


            //Skill
            clsDBTabs.GetKnifeSkillId(clsSaveLoadManager.clsSaveData.nCurKnifeID, (skill0, skill1, skill2) =>
            {
                clsSkillManager.ShowSkill(skill0, skill1, skill2);

                // nStage is 1-based, so stage 7 builds the target as index 6.
                InitCircleSpin(clsSaveLoadManager.clsSaveData.nStage - 1);

                CanThrowKnife();
            });
        }

        /// <summary>
        /// The rating panel opens only when the misc entry "rating" exists and equals "no". A
        /// missing key shows nothing.
        /// </summary>
        public void ShowRatingUI()
        {
            Dictionary<string, string> dicdata = clsSaveLoadManager.GetDicMisc();
            if(dicdata.ContainsKey("rating"))
            {
                if(dicdata["rating"] == "no")
                {
                    clsInGameRating.gameObject.SetActive(true);
                }
            }
        }
        #endregion UIGame

        public void ClearGameTimes()
        {
            nGameTimes = 0;
        }

		/// <summary>
		/// Ends the current stage as a win without a hit: it plays the final-hit sounds and takes
		/// the LastThrow path.
		/// </summary>
		public void AdminKill() {
			PlayKnifeOnCircleSnd (true);
			LastThrow ();
		}
		#endregion GameStart

		#region KnifeLogic
		/// <summary>
		/// Spawns the next knife and opens the throw gate. It is also called by name via Invoke in
		/// OnTestLvScript, so renaming it breaks that call.
		/// </summary>
		private void CanThrowKnife()
        {
            SpawnKnife();
            canThrowKnife = true;
        }


		/// <summary>
		/// st is the number of the stage just cleared minus one (GameOver passes nStage - 1). Any
		/// knife it grants goes straight into dicPlayerKnives and gets a "new" tag; if several
		/// qualify, only the last id stays in nAddNewWeapon.
		/// </summary>
		void CheckIfAddLevelKnife(int st)
        {
            nAddNewWeapon = -1;
    #region 過關解鎖
            if (nBossID >= 10000)
            {
                //經典模式 新武器
                clsDBTabs.dicKnivesData[2].ForEach((item) =>
                    {
                        // In classic, a knife's cost is the stage threshold; -1 marks knives that
                        // stage progress never unlocks. Example: cost 20 unlocks once st reaches
                        // 20, which is on clearing stage 21.
                        if(st >= item.cost && item.cost != -1
                            && !clsSaveLoadManager.clsSaveData.dicPlayerKnives.ContainsKey(item.id))
                        {
                            clsSaveLoadManager.clsSaveData.dicPlayerKnives.Add(item.id, 1);
                            nAddNewWeapon = item.id;

                            AddTag(item.id);
                        }
                    });
            }
            else
            {
                // Star rating from the position within a five-stage block: st 4 (stage 5) gives
                // star 5, and st 7 (stage 8) gives 3. The best star and the time it was reached
                // are kept per boss, and both are overwritten only by a higher star.
                int nBossStar = (st%5)+1;
                if(nBossStar > clsSaveLoadManager.clsSaveData.lstBossLastKilledStar[nBossID])
                {
                    clsSaveLoadManager.clsSaveData.lstBossLastKilledStar[nBossID] = nBossStar;
                    clsSaveLoadManager.clsSaveData.lstBossLastKilledTime[nBossID] = System.DateTime.Now;
                }


                // Challenge knives unlock only on a 5-star clear. Their cost holds the boss id
                // that must be beaten.
                if(nBossStar == 5)
                {
                    //挑戰模式 新武器
                    clsDBTabs.dicKnivesData[1].ForEach((item) =>
                    {
                        //打倒解鎖
                        if(nBossID == item.cost && !clsSaveLoadManager.clsSaveData.dicPlayerKnives.ContainsKey(item.id))
                        {
                            clsSaveLoadManager.clsSaveData.dicPlayerKnives.Add(item.id, 1);
                            nAddNewWeapon = item.id;

                            AddTag(item.id);
                        }
                    });
                }
            }
    #endregion 過關解鎖
        }


        /// <summary>
        /// Shows the unlock popup when a new knife is pending, then continues with cb. When no
        /// knife is pending, cb runs at once. Callers pass the next step, such as NextStage or a
        /// shop refresh.
        /// </summary>
        private void ShowWeaponUnlock(System.Action cb)
        {
            if(nAddNewWeapon != -1)
            {
                clsWeaponGetManager.AddNewWeaponGet(nAddNewWeapon, ()=>
                    {
                        //因為這兩隻刀不給免費倍增，所以跳評分
                        if(nAddNewWeapon == 19 || nAddNewWeapon == 20)
                            ShowRatingUI();
                        
                        cb();
                    });
            }
            else
            {
                cb();
            }
        }

		/// <summary>
		/// stage is 0-based here. Classic uses a per-stage script and grows the target; challenge
		/// uses the boss's own script at scale 1.
		/// </summary>
		void InitCircleSpin(int stage)
		{
			if(nBossID >= 10000)
			{
				string script = clsDBTabs.GetStageScript (stage);

				//===Circle Scale Up Rate ===//
				float fScaleUpRate = 1.0f + (0.05f * (stage / 5)); //5
				if(fScaleUpRate > 1.5f) fScaleUpRate = 1.5f;

				clsCircleSpin.InitMe (nBossID, 
					clsDBTabs.GetBossSprite(nBossID), 
					clsDBTabs.GetBossAvatarColors(nBossID), 
					stage,
					script, 
					fScaleUpRate
				);
			}
			else
			{
				string script = clsDBTabs.GetLvScript (nBossID);
				clsCircleSpin.InitMe (nBossID, 
					clsDBTabs.GetBossSprite(nBossID), 
					clsDBTabs.GetBossAvatarColors(nBossID), 
					stage,
					script,
					//=== Circle Scale Up Rate ===//
					1f
				);
			}
		}

        /// <summary>
        /// Restarts the board from a test script: it cancels every pending Invoke, including any
        /// queued stage transition, then resets to stage 1 with 4 hearts and enables throwing after
        /// 0.5 s.
        /// </summary>
        public void OnTestLvScript(string s)
        {
            CancelInvoke();

            ClearKnife();

            SetStage(1);
            SetHeart(4);
            SetScore(0);
            clsCircleSpin.InitMeByTestLvScript(s);

            Invoke("CanThrowKnife", 0.5f);
        }

		/// <summary>
		/// Takes the current knife from the pool at the spawn point and fades it up from 1 unit
		/// below in 0.2 s. If the pool returns null, no knife appears and the gate is left
		/// unchanged.
		/// </summary>
		void SpawnKnife()
        {
            Knife knife = clsKnifeLib.GetKnifeFromLib(clsSaveLoadManager.clsSaveData.nCurKnifeID, transKnifeSpawn);
            if(knife != null)
            {
				knife.InitMe();

				Vector3 start = new Vector3(transKnifeSpawn.position.x, transKnifeSpawn.position.y - 1f, transKnifeSpawn.position.z);
                knife.transform.rotation = transKnifeSpawn.rotation;
                knife.transform.localScale = Vector3.one;
                knife.gameObject.SetActive(true);
                knife.FadeIn(start, transKnifeSpawn.position, 0.2f);

                // Tracking the knife here is what lets ClearKnife return it to the pool later.
                knifes.Add(knife);

                canThrowKnife = true;

				clsFXManager.OnSpawnKnife(knife);
            }
        }


        /// <summary>
        /// Ignored unless a knife is ready. The UI knife counter is decremented and the throw sound
        /// plays before the knife lookup, so both happen even if no active knife is found under the
        /// spawn point.
        /// </summary>
        public void ThrowKnife()
        {
            if(canThrowKnife)
            {
                clsUIGame.SubPlayerKnife(1);
                clsCircleSpin.OnCircleAniReady();

                PlaySnd(sndClips[7], 0.3f);

                Knife knife = transKnifeSpawn.GetComponentInChildren<Knife> (false);
                if(knife != null)
                {
                    clsCurKnife = knife;

                    // Detaching from the spawn point lets the knife move on its own. Later lookups
                    // with GetComponentInChildren then find only the next spawned knife.
                    knife.transform.parent = null;
				    knife.ThrowKnife(fThrowKnifeForce);
				    canThrowKnife = false;

                    // When fewer than 2 HP remain, this throw is the last one needed, so the
                    // last-throw effect starts while the knife is in flight.
                    if(clsUIGame.GetHP() < 2)
                    {
						clsFXManager.OnLastThrow(knife);
                    }
                }
            }
        }

        #region TestThrowKnife
        /// <summary>
        /// Throws every it seconds through a repeating Invoke of DoTestThrowKnife.
        /// </summary>
        public void TestThrowKnife(float it)
        {
            InvokeRepeating("DoTestThrowKnife", 0, it);
        }

        void DoTestThrowKnife()
        {
            // Stops once HP drops to 1, so the final hit is left to a normal throw.
            if(clsUIGame.GetHP() > 1)
            {
                ThrowKnife();
            }
            else
            {
                CancelInvoke("DoTestThrowKnife");
            }
        }
        #endregion TestThrowKnife

        /// <summary>
        /// Places a pre-stuck obstacle knife (pool id 0). Only its handle collider is on, so thrown
        /// knives bounce off it but it never sticks.
        /// </summary>
        public void SetPreKnifeOnCircle(Vector3 pos, Quaternion rot, Transform rp, Transform  p)
        {
            Knife knife = clsKnifeLib.GetKnifeFromLib(0, rp);

            if(knife != null)
            {
				knife.InitMe();

				knife.bladeCol.enabled = false;
				knife.handleCol.enabled = true;

                // The position is set while the knife is still a child of rp. It is then flipped
                // 180° and pushed 0.25 along its own up axis, and only after that moved under p,
                // which keeps the world pose.
                knife.transform.localPosition = pos;
                knife.transform.rotation = rot;
                knife.transform.Rotate(0,0,180, Space.Self);
                knife.transform.Translate(0, 0.25f, 0, Space.Self);
                knife.transform.parent = p;

                knife.gameObject.SetActive(true);

                knifes.Add(knife);
            }
        }

		/// <summary>
		/// A knife hit another knife. It costs one heart; if a heart remains, the knife counter is
		/// refreshed and a replacement is spawned, otherwise the stage is lost.
		/// </summary>
		public void KnifeOnKnife(Knife knife, Vector3 pos)
        {
            // z = -1 puts the particles in front of the board; y is fixed at -0.1 instead of the
            // hit height.
            pos.z = -1;
            pos.y = -0.1f;
			parSplash.transform.position = pos;
            parSplash.Emit(3);
            clsBkFlash.PlayFlash(0.2f);
            PlaySnd(4);
            // OnVibrate is called by name, so renaming it breaks this delayed call.
            Invoke("OnVibrate", 0.3f);

			clsFXManager.OnHinderHit(knife);

			bool ret = SubHeart(1);
			if(ret)
			{
				clsUIGame.UpdatePlayerKnife();
				SpawnKnife();
			}
			else
			{
				GameOver();
			}
        }

        /// <summary>
        /// Spawns a flying coin from the hit point to the top-bar coin target. Coin3D does the
        /// movement; nothing here changes the apple count.
        /// </summary>
        public void KnifeOnApple(Vector3 pos)
        {
            pos.z = -1;
			parKnife8.transform.position = pos;
            parKnife8.Emit(1);

            GameObject goCoin = Instantiate(preCoin3D, transCoins);
            Coin3D clsCoin3D = goCoin.GetComponent<Coin3D>();
            clsCoin3D.InitMe(pos, transCoinTarget.position);

            PlaySnd(27);
        }

		public void KnifeOnCoin_1(Vector3 pos)
		{
			pos.z = -1;
			parKnife8.transform.position = pos;
			parKnife8.Emit(1);

			GameObject goCoin = Instantiate(preCoin3D_1, transCoins);
			Coin3D clsCoin3D = goCoin.GetComponent<Coin3D>();
			clsCoin3D.InitMe(pos, transCoinTarget.position);

			PlaySnd (1);
		}

		/// <summary>
		/// Costs 2 hearts. The result of SubHeart is not checked here, so the heart display can
		/// reach 0 without GameOver being called from this method.
		/// </summary>
		public void KnifeOnPoison(Knife knife, Vector3 pos)
        {
            pos.z = -1;
			parPoison.transform.position = pos;
            parPoison.Emit(38);

            PlaySnd(0);

			clsFXManager.OnHinderHit(knife);

            SubHeart(2);
        }

		public void KnifeOnTimeScale(Knife knife, Vector3 pos)
        {
            pos.z = -1;

			parKnife8.transform.position = pos;
            parKnife8.Emit(1);

			clsFXManager.OnTimeScaleHit();
        }

        /// <summary>
        /// Explosions are added only on classic stages that are not boss stages (stage mod 5 not
        /// 0). danger is true when exactly 2 HP remain.
        /// </summary>
        public void KnifeOnGrenade(Vector3 pos)
        {
            if(nBossID >= 10000 && clsSaveLoadManager.clsSaveData.nStage % 5 != 0)
            {
                bool danger = clsUIGame.GetHP() == 2;
                clsCircleSpin.AddExplosion(pos, danger);
            }
        }

		public void KnifeOnSnow(Knife knife, Vector3 pos)
		{
			pos.z = -1;

			parKnife8.transform.position = pos;
			parKnife8.Emit(1);

			// Passes a speed rate of 3 to the spinning target.
			clsCircleSpin.SetCircleSpinSpeedRate (3f);

			clsFXManager.OnSnowHit ();
		}

        /// <summary>
        /// Handles a knife sticking in the target. It returns true only when this hit finished the
        /// target. With no hearts left the hit is turned into a loss before any effects play.
        /// </summary>
        public bool KnifeOnCircle(Knife knife, Vector3 hitpos, Vector3 knifepos, Quaternion rot)
        {
            if(clsSaveLoadManager.clsSaveData.nHeart < 1)
            {
                GameOver();
                return false;
            }

            hitpos.z = -1;

            parFragment.transform.position = hitpos;
            parFragment.Emit(3);

            aniCircle.SetTrigger("OnShake");
            Invoke("OnVibrateShort", 0.3f);

            //Knife Line Explosion
            List<Knife> lstKnifes = CheckKnifeDistance(knife.transform.position);
            switch(lstKnifes.Count)
            {
                case 1: AddScore(2, hitpos); break;
                //===Peg Lightning Test between 0/1//

                case 2:
                    // With the test flag set, each two-knife hit picks one of four outcomes at
                    // random (Range(0,4) returns 0–3): explode the first, the second, both, or
                    // neither. Each outcome plays a flash.
                    if(bABTestPegLightning)
                    {
                        switch(UnityEngine.Random.Range(0,4))
                        {
                            case 0:
                                lstKnifes[0].KnifeExplosion();
                                clsBkFlash.PlayFlash (0.5f, true, 1);
                                break;
                            case 1:
                                lstKnifes[1].KnifeExplosion();
                                clsBkFlash.PlayFlash (0.5f, true, 1);
                                break;
                            case 2:
                                lstKnifes[0].KnifeExplosion();
                                lstKnifes[1].KnifeExplosion();
                                clsBkFlash.PlayFlash (0.5f, true, 2);
                                break;
                            default:
                                clsBkFlash.PlayFlash (0.5f, true, 0);
                                break;
                        }
                    }
                    AddScore(5, hitpos); 
                    break;
                default: AddScore(1, hitpos); break;
            }

            // Cracks appear only on classic non-boss stages, as with grenades. Boss stages (mod 5
            // = 0) and challenge stages skip them.
            if(nBossID >= 10000 && clsSaveLoadManager.clsSaveData.nStage % 5 != 0)
            {
                bool danger = clsUIGame.GetHP() == 2;
                clsCircleSpin.AddCrack(hitpos, rot, danger);
            }

            // While SubHPVal returns true the target survives: skills run, hit effects play and a
            // new knife spawns, and the method returns false. Otherwise control falls through to
            // the final-hit path.
            if(clsUIGame.SubHPVal(1))
            {
                PlayKnifeOnCircleSnd(false);
                //skill
                clsSkillManager.RunSkill();

                clsFXManager.OnCircleHit(knife);

                SpawnKnife();
                return false;
            }
            else
            {
                if(nBossID >= 0 && nBossID < 10000)
                {
                    BgShake(true);
                }
            }

            PlayKnifeOnCircleSnd(true);
            clsFXManager.OnLastHit(knife);
            LastThrow();
            return true;
        }

        /// <summary>
        /// Searches only the knives parented under transKnivesOnTarget, by world distance. The list
        /// can be empty.
        /// </summary>
        List<Knife> CheckKnifeDistance(Vector3 kpos)
        {
            Knife[] knives = transKnivesOnTarget.GetComponentsInChildren<Knife>();
            List<Knife> lstknives = new List<Knife>();
            foreach(Knife item in knives)
            {
                float fDist = Vector3.Distance(kpos, item.transform.position);
                if(fDist < 0.55f)
                {
                    lstknives.Add(item);
                }
            }

            return lstknives;
        }

		/// <summary>
		/// Only the final hit plays sounds here: the target-break sound, plus the boss-death sound
		/// in challenge mode. A false argument plays nothing.
		/// </summary>
		void PlayKnifeOnCircleSnd(bool islast)
		{
			if(islast)
			{
				PlaySndCircleDie();

				if(nBossID >= 0 && nBossID < 10000)
				{
					PlaySndBossDie();
				}
			}
		}

        /// <summary>
        /// Classic non-boss stages use a random target-hit clip. Three specific boss ids pick
        /// randomly from their own three clips (Range's upper bound is exclusive, so 46..48,
        /// 49..51, 52..54). Everything else plays clip 12.
        /// </summary>
        public void PlayHitCircleSnd()
        {
            if(nBossID >= 10000 && clsSaveLoadManager.clsSaveData.nStage % 5 != 0)
            {
                PlaySndCircleHit();
            }
            else if(nBossID == 10012)
            {
                PlaySnd(UnityEngine.Random.Range(46, 49));
            }
            else if(nBossID == 10013)
            {
                PlaySnd(UnityEngine.Random.Range(49, 52));
            }
            else if(nBossID == 10014)
            {
                PlaySnd(UnityEngine.Random.Range(52, 55));
            }
            else
            {
                PlaySnd(12);
            }
        }

		/// <summary>
		/// Challenge wins shake the camera with the shake plugin's first preset. Both modes then
		/// end the stage as a win.
		/// </summary>
		private void LastThrow()
        {
            if(nBossID >= 0 && nBossID < 10000)
            {
                Com.LuisPedroFonseca.ProCamera2D.ShakePreset sp = Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.ShakePresets[0];
                Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.Shake(sp);
            }

            GameOver(true);
        }

		void AddStage()
        {
            clsSaveLoadManager.clsSaveData.nStage ++;
            SetStage(clsSaveLoadManager.clsSaveData.nStage);
        }

        /// <summary>
        /// Writes the stage and shows its place in the five-stage block: stage 7 shows (6 % 5) + 1
        /// = 2, stage 5 shows 5, and stage 6 starts again at 1.
        /// </summary>
        void SetStage(int n)
        {
            clsSaveLoadManager.clsSaveData.nStage = n;
            txtStage.text = "STAGE " + clsSaveLoadManager.clsSaveData.nStage.ToString();

            clsStageProgress.SetVal((clsSaveLoadManager.clsSaveData.nStage-1) % 5 + 1);
        }

        public void AddApple(int n = 1, bool snd = false)
        {
            SetApple(clsSaveLoadManager.clsSaveData.nApple + n, snd);
        }

        void SubApple(int n, bool snd = false)
        {
            SetApple(clsSaveLoadManager.clsSaveData.nApple - n, snd);
        }

		public void ShakeCoins()
		{
			clsTopConis.ShakeCoins();
		}

		public void PlayCoinsReward()
		{
			clsTopConis.RewardCoins();
		}

        /// <summary>
        /// Negative totals are clamped to 0, so SubApple cannot drive the saved apple count below
        /// zero.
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

		//Only ShowTomatoCnt, snd is sound effect
		public void AddTomatoOnlyShow(int shownum, bool snd = false)
        {
			bool hasshake = clsTxtTomato.SetNumber(shownum, snd);
            if(hasshake)
            {
				clsTopConis.ShakeCoins();
            }
        }

		/// <summary>
		/// Changes the saved total without touching the display. Pair it with one of the show
		/// methods to make the counter match.
		/// </summary>
		public void AddTomatoOnlyData(int dt, bool save = false)
		{
			clsSaveLoadManager.clsSaveData.nApple += dt;
			if(save)
				clsSaveLoadManager.Save();
		}

		public void UpdateTomatoOnlyShow(bool snd = false)
        {
            bool hasshake = clsTxtTomato.SetNumber(clsSaveLoadManager.clsSaveData.nApple, snd);
            if(hasshake)
            {
                clsTopConis.RewardCoins();
            }
        }

		public void UpdateTomatoCnt(bool snd = false)
		{
			SetApple(clsSaveLoadManager.clsSaveData.nApple, snd);
			clsTopConis.ShakeCoins();
		}

        public void ShowGotTomatoUI(int tc)
        {
            clsUIGotTomato.ShowMe(tc);
        }

        /// <summary>
        /// Subtracts n and clamps the result to 0..cap, where the cap counts the extra-heart flags.
        /// It returns false only when hearts fall below 1. Example: nMaxHeart 2 with bHeartTwo
        /// gives cap 4; SubHeart(-4) from 1 gives 5, which is stored as 4 and returns true.
        /// </summary>
        bool SubHeart(int n = 1)
        {
            clsSaveLoadManager.clsSaveData.nHeart -= n;
            
            int maxheart = clsSaveLoadManager.clsSaveData.nMaxHeart;
            if(bHeartOne)
            {
                maxheart ++;
            }
            if(bHeartTwo)
            {
                maxheart+= 2;
            }

            if(clsSaveLoadManager.clsSaveData.nHeart < 1)
            {
                SetHeart(0);
                return false;
            }
            else if (clsSaveLoadManager.clsSaveData.nHeart > maxheart)
            {
                SetHeart(maxheart);
                return true;
            }
            else
            {
                SetHeart(clsSaveLoadManager.clsSaveData.nHeart);
                return true;
            }
        }

        /// <summary>
        /// A negative subtraction, so adding hearts goes through the same cap.
        /// </summary>
        void AddHeart(int n = 1)
        {
            SubHeart(-n);
        }

        /// <summary>
        /// Stores n as given, without clamping, and passes it to the UI with the current cap.
        /// Callers that must stay in range go through SubHeart.
        /// </summary>
        void SetHeart(int n)
        {
            clsSaveLoadManager.clsSaveData.nHeart = n;
            int maxheart = clsSaveLoadManager.clsSaveData.nMaxHeart;
            if(bHeartOne)
            {
                maxheart ++;
            }
            if(bHeartTwo)
            {
                maxheart += 2;
            }
            
            clsUIGame.SetHeart(clsSaveLoadManager.clsSaveData.nHeart, maxheart);
        }

        public void FullHeart()
        {
            int maxheart = clsSaveLoadManager.clsSaveData.nMaxHeart;
            if(bHeartOne)
            {
                maxheart ++;
            }

            if(bHeartTwo)
            {
                maxheart+= 2;
            }

            SetHeart(maxheart);
        }

        /// <summary>
        /// Drops both bonus flags and trims hearts to the base maximum. Example: 4 hearts with
        /// nMaxHeart 2 become 2.
        /// </summary>
        public void ClearExtraHeart()
        {
            bHeartOne = false;
            bHeartTwo = false;
            if(clsSaveLoadManager.clsSaveData.nHeart > clsSaveLoadManager.clsSaveData.nMaxHeart)
            {
                clsSaveLoadManager.clsSaveData.nHeart = clsSaveLoadManager.clsSaveData.nMaxHeart;
            }

            SetHeart(clsSaveLoadManager.clsSaveData.nHeart);
        }

        public void AddExtraHeartOne()
        {
            bHeartOne = true;
            FullHeart();
        }

        public void AddExtraHeartTwo()
        {
            bHeartTwo = true;
            FullHeart();
        }

        /// <summary>
        /// True only when hearts equal the full cap exactly, including any bonus hearts.
        /// </summary>
        public bool IsHeartFull()
        {
            if(clsSaveLoadManager.clsSaveData.nHeart == clsSaveLoadManager.clsSaveData.nMaxHeart + (bHeartOne ? 1 : 0) + (bHeartTwo ? 2 : 0))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Sets the score and raises the best score if needed; the text is updated at once. Used to
        /// reset to 0 at stage start.
        /// </summary>
        void SetScore(int n)
        {
            clsSaveLoadManager.clsSaveData.nScore = n;

            if(clsSaveLoadManager.clsSaveData.nScore > clsSaveLoadManager.clsSaveData.nMaxScore)
            {
                clsSaveLoadManager.clsSaveData.nMaxScore = clsSaveLoadManager.clsSaveData.nScore;
            }

            txtScore.text = clsSaveLoadManager.clsSaveData.nScore.ToString();
        }

		/// <summary>
		/// Updates the data and best score right away, but the text label changes only when
		/// AddScoreOneUpdate is called.
		/// </summary>
		private void AddScore(int cnt, Vector3 hitpos)
		{
			clsSaveLoadManager.clsSaveData.nScore += cnt;

			if(clsSaveLoadManager.clsSaveData.nScore > clsSaveLoadManager.clsSaveData.nMaxScore)
			{
				clsSaveLoadManager.clsSaveData.nMaxScore = clsSaveLoadManager.clsSaveData.nScore;
			}

			clsUIGame.FlyScore(cnt, hitpos, txtScore.transform.position);
		}

        public void AddScoreOneUpdate()
        {
            txtScore.text = clsSaveLoadManager.clsSaveData.nScore.ToString();
            aniTextScore.SetTrigger("OnActive");
        }
        #endregion KnifeLogic

		#region Sounds
        /// <summary>
        /// Every PlaySnd variant below creates a new sound-player prefab instance per sound and
        /// does nothing while sound is switched off. The int overloads index sndClips directly.
        /// </summary>
        public void PlaySnd(int idx)
        {
            PlaySndVol(idx, 1f);
        }

		public void PlaySndVol(int idx, float volume = 1f)
		{
			if(clsSaveLoadManager.clsSaveData.bSoundOn)
			{
				GameObject goSndPlayer = Instantiate(preSndPlayer, transform);
				SoundPlayer soundPlayer = goSndPlayer.GetComponent<SoundPlayer>();
				soundPlayer.PlaySound(sndClips[idx], volume);
			}
		}

        void PlaySndCircleHit()
        {
            if(clsSaveLoadManager.clsSaveData.bSoundOn)
            {
                GameObject goSndPlayer = Instantiate(preSndPlayer, transform);
                SoundPlayer soundPlayer = goSndPlayer.GetComponent<SoundPlayer>();
                soundPlayer.PlaySound(sndCircleHit[UnityEngine.Random.Range(0, sndCircleHit.Count)]);
            }
        }

        public void PlaySndExplosion()
        {
            if(clsSaveLoadManager.clsSaveData.bSoundOn)
            {
                GameObject goSndPlayer = Instantiate(preSndPlayer, transform);
                SoundPlayer soundPlayer = goSndPlayer.GetComponent<SoundPlayer>();
                soundPlayer.PlaySound(sndExplosion[UnityEngine.Random.Range(0, sndExplosion.Count)]);
            }
        }

        public void PlaySndGlassCrack()
        {
            if(clsSaveLoadManager.clsSaveData.bSoundOn)
            {
                GameObject goSndPlayer = Instantiate(preSndPlayer, transform);
                SoundPlayer soundPlayer = goSndPlayer.GetComponent<SoundPlayer>();
                soundPlayer.PlaySound(sndGlassCrack[UnityEngine.Random.Range(0, sndGlassCrack.Count)], 0.3f);
            }
        }

		public void PlaySndDelay(int idx, float t)
		{
			if (clsSaveLoadManager.clsSaveData.bSoundOn)
			{
				GameObject goSndPlayer = Instantiate(preSndPlayer, transform);
				SoundPlayer soundPlayer = goSndPlayer.GetComponent<SoundPlayer>();
				soundPlayer.PlaySound(sndClips[idx], 1f, t);
			}
		}

		public void PlaySnd(AudioClip ac, float volume = 1f, float delay = 0f)
		{
			if (clsSaveLoadManager.clsSaveData.bSoundOn)
			{
				GameObject goSndPlayer = Instantiate(preSndPlayer, transform);
				SoundPlayer soundPlayer = goSndPlayer.GetComponent<SoundPlayer>();
				soundPlayer.PlaySound(ac, volume, delay);
			}
		}

		/// <summary>
		/// Unlike the other variants, this one parents the player to the given transform and
		/// returns it; it returns null when sound is off.
		/// </summary>
		public SoundPlayer PlaySnd(Transform parent, int idx, float ltime, float volume, float delay = 0f)
		{
			if (clsSaveLoadManager.clsSaveData.bSoundOn)
			{
				GameObject goSndPlayer = Instantiate(preSndPlayer, parent);
				SoundPlayer soundPlayer = goSndPlayer.GetComponent<SoundPlayer>();
                if(soundPlayer != null)
                {
				    soundPlayer.PlaySound(sndClips[idx], ltime, volume, delay);
                }
                return soundPlayer;
			}
            else
            {
                return null;
            }
		}

        public void PlaySndBossHit()
        {
            if(clsSaveLoadManager.clsSaveData.bSoundOn)
            {
                GameObject goSndPlayer = Instantiate(preSndPlayer, transform);
                SoundPlayer soundPlayer = goSndPlayer.GetComponent<SoundPlayer>();
                soundPlayer.PlaySound(sndBossHit[UnityEngine.Random.Range(0, sndBossHit.Count)]);
            }
        }

        public void PlaySndBossDie()
        {
            if(clsSaveLoadManager.clsSaveData.bSoundOn)
            {
                GameObject goSndPlayer = Instantiate(preSndPlayer, transform);
                SoundPlayer soundPlayer = goSndPlayer.GetComponent<SoundPlayer>();
                soundPlayer.PlaySound(sndBossDie[UnityEngine.Random.Range(0, sndBossDie.Count)]);
            }
        }

        public void PlaySndCircleDie()
        {
            if(clsSaveLoadManager.clsSaveData.bSoundOn)
            {
                GameObject goSndPlayer = Instantiate(preSndPlayer, transform);
                SoundPlayer soundPlayer = goSndPlayer.GetComponent<SoundPlayer>();
                soundPlayer.PlaySound(sndCircleDie[UnityEngine.Random.Range(0, sndCircleDie.Count)]);
            }
        }
        #endregion Sounds

		#region Level
        /// <summary>
        /// Ends a stage. A win saves progress, unlocks knives and schedules the next screen after
        /// gameOverUIDelay. A loss always opens the continue screen, because CanShowReviveAds
        /// returns true.
        /// </summary>
        void GameOver(bool win = false)
        {
            clsSkillManager.HideSkill();

            if (win)
            {
				clsCircleSpin.PlayExplode();

                // With auto-refill on, a win adds one heart, still capped by SubHeart.
                if (bAutoFullHeart)
                {
                    AddHeart();
                }

                // Every tracked knife except the last one in the list plays its fly-off animation.
                for(int i = 0; i < knifes.Count; i ++)
                {
                    if(i != knifes.Count - 1)
                    {
                        knifes[i].KnifeFly();
                    }
                }
                
                if(clsSaveLoadManager.clsSaveData.nStage > clsSaveLoadManager.clsSaveData.nMaxStage)
                {
                    clsSaveLoadManager.clsSaveData.nMaxStage = clsSaveLoadManager.clsSaveData.nStage;
                }


                // The stage has not been advanced yet, so nStage - 1 is the index of the stage
                // just cleared.
                CheckIfAddLevelKnife(clsSaveLoadManager.clsSaveData.nStage - 1);


                clsSaveLoadManager.Save();

                bool isboss = false;
                if(nBossID >= 10000)
                {
                    // Stages 5, 10, 15, … are boss stages. Classic shows the boss-defeated screen;
                    // challenge shows the victory screen. Other stages go to DoNextStage. The
                    // Invoke targets are method names, so renaming those methods silently breaks
                    // the flow.
                    if(clsSaveLoadManager.clsSaveData.nStage > 0 && clsSaveLoadManager.clsSaveData.nStage % 5 == 0)
                    {
                        isboss = true;
                        Invoke("DoShowBossDefeatedUI", gameOverUIDelay);
                    }
                    else
                    {
                        isboss = false;
                        Invoke("DoNextStage", gameOverUIDelay);
                    }
                    SDKMgr.Inst.FinishLevel("classic", clsSaveLoadManager.clsSaveData.nStage, isboss);
                }
                else
                {
                    if(clsSaveLoadManager.clsSaveData.nStage > 0 && clsSaveLoadManager.clsSaveData.nStage % 5 == 0)
                    {
                        isboss = true;
                        Invoke("DoShowChallengesVictoryUI", gameOverUIDelay);
                    }
                    else
                    {
                        isboss = false;
                        Invoke("DoNextStage", gameOverUIDelay);
                    }
                    SDKMgr.Inst.FinishLevel("challenge", clsSaveLoadManager.clsSaveData.nStage, isboss);
                }
            }
            else
            {
				if(nBossID >= 10000)
				{
					// A classic loss records the skip point before the continue screen opens.
					UpdateSkipData();
				}

				if (CanShowReviveAds ())
				{
					ShowContinueUI();
                }
                else
                {
                    ShowGameOverUI(true);
                }
            }

        }


        /// <summary>
        /// Stops the target spinning and shows the lost screen, after gameOverUIDelay or at once.
        /// </summary>
        void ShowGameOverUI(bool isdelay)
        {
			clsCircleSpin.RotateStop();
            if(isdelay)
            {
                Invoke("DoLeaveGame", gameOverUIDelay);
            }
            else
            {
                DoLeaveGame();
            }
        }

        #region skipdata
        public void SaveClassicStageSkipPoint()
        {
            if (nBossID >= 10000)
            {
                UpdateSkipData();
            }
        }

        /// <summary>
        /// Rounds the stage down to the first stage of its five-stage block: stage 23 gives
        /// ((22/5)*5)+1 = 21, and stage 5 gives 1. The stored value has the form
        /// "0,time,bossid,stage", and the stage is read back from index 3.
        /// </summary>
        void UpdateSkipData()
        {
            int will_skip = ((clsSaveLoadManager.clsSaveData.nStage - 1) / 5) * 5 + 1; //1/5/10/15..
            if(clsSaveLoadManager.clsSaveData.dicMisc != null)
            {
                if(clsSaveLoadManager.clsSaveData.dicMisc.ContainsKey("ClassicSkipData"))
                {
                    string[] data = clsSaveLoadManager.clsSaveData.dicMisc["ClassicSkipData"].Split(new char[]{','});
                    int ori = int.Parse(data[3]);
                    // An existing entry is replaced only by a higher block start that is also
                    // above nClassicSkipMinStage; otherwise it is kept.
                    if(will_skip > ori && will_skip > nClassicSkipMinStage)
                    {
                        clsSaveLoadManager.clsSaveData.dicMisc["ClassicSkipData"] = "0," + System.DateTime.Now.ToString() + "," + nBossID.ToString() + "," + will_skip.ToString();
                    }
                }
                else if(will_skip > nClassicSkipMinStage)
                {
                    clsSaveLoadManager.clsSaveData.dicMisc["ClassicSkipData"] = "0," + System.DateTime.Now.ToString() + "," + nBossID.ToString() + "," + will_skip.ToString();
                }
				else
				{
					// With no entry and no qualifying stage, a placeholder entry is written with
					// the minimum date, boss 10000 and stage 0.
					clsSaveLoadManager.clsSaveData.dicMisc["ClassicSkipData"] = "0," + System.DateTime.MinValue.ToString() + "," + "10000" + ",0";
				}
            }
        }
        #endregion skipdata

        #region Revive
        void ShowContinueUI()
        {
            clsUIGame.ShowGameContinue();
        }

        /// <summary>
        /// After a rewarded video, the player gets 4 hearts (capped) and a fresh knife, and play
        /// continues. When no reward comes, the target stops and the lost screen follows after
        /// gameOverUIDelay.
        /// </summary>
        public void ViewAdsForGameContinue()
        {
            clsSDKMgr.ShowVideoForLife((ret) =>
                {
                    if(ret)
                    {
                        AddHeart(4);
                        clsUIGame.UpdatePlayerKnife();
                        SpawnKnife();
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
            DoLeaveGame();
        }

        #endregion Revive

        /// <summary>
        /// Scheduled by GameOver on classic boss stages. The player moves on later through
        /// DoNextStageFromBossDefeated.
        /// </summary>
        void DoShowBossDefeatedUI()
        {
            ClearKnife();
            clsUIBossDefeated.ShowMe();
        }

        public void DoNextStageFromBossDefeated()
        {
            DoNextStage();
        }

		bool CanShowReviveAds()
		{
			return true; //== Always Can Revive ==//
		}

		/// <summary>
		/// Interstitial ads are skipped when bNoAds is set. The challenge victory screen opens only
		/// after any unlock popup closes.
		/// </summary>
		void DoShowChallengesVictoryUI()
        {
            ClearKnife();

            if(!clsSaveLoadManager.clsSaveData.bNoAds)
            {
				clsSDKMgr.ShowInterstitial_GameWin ();
            }

            ShowWeaponUnlock(clsUIManager.OnShowUIChallengesVictory);
        }

        /// <summary>
        /// Clears the board, shows any unlock popup, and then NextStage advances the stage counter.
        /// </summary>
        void DoNextStage()
        {
            ClearKnife();
            ShowWeaponUnlock(NextStage);
        }

        /// <summary>
        /// Saves, reports the reached stage and the failure for the current mode, and opens that
        /// mode's lost screen.
        /// </summary>
        void DoLeaveGame()
        {
            ClearKnife();
            clsSaveLoadManager.Save();

            if(nBossID >= 10000)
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
        }

        /// <summary>
        /// Returns every tracked knife to the pool and empties the list, so the next stage starts
        /// with no leftover knives.
        /// </summary>
        public void ClearKnife()
        {
            for(int i = 0; i < knifes.Count; i ++)
            {
                clsKnifeLib.AddKnifeToLib(knifes[i]);
            }
            knifes.Clear();
        }
		#endregion Level

		#region UISlot
        #region WeaponGetSlot

        /// <summary>
        /// Does nothing when the knife is already equipped. Otherwise it equips the knife,
        /// refreshes every knife icon and saves.
        /// </summary>
        public void ChgKnifeFromWeaponUnlock(int id)
        {
            if(clsSaveLoadManager.clsSaveData.nCurKnifeID != id)
            {
                clsSaveLoadManager.clsSaveData.nCurKnifeID = id;
                sptCurKnife = clsDBTabs.GetKnifeSprite(id);
                UpdateCurKnifeObj();
                clsSaveLoadManager.Save ();
				SDKMgr.Inst.UseKnife(id);
                Inst.PlaySnd(7);
            }
        }

        #endregion WeaponGetSlot

        #region ShopChange
        /// <summary>
        /// Picking a different knife equips it. Picking the one already equipped opens a dialog
        /// chosen by shop page, whose choice leads into a game mode.
        /// </summary>
        public void ChgCurKnifeFromShop(int pageidx, int id, Sprite knife)
        {
			if(clsSaveLoadManager.clsSaveData.nCurKnifeID != id)
			{
				clsSaveLoadManager.clsSaveData.nCurKnifeID = id;
				sptCurKnife = knife;
				UpdateCurKnifeObj();
				clsSaveLoadManager.Save();
				SDKMgr.Inst.UseKnife(id);
				Inst.PlaySnd(7);
			}
			else
			{
				PlaySnd(19);
				switch(pageidx)
				{
				case 1:
					//挑戰模式
					clsUITopDlg.ShowMe(3, (sel) =>
						{
							if(sel == 1)
							{
								PlayChallengeFromShop();
							}
						});
					break;

				case 2:
					//經典模式
					clsUITopDlg.ShowMe(5, (sel) =>
						{
							if(sel == 1)
							{
								PlayClasicFromShop();
							}
						});
					break;

				// On pages 3 and 4, choice 1 starts challenge selection and any other choice
				// starts classic.
				case 3:
				case 4:
					//促銷
					clsUITopDlg.ShowMe(7, (sel) =>
						{
							if(sel == 1)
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
					//全部
					clsUITopDlg.ShowMe(1, (sel) =>
						{
							if(sel == 1)
							{
								PlayClasicFromShop();
							}
						});
					break;	
				}
			}
        }

        /// <summary>
        /// With enough apples the knife is bought only if not already owned; an owned knife with
        /// enough apples leaves everything unchanged. Too few apples opens a dialog offering a
        /// classic game instead.
        /// </summary>
        public void GetTomatoKnifeFromShop(int id, int need_tomato)
        {
            if(clsSaveLoadManager.clsSaveData.nApple >= need_tomato)
            {
                if(!clsSaveLoadManager.clsSaveData.dicPlayerKnives.ContainsKey(id))
                {
                    clsSaveLoadManager.clsSaveData.dicPlayerKnives.Add(id, 1);
                    nAddNewWeapon = id;

                    SubApple(need_tomato);
                    clsSaveLoadManager.Save();

					ShowWeaponUnlock(()=>
						{
							clsUIManager.UpdateShopList();
						});
                }
            }
            else
            {
                clsUITopDlg.ShowMe(2, (sel) =>
                    {
                        if(sel == 1)
                        {
                            PlayClasicFromShop();
                        }
                    });
            }
        }

        public void BuyKnifeFromShop(int id)
        {
            if(!clsSaveLoadManager.clsSaveData.dicPlayerKnives.ContainsKey(id))
            {
                clsSaveLoadManager.clsSaveData.dicPlayerKnives.Add(id, 1);
                nAddNewWeapon = id;

                clsSaveLoadManager.Save();

				ShowWeaponUnlock(()=>
					{
						clsUIManager.UpdateShopList();
					});
            }
        }

        /// <summary>
        /// The dictionary value counts ad views for this knife. The unlock popup appears only when
        /// leftad is 1 or less; otherwise the count is saved and the shop list refreshed.
        /// </summary>
        public void GetADKnifeFromShop(int id, int leftad)
        {
            if(clsSaveLoadManager.clsSaveData.dicPlayerKnives.ContainsKey(id))
            {
                clsSaveLoadManager.clsSaveData.dicPlayerKnives[id] ++;
            }
            else
            {
                clsSaveLoadManager.clsSaveData.dicPlayerKnives.Add(id, 1);
            }

            if(leftad <= 1)
            {
                nAddNewWeapon = id;
                clsSaveLoadManager.Save();

				ShowWeaponUnlock(()=>
					{
						clsUIManager.UpdateShopList();
					});
            }
            else
            {
                clsSaveLoadManager.Save();
				clsUIManager.UpdateShopList();
            }
        }

        public void ChallengeByTopDlg()
        {
            clsUITopDlg.ShowMe(4, (sel) =>
                {
                    if(sel == 1)
                    {
                        PlayChallengeFromShop();
                    }
                });
        }

        public void ClasicByTopDlg()
        {
            clsUITopDlg.ShowMe(6, (sel) =>
            {
                if(sel == 1)
                {
                    PlayClasicFromShop();
                }
            });
        }

		/// <summary>
		/// Classic games from the shop start on a random classic boss.
		/// </summary>
		public void PlayClasicFromShop()
		{
			int bossid = clsDBTabs.GetClassicBossRandomID();
			clsUIManager.OnShowUIGame(bossid);
		}

		public void PlayChallengeFromShop()
		{
			clsUIManager.OnShowUIChallengesSel();
		}
		#endregion ShopChange
		#endregion UISlot

		#region UI
		/// <summary>
		/// Sets the knife id and sprite without saving and without the sound or usage report that
		/// the shop and unlock paths add.
		/// </summary>
		void SetCurKnife(int id)
        {
            clsSaveLoadManager.clsSaveData.nCurKnifeID = id;
            sptCurKnife = clsDBTabs.GetKnifeSprite(id);
            UpdateCurKnifeObj();
        }

        /// <summary>
        /// Pushes the current knife sprite to every registered UI image and sprite renderer.
        /// </summary>
        void UpdateCurKnifeObj()
        {
            lstImgCurKnives.ForEach((item)=>
                {
                    item.sprite = sptCurKnife;
                });

            lstSptCurKnives.ForEach((item)=>
                {
                    item.sprite = sptCurKnife;
                });
        }

        public void OnVibrate()
        {
            if(clsSaveLoadManager.clsSaveData.bVibrateOn)
            {
                // 75 ms pulse for knife-on-knife hits; OnVibrateShort uses 25 ms for target hits.
                // Both respect the vibration setting.
                Vibration.Vibrate(75);
            }
        }

        public void OnVibrateShort()
        {
            if(clsSaveLoadManager.clsSaveData.bVibrateOn)
            {
                Vibration.Vibrate(25);
            }
        }

		public void BgShake(bool big)
		{
			clsUIManager.BgShake(big);
		}

        public void ShakeCamera()
        {
            clsShakeCamera.DoShake(0.1f);
        }

        /// <summary>
        /// Saves the flag before the ads are cleared, so the setting persists even if clearing ads
        /// fails.
        /// </summary>
        public void DoNoAds()
        {
            clsSaveLoadManager.clsSaveData.bNoAds = true;
            clsSaveLoadManager.Save();
            clsUIManager.UpdateBtnNoAds();

			clsSDKMgr.ClearAdsAll ();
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
        #endregion UI

        //===Background Music Test ===//
        public void PlayMusic(bool p)
        {
            // Music starts only when the current background id is 14. Passing false stops it
            // whatever the background.
            if(p)
            {
                if(clsBgCommon.GetBkID() == 14)
                    clsAudioSource.Play();
            }
            else
            {
                clsAudioSource.Stop();
            }
        }
        //===Background Music Test ===//


		#region System
		private void OnApplicationFocus(bool focus)
		{
			// Regaining focus re-reads both reward timers from the save and signs in again. Losing
			// focus signs off and saves, which keeps progress if the app is killed in the
			// background.
			if(focus)
			{
				clsDailyReward.InitMe(clsSaveLoadManager.clsSaveData.dtDailyReward);
				clsTimeReward.InitMe(clsSaveLoadManager.clsSaveData.dtTimeReward);
				clsSDKMgr.SignIn();
			}
			else
			{
				clsSDKMgr.SignOff();
				clsSaveLoadManager.Save ();
			}
		}
		#endregion System
        #region TAG
        /// <summary>
        /// Adds knifeid under class cls, ignoring duplicates, and creates or repairs the class list
        /// when it is missing or null.
        /// </summary>
        public void AddTag(int cls, int knifeid)
        {
            if(dicTagData == null)
            {
                dicTagData = new Dictionary<int, List<int>>();
            }

            if(dicTagData.ContainsKey(cls))
            {
                if(dicTagData[cls] != null)
                {
                    for(int i = 0; i < dicTagData[cls].Count; i ++)
                    {
                        if(dicTagData[cls][i] == knifeid)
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
                dicTagData.Add(cls, new List<int>());
                dicTagData[cls].Add(knifeid);
            }
        }

        /// <summary>
        /// Tags the knife under every table class whose list contains its id, so one id can be
        /// tagged in several classes.
        /// </summary>
        public void AddTag(int knifeid)
        {
            foreach (KeyValuePair<int, List<KnivesData>> pair in clsDBTabs.dicKnivesData)
            {
                KnivesData kdata = pair.Value.Find(knife => knife.id.Equals(knifeid));
                if(kdata != null)
                {
                    AddTag(pair.Key, kdata.id);
                }
            }
        }

        /// <summary>
        /// Removes every copy of knifeid from the class. A class left empty is removed entirely, so
        /// BtnKnivesTagShow goes false once no tags remain.
        /// </summary>
        public void SubTag(int cls, int knifeid)
        {
            if(dicTagData != null && dicTagData.ContainsKey(cls))
            {
                if(dicTagData[cls] != null)
                {
                    dicTagData[cls].RemoveAll(n=>n == knifeid);

                    if(dicTagData[cls].Count < 1)
                    {
                        dicTagData[cls] = null;
                    }
                }

                if(dicTagData[cls] == null)
                {
                    //整個清掉
                    dicTagData.Remove(cls);
                }
            }
        }

        public void SubTag(int knifeid)
        {
            foreach (KeyValuePair<int, List<KnivesData>> pair in clsDBTabs.dicKnivesData)
            {
                KnivesData kdata = pair.Value.Find(knife => knife.id.Equals(knifeid));
                if(kdata != null)
                {
                    SubTag(pair.Key, kdata.id);
                }
            }
        }

        /// <summary>
        /// Reads only classes 0–3, from misc keys "knife_cls_0" to "knife_cls_3" that hold
        /// comma-separated ids. int.Parse throws on any entry that is not a number.
        /// </summary>
        void StrToTagData()
        {
            for(int i = 0; i < 4; i ++)
            {
                string key = "knife_cls_" + i.ToString();
                if(clsSaveLoadManager.clsSaveData.dicMisc.ContainsKey(key))
                {
                    string s = clsSaveLoadManager.clsSaveData.dicMisc[key];
                    if(!string.IsNullOrEmpty(s))
                    {
                        string[] data = s.Split(new char[]{','});
                        for(int j = 0; j < data.Length; j ++)
                        {
                            AddTag(i, int.Parse(data[j]));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes all four keys every time. A class with no tags is saved as an empty string, which
        /// StrToTagData skips on load.
        /// </summary>
        public void TagDataToStr()
        {
            for(int i = 0; i < 4; i ++)
            {
                string key = "knife_cls_" + i.ToString();
                string s = string.Empty;
                if(dicTagData != null && dicTagData.ContainsKey(i) && dicTagData[i] != null)
                {
                    for(int j = 0; j < dicTagData[i].Count; j ++)
                    {
                        s += dicTagData[i][j].ToString();
                        if(j < dicTagData[i].Count - 1)
                        {
                            s+=",";
                        }
                    }
                }

                clsSaveLoadManager.clsSaveData.dicMisc[key] = s;
            }
        }
            #region For UI

        /// <summary>
        /// True while any class still has a tag.
        /// </summary>
        public bool BtnKnivesTagShow()
        {
            if(dicTagData == null || dicTagData.Count == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public bool BtnKnivesClsTagShow(int cls)
        {
            if(dicTagData == null || dicTagData.Count == 0)
            {
                return false;
            }

            if(dicTagData.ContainsKey(cls) && dicTagData[cls] != null && dicTagData[cls].Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only when that exact id is tagged under that class.
        /// </summary>
        public bool BtnKnivesItemTagShow(int cls, int knifeid)
        {
            if(dicTagData == null || dicTagData.Count == 0)
            {
                return false;
            }

            if(dicTagData.ContainsKey(cls) && dicTagData[cls] != null && dicTagData[cls].Count > 0)
            {
                for(int i = 0; i < dicTagData[cls].Count; i ++)
                {
                    if(dicTagData[cls][i] == knifeid)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
            #endregion For UI
        #endregion TAG

        #region TimeReward for new day
        /// <summary>
        /// Polls once per second after delay until the main menu is showing, then opens the daily
        /// reward and stops polling.
        /// </summary>
        public void ShowDailyRewardForNewPlayer(float delay)
        {
            InvokeRepeating("CheckShowDailyRewardForNewPlayer", delay, 1);
        }

        void CheckShowDailyRewardForNewPlayer()
        {
            if(clsUIManager.IsUIShow(AniUI.AniUITag.MAIN))
            {
                CancelInvoke("CheckShowDailyRewardForNewPlayer");
                clsUIDailyReward.ShowMeDirect();
            }
        }
        #endregion TimeReward for new day

    }
}
