using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine.SceneManagement;

namespace KnifeGo
{
	[RequireComponent (typeof (GameManager))]
	public class SaveLoadManager : MonoBehaviour {
		public SaveData clsSaveData;

		//Because we changed the save file format into SaveData struct, so if the game is updated
		//old save file will cause crash. (Because data struct is change). so we can detect this and clear old save file
		public SaveDataBase clsSaveDataOld;

		GameManager clsGameManager;

		//Write disc is something wrong
		bool bRWDisc = true;

		//Knives unlocked by watching ads, in unlock order
		private readonly int[] vAdKnivesId = new int[]{27, 28, 29, 30, 31, 32, 33, 34, 35, 160, 161};

		// Use this for initialization
		void Awake () {
			clsGameManager = GetComponent<GameManager> ();
		}

		[Tooltip("Default background idx")]
		public int nDefaultBgIdx = 12;

		//Call when init
		void CreateSaveData()
		{
			clsSaveData = new SaveData ();

			clsSaveData.nScore = 0;
			clsSaveData.nMaxScore = 0;
			clsSaveData.nApple = 0;
			clsSaveData.nHeart = 0;
			clsSaveData.nMaxHeart = 4;
			clsSaveData.nTrunckHP = 10;
			clsSaveData.nStage = 0;
			clsSaveData.nMaxStage = 0;
			clsSaveData.nTheme = 0;
			clsSaveData.bSoundOn = true;
			clsSaveData.bVibrateOn = false;
			clsSaveData.bRightHandOn = true;
			clsSaveData.bNoAds = false;
			clsSaveData.bNewPlayer = true;

			//Add default knife
			clsSaveData.nCurKnifeID = 0;
			clsSaveData.nLanguageSel = 0;

			clsSaveData.dtDailyReward = DateTime.MinValue;
			clsSaveData.dtTimeReward = DateTime.MinValue;
			//boss killed
			clsSaveData.lstBossLastKilledTime = new List<DateTime>();
			clsSaveData.lstBossLastKilledStar = new List<int>();

			//new player init all days kill by .minval / first kill star set to 0
			for (int i = 0; i < 100; i++)
			{
				clsSaveData.lstBossLastKilledTime.Add(DateTime.MinValue);
				clsSaveData.lstBossLastKilledStar.Add(0);
			}
			
			//set
			clsSaveData.dicPlayerKnives = new Dictionary<int, int>();

			//first knife count 1
			clsSaveData.dicPlayerKnives[0] = 1;

			InitDicMisc();
		}

		//Generate a file for save, but create at start of first run only
		void CreateSave() {
			if (File.Exists (Application.persistentDataPath + "/save.dat") == false){
				BinaryFormatter bf = new BinaryFormatter ();
				using FileStream file = File.Open (Application.persistentDataPath + "/save.dat", FileMode.Create);

				CreateSaveData ();

				//serialize file to save file
				bf.Serialize (file, clsSaveData);
				file.Close ();
			}
		}

		//We should load first for write back save file
		public void Save() {
			GameManager.Inst.TagDataToStr ();

			//disc write error
			if (bRWDisc == true) {
				//detect exist, overwrite
				if (File.Exists (Application.persistentDataPath + "/save.dat") == true) {
					BinaryFormatter bf = new BinaryFormatter ();
					using FileStream file = File.Open (Application.persistentDataPath + "/save.dat", FileMode.Open);

					//write current data to file
					bf.Serialize (file, clsSaveData);
					file.Close ();
				} else {
					BinaryFormatter bf = new BinaryFormatter ();
					using FileStream file = File.Open (Application.persistentDataPath + "/save.dat", FileMode.Create);

					//write current data to file
					bf.Serialize (file, clsSaveData);
					file.Close ();
				}
			}
		}

