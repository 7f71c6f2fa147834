using System;
using System.Collections.Generic;

namespace KnifeGo
{
    [Serializable]
    public class SaveDataBase {
        //ORIGIN save data
        public int nScore;
        public int nMaxScore;
        public int nApple;
        public int nHeart;
        public int nMaxHeart;
        public int nTrunckHP;
        public int nStage;
        public int nMaxStage;
        public int nTheme;
        public bool bSoundOn;
        public bool bVibrateOn;
        public bool bRightHandOn;
        public bool bNoAds;

        public bool bNewPlayer;

        //KnifeSystem
        public int nCurKnifeID; //Current knife id ser
        public int nLanguageSel; //Language selection

        //Daily reward save
        public DateTime dtDailyReward;
        public DateTime dtTimeReward;

        //Save last killed date
		public List<DateTime> lstBossLastKilledTime;
		//record star num of each boss
		public List<int> lstBossLastKilledStar;

		//Save all collected knives
		public Dictionary<int, int> dicPlayerKnives;
	}

    //This is used for extend save
    [Serializable]
    public class SaveData : SaveDataBase
    {
        //special use
        public Dictionary<string, string> dicMisc;

    }
}