		void UpdateSaveData()
		{
			//reaccess data
			clsSaveData = new SaveData ();
			clsSaveData.nScore = clsSaveDataOld.nScore;
			clsSaveData.nMaxScore = clsSaveDataOld.nMaxScore;
			clsSaveData.nApple = clsSaveDataOld.nApple;
			clsSaveData.nHeart = clsSaveDataOld.nHeart;
			clsSaveData.nMaxHeart = clsSaveDataOld.nMaxHeart;
			clsSaveData.nTrunckHP = clsSaveDataOld.nTrunckHP;
			clsSaveData.nStage = clsSaveDataOld.nStage;
			clsSaveData.nMaxStage = clsSaveDataOld.nMaxStage;
			clsSaveData.nTheme = clsSaveDataOld.nTheme;
			clsSaveData.bSoundOn = clsSaveDataOld.bSoundOn;
			clsSaveData.bVibrateOn = clsSaveDataOld.bVibrateOn;
			clsSaveData.bRightHandOn = clsSaveDataOld.bRightHandOn;
			clsSaveData.bNoAds = clsSaveDataOld.bNoAds;
			clsSaveData.bNewPlayer = clsSaveDataOld.bNewPlayer;

			clsSaveData.nCurKnifeID = clsSaveDataOld.nCurKnifeID;
			clsSaveData.nLanguageSel = clsSaveDataOld.nLanguageSel;
			clsSaveData.dtDailyReward = clsSaveDataOld.dtDailyReward;
			clsSaveData.dtTimeReward = clsSaveDataOld.dtTimeReward;

			if (clsSaveDataOld.lstBossLastKilledTime == null)
			{
				//lastday
				clsSaveData.lstBossLastKilledTime = new List<DateTime> ();

				//first is full count
				for (int i = 0; i < 100; i++)
				{
					clsSaveData.lstBossLastKilledTime.Add(DateTime.MinValue);
				}
			}
			else
			{
				//lastday
				clsSaveData.lstBossLastKilledTime = new List<DateTime>(clsSaveDataOld.lstBossLastKilledTime);
			}

			//star
			if (clsSaveDataOld.lstBossLastKilledStar == null)
			{
				//star each stage
				clsSaveData.lstBossLastKilledStar = new List<int> ();

				//first start count = full count = 0
				for (int i = 0; i < 100; i++)
				{
					clsSaveData.lstBossLastKilledStar.Add(0);
				}
			}
			else
			{
				//star each stage
				clsSaveData.lstBossLastKilledStar = new List<int>(clsSaveDataOld.lstBossLastKilledStar);
			}

			//set
			clsSaveData.dicPlayerKnives = clsSaveDataOld.dicPlayerKnives == null ? null : new Dictionary<int, int>(clsSaveDataOld.dicPlayerKnives);

			InitDicMisc();
		}

		void JustCreatNew(Action<int> cb){
			//file corrupt, save file is deleted, and new data is created
			int nRet = 0;

			try{
				//delete save file and dataset
				DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath);
				dir.Delete(true);
				dir.Create();

				//create a new
				CreateSave ();

				nRet = 2;
			}catch{
				//in this case, priority is gameplay OK
				if (clsSaveData == null) {
					CreateSaveData ();
					bRWDisc = false;
					SDKMgr.Inst.OnMsgOut("SaveLoadManager", "Can't RW");
				}

				//callback and load handled
				nRet = 2;
				LoadEnd (nRet, cb);
				return;
			}
			LoadEnd (nRet, cb);
		}
		void TryLoadOld(Action<int> cb){
			FileStream file = null;
			int nRet = 0;

			//first load
			try {
				//detect save file exist
				if (File.Exists (Application.persistentDataPath + "/save.dat") == true) {
					BinaryFormatter bf = new BinaryFormatter ();
					file = File.Open (Application.persistentDataPath + "/save.dat", FileMode.Open);

					//get old data class base
					clsSaveDataOld = (SaveDataBase)bf.Deserialize (file);
					file.Close ();
					file = null;

					//ok
					nRet = 0;

					//update
					UpdateSaveData ();
				} else {
					//no save file
					CreateSave ();
					nRet = 1;
				}
			} catch {
				if (file != null) {
					file.Close ();
				}

				JustCreatNew (cb);
				return;
			}
			LoadEnd (nRet, cb);
		}

		//return value - 0 : load success, 1 : first time, 2 : file corrupt and recreate save file
		public void Load(Action<int> cb) {
			FileStream file = null;
			int nRet = 0;

			//first load
			try {
				//detect save file exist
				if (File.Exists (Application.persistentDataPath + "/save.dat") == true) {
					BinaryFormatter bf = new BinaryFormatter ();
					file = File.Open (Application.persistentDataPath + "/save.dat", FileMode.Open);

					//update
					clsSaveData = (SaveData)bf.Deserialize (file);
					file.Close ();
					file = null;

					if (clsSaveData.lstBossLastKilledTime == null)
					{
						//lastday
						clsSaveData.lstBossLastKilledTime = new List<DateTime> ();

						//first is full count
						for (int i = 0; i < 100; i++)
						{
							clsSaveData.lstBossLastKilledTime.Add(DateTime.MinValue);
						}
					}

					if (clsSaveData.lstBossLastKilledStar == null)
					{
						//star each stage
						clsSaveData.lstBossLastKilledStar = new List<int> ();

						//first start count = full count = 0
						for (int i = 0; i < 100; i++)
						{
							clsSaveData.lstBossLastKilledStar.Add(0);
						}
					}

					if (clsSaveData.dicPlayerKnives == null)
					{
						//set
						clsSaveData.dicPlayerKnives = new Dictionary<int, int>();

						//first knife count 1
						clsSaveData.dicPlayerKnives[0] = 1;
					}

					InitDicMisc();

					//ok
					nRet = 0;
				} else {
					//no save file
					CreateSave ();
					nRet = 1;
				}
			} catch {
				if (file != null) {
					file.Close ();
				}

				//Try load old struct data
				//due to we add some new elements (new player,handRight)
				//so in current version, the old save file is occur crash
				//so we need to load old save file and initial new save file - UpdateSaveData()
				TryLoadOld (cb);
				return;
			}
			LoadEnd (nRet, cb);
		}

		void LoadEnd(int ret, Action<int> cb){
			//will happend to old player, with no boss killed, we must init
			if (clsSaveData.lstBossLastKilledTime == null)
			{
				//lastday
				clsSaveData.lstBossLastKilledTime = new List<DateTime> ();

				//first is full count
				for (int i = 0; i < 100; i++)
				{
					clsSaveData.lstBossLastKilledTime.Add(DateTime.MinValue);
				}
			}
			if (clsSaveData.lstBossLastKilledStar == null)
			{
				//star each stage
				clsSaveData.lstBossLastKilledStar = new List<int> ();

				//first start count = full count = 0
				for (int i = 0; i < 100; i++)
				{
					clsSaveData.lstBossLastKilledStar.Add(0);
				}
			}
			if (clsSaveData.dicPlayerKnives == null)
			{
				//set
				clsSaveData.dicPlayerKnives = new Dictionary<int, int>();

				//first knife count 1
				clsSaveData.dicPlayerKnives[0] = 1;
			}

			InitDicMisc ();

			//ok
			cb(ret);
		}

		//this function is only for click get boss task
		/*
		 * bossid
		 * item1 : bool, return the boss is already get
		 * item2 : int - boss index to show
		 * item3 : int star
		 * item4 : DateTime last killed
		 * */
		public void GetChallengeBossKilledInfo(int bossid, Action<bool, int, int, DateTime> cb)
		{
			if (clsSaveData.lstBossLastKilledStar == null || clsSaveData.lstBossLastKilledStar.Count < 1) {
				clsSaveData.lstBossLastKilledStar = new List<int> ();

				//first is full count
				for (int i = 0; i < 100; i++)
				{
					clsSaveData.lstBossLastKilledStar.Add(0);
				}
			}

			//normal
			int starboss = (bossid / 5) * 5;

			//special, to find next boss id is null
			int nStarList = -1;

			//Check lucky for every bosees
			bool bFiveStageTrue = false;

			//First stage OR Sequence bosses is dead
			if (bossid == 0) {
				bFiveStageTrue = true;
			} else if ((starboss - 1) >= 0 && (starboss - 1) < clsSaveData.lstBossLastKilledStar.Count && clsSaveData.lstBossLastKilledStar [starboss - 1] != 0) {
				bFiveStageTrue = true;
			}


			for (int i = 0; i < 5; i++)
			{
				//Continual search
				if (clsSaveData.lstBossLastKilledStar [starboss + i] != 0) {
					//record
					nStarList = starboss + i;
				} else {
					//if 0, break look up [just first zero star]
					break;
				}
			}

			//Provid data
			if (nStarList != -1) {
				//Last success, go next boss info
				starboss = nStarList;
			}



			cb (bFiveStageTrue, starboss, clsSaveData.lstBossLastKilledStar [starboss], clsSaveData.lstBossLastKilledTime [starboss]);
		}

		//get boss challenge val
		//so we select the max boss killed info, value = boss number * 10 + star
		public int GetChallengeBossVal()
		{
			int nRet = 0;

			int nLastWin = -1;
			for (int i = 0; i < clsSaveData.lstBossLastKilledStar.Count; i++)
			{
				if (clsSaveData.lstBossLastKilledStar [i] != 0)
					nLastWin = i;
			}

			//no boss kill
			if (nLastWin != -1) {
				//translate
				int nBossLastWin = nLastWin / 5 + 1;
				int nLastWinStar = clsSaveData.lstBossLastKilledStar [nLastWin];

				//caculate val
				nRet = nBossLastWin * 10 + nLastWinStar;

				return nRet;
			} else {
				return nRet;
			}
		}

		public Dictionary<string, string> GetDicMisc()
		{
			InitDicMisc ();

			return clsSaveData.dicMisc;
		}

		void InitDicMisc(){
			if (clsSaveData.dicMisc == null) {
				clsSaveData.dicMisc = new Dictionary<string, string>();
				clsSaveData.dicMisc["rating"] = "no";
				clsSaveData.dicMisc["CommonBkIdx"] = nDefaultBgIdx.ToString();
				clsSaveData.dicMisc["BossDefeated"] = "0";
				clsSaveData.dicMisc["XBossDefeated"] = "0";
				clsSaveData.dicMisc["BossKilledIn2Days"] = System.DateTime.Now.ToString()+",0,0";
				clsSaveData.dicMisc["ClassicSkipData"] = "0,"+DateTime.MinValue+",10000,0";	//cnt date hisfirst record idx
				clsSaveData.dicMisc["DailyReward"] = DateTime.MinValue+",0";
				clsSaveData.dicMisc["UserAfterAdjustNeed"] = "yes";
				clsSaveData.dicMisc["FirstStage6"] = "no";
				clsSaveData.dicMisc["Music"] = "on";
			}
		}

		//debug
		public void UnlockAllKnife(Action<bool> cb){
				if (clsSaveData.dicPlayerKnives != null) {

				GameManager.Inst.clsDBTabs.lstKnivesData.ForEach(
					item =>
						{
							if(item.id >= 27 && item.id <= 35){
								clsSaveData.dicPlayerKnives[item.id] = 15;
							}else if(item.id != 13 ){
								clsSaveData.dicPlayerKnives[item.id] = 1;
							}
						}
				

				);

					cb (true);
			} else {
				cb (false);
			}

		}

		//debug
		public void LockAllKnife(Action<bool> cb){
			if (clsSaveData.dicPlayerKnives != null) {
				clsSaveData.dicPlayerKnives.Clear ();
				clsSaveData.dicPlayerKnives [0] = 1;

				cb (true);
			} else {
				cb (false);
			}

		}

		//both xmas knives collected to their full count
		public bool AllClearXmasKnives()
		{
			bool ret = false;

			if (clsSaveData.dicPlayerKnives != null
				&& clsSaveData.dicPlayerKnives.ContainsKey (160)
				&& clsSaveData.dicPlayerKnives.ContainsKey (161)
				&& clsSaveData.dicPlayerKnives [160] >= 2
				&& clsSaveData.dicPlayerKnives [161] >= 4) {
				ret = true;
			}

			return ret;
		}

		public bool IsAdKnifeUnLock(int knifeid, int curnum)
		{
			//if ad target is top, return
			if( vAdKnivesId[0] == knifeid ) return true;

			if (curnum == -1)
				return true;

			int nCurAdKnifeIdxOrTop = -1;
			for (int i = 0; i < vAdKnivesId.Length; i++) {
				if (nCurAdKnifeIdxOrTop == -1) {
					if (clsSaveData.dicPlayerKnives.ContainsKey (vAdKnivesId [i]) == true) {
						//must equal or large cost
						if (clsSaveData.dicPlayerKnives [vAdKnivesId [i]] < GameManager.Inst.clsDBTabs.GetAdKnifeCost(vAdKnivesId[i])) {
							nCurAdKnifeIdxOrTop = i;
						}
					} else {
						nCurAdKnifeIdxOrTop = i;
					}
				}

				if (knifeid == vAdKnivesId [i]) {
					return i <= nCurAdKnifeIdxOrTop;
				
				}
			}

			return false;
		}

		//bgm
		public bool GetMusic(){
			if (clsSaveData != null && clsSaveData.dicMisc != null) {
				if (clsSaveData.dicMisc.ContainsKey ("Music")) {
					if (clsSaveData.dicMisc ["Music"] == "on") {
						return true;
					}
				}
			} else {
				return false;
			}
			return false;
		}
		public void SetMusic(bool p){
			if (clsSaveData != null && clsSaveData.dicMisc != null) {
				clsSaveData.dicMisc ["Music"] = p == false ? "off" : "on";
			}
		}
	}

	
}
