/*
 * Loads the game's static tables from JSON text assets under Resources/DBTab and sprite atlases
 * under Resources/Graphic, then answers lookups on them. LoadDBTab must run first: it creates the
 * collections and fills the sprite dictionaries, then starts a coroutine that parses eight tables
 * in a fixed order, calling the progress callback after each one and yielding a frame between
 * them. Each Add method turns one JSON row into a record and files it into lists or into
 * dictionaries keyed by cls, drate or stage. The Get methods read these collections, and
 * GetStageScript combines circle rotate and circle object rows into a level script string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using KnifeGo.DBClass;


namespace KnifeGo
{
    /// <summary>
    /// A MonoBehaviour so it can run the loading coroutine; its fields are only complete after that
    /// coroutine has reported step 8.
    /// </summary>
    public class DBTabs : MonoBehaviour
    {
        // Boss Data
        List<BossData> lstBossDatas;
        /// <summary>
        /// Ids of boss rows whose id is 10000 or more, in file order; GetClassicBossRandomID picks
        /// from this list by index.
        /// </summary>
        List<int> lstClassicBossIDs;
        /// <summary>
        /// Boss head sprites by sprite name, taken from Graphic/Atlas_BossHead; AddBoss reads it,
        /// so it must be filled before the boss table is parsed.
        /// </summary>
        public Dictionary<string, Sprite> dicBossHeadsSprites;

        // Knife Data
        public Dictionary<int, List<KnivesData>> dicKnivesData;
        /// <summary>
        /// Knife sprites by name, merged from two atlases; AddKnife looks up knife_&lt;id&gt; here.
        /// </summary>
        public Dictionary<string, Sprite> dicKnivesSprites;
        /// <summary>
        /// Every knife row in file order; the Find-based knife lookups search this list.
        /// </summary>
        public List<KnivesData> lstKnivesData;
        public List<SkillData> lstSkillData;
        /// <summary>
        /// Set to the number of rows in the knives table before any row is parsed; it is public but
        /// hidden from the Inspector.
        /// </summary>
        [HideInInspector]
        public int nTotalKnivesCount;
        /// <summary>
        /// One sprite per knife id, where the first row for an id wins; a null sprite is stored
        /// when no atlas sprite matched.
        /// </summary>
        Dictionary<int, Sprite> dicKnivesSpritesByID;

        // Circle Data
        Dictionary<int, List<CircleObj>> dicCircleObjs;
        /// <summary>
        /// Circle rotate rows grouped by drate; GetStageScript indexes it with a clamped drate that
        /// expects keys to run from 0 to Count - 1.
        /// </summary>
        Dictionary<int, List<CircleRotate>> dicCircleRotates;
        /// <summary>
        /// Level scripts per stage from the stage table; a stage may have several, and one is
        /// chosen at random.
        /// </summary>
        Dictionary<int, List<string>> dicStageRotates;
        // Dlg Data
        public List<DlgTxtData> lstDlgTxtData;

        // Adjust UID Data
        public Dictionary<string, string> dicAdjustAdsUID;


        /// <summary>
        /// Public, so Unity serializes it and an Inspector value replaces this initializer; it
        /// colors the comment part of knife info text, and the Dev value is used for knives marked
        /// with cost -2.
        /// </summary>
        public string colorCommentNormal = "#DAC9A6FF";
        public string colorCommentDev = "#FF8080FF";

        /// <summary>
        /// Creates each collection only when it is null, so a second call keeps the loaded data,
        /// but the coroutine then appends every row again without clearing. The callback receives
        /// (step, total, message) on later frames, so callers must wait for step 8 before they
        /// query.
        /// </summary>
        public void LoadDBTab(Action<int, int, string> cb)
        {
            if (lstClassicBossIDs == null)
            {
                lstClassicBossIDs = new List<int>();
            }
            if (lstBossDatas == null)
            {
                lstBossDatas = new List<BossData>();
            }

            if (dicCircleObjs == null)
            {
                dicCircleObjs = new Dictionary<int, List<CircleObj>>();
            }

            if (dicCircleRotates == null)
            {
                dicCircleRotates = new Dictionary<int, List<CircleRotate>>();
            }

            if (dicStageRotates == null)
            {
                dicStageRotates = new Dictionary<int, List<string>>();
            }

            if (dicBossHeadsSprites == null)
            {
                dicBossHeadsSprites = new Dictionary<string, Sprite>();

                // LoadAll returns every sprite in the atlas; when names repeat, the first sprite
                // is kept.
                Sprite[] arr_boss_heads = Resources.LoadAll<Sprite>("Graphic/Atlas_BossHead");
                foreach (Sprite s in arr_boss_heads)
                {
                    if (!dicBossHeadsSprites.ContainsKey(s.name))
                    {
                        dicBossHeadsSprites[s.name] = s;
                    }
                }
            }


            if (dicKnivesSpritesByID == null)
            {
                dicKnivesSpritesByID = new Dictionary<int, Sprite>();
            }
            if (dicKnivesData == null)
            {
                dicKnivesData = new Dictionary<int, List<KnivesData>>();
            }
            if (lstKnivesData == null)
            {
                lstKnivesData = new List<KnivesData>();
            }
            if (dicKnivesSprites == null)
            {
                dicKnivesSprites = new Dictionary<string, Sprite>();

                // Atlas_Knife is merged first, so a name found in both atlases resolves to the
                // Atlas_Knife sprite.
                Sprite[] arr = Resources.LoadAll<Sprite>("Graphic/Atlas_Knife");
                Sprite[] arr1 = Resources.LoadAll<Sprite>("Graphic/Atlas_Knife_1");

                foreach (Sprite s in arr)
                {
                    if (!dicKnivesSprites.ContainsKey(s.name))
                    {
                        dicKnivesSprites[s.name] = s;
                    }
                }
                foreach (Sprite s in arr1)
                {
                    if (!dicKnivesSprites.ContainsKey(s.name))
                    {
                        dicKnivesSprites[s.name] = s;
                    }
                }
            }


            if (lstDlgTxtData == null)
            {
                lstDlgTxtData = new List<DlgTxtData>();

            }

            if (dicAdjustAdsUID == null)
            {
                dicAdjustAdsUID = new Dictionary<string, string>();
            }

            // Parsing has to follow the setup above: AddKnife reads dicKnivesSprites, and AddBoss
            // reads dicBossHeadsSprites and lstClassicBossIDs.
            StartCoroutine(DoLoadDBTabs(cb));
        }

        /// <summary>
        /// Each step loads one JSON array, passes each element to its Add method, unloads the text
        /// asset, reports progress and yields one frame, so the load is spread across frames. A
        /// missing asset leaves js null, and js.text then throws, which stops the coroutine before
        /// the later steps and their callbacks.
        /// </summary>
        IEnumerator DoLoadDBTabs(Action<int, int, string> cb)
        {
            TextAsset js = Resources.Load<TextAsset>("DBTab/knives");
            var items = LitJson.JsonMapper.ToObject(js.text);
            // Taken from the array length before parsing, so it also counts any row that later
            // throws in AddKnife.
            nTotalKnivesCount = items.Count;
            foreach (LitJson.JsonData item in items)
            {
                AddKnife(item);
            }
            Resources.UnloadAsset(js);

            cb(1, 8, "1/8 knives load completed."); yield return null;

            js = Resources.Load<TextAsset>("DBTab/skill");
            items = LitJson.JsonMapper.ToObject(js.text);
            foreach (LitJson.JsonData item in items)
            {
                AddSkill(item);
            }
            Resources.UnloadAsset(js);

            cb(2, 8, "2/8 game skill is ready."); yield return null;

            js = Resources.Load<TextAsset>("DBTab/boss");
            items = LitJson.JsonMapper.ToObject(js.text);
            foreach (LitJson.JsonData item in items)
            {
                AddBoss(item);
            }
            Resources.UnloadAsset(js);

            cb(3, 8, "3/8 boss data is ready."); yield return null;

            js = Resources.Load<TextAsset>("DBTab/circle_objs");
            items = LitJson.JsonMapper.ToObject(js.text);
            foreach (LitJson.JsonData item in items)
            {
                AddCircleObjs(item);
            }
            Resources.UnloadAsset(js);

            cb(4, 8, "4/8 circleobjs data is ready."); yield return null;

            js = Resources.Load<TextAsset>("DBTab/circle_rotate");
            items = LitJson.JsonMapper.ToObject(js.text);
            foreach (LitJson.JsonData item in items)
            {
                AddCircleRotate(item);
            }
            Resources.UnloadAsset(js);

            cb(5, 8, "5/8 circle rotate data is ready."); yield return null;

            js = Resources.Load<TextAsset>("DBTab/dlg_txt");
            items = LitJson.JsonMapper.ToObject(js.text);
            foreach (LitJson.JsonData item in items)
            {
                AddDlgTxt(item);
            }
            Resources.UnloadAsset(js);

            cb(6, 8, "6/8 dlg txt data is ready."); yield return null;

            js = Resources.Load<TextAsset>("DBTab/adjust_uid");
            items = LitJson.JsonMapper.ToObject(js.text);
            foreach (LitJson.JsonData item in items)
            {
                AddAdjustUID(item);
            }
            Resources.UnloadAsset(js);

            cb(7, 8, "7/8 adjust event id is ready."); yield return null;

            js = Resources.Load<TextAsset>("DBTab/stage");
            items = LitJson.JsonMapper.ToObject(js.text);
            foreach (LitJson.JsonData item in items)
            {
                AddStageRotate(item);
            }
            Resources.UnloadAsset(js);

            // There is no yield after the last step; the coroutine ends right after it reports 8
            // of 8.
            cb(8, 8, "8/8 stage rotate data is ready.");

        }


        /// <summary>
        /// Numeric fields go through int.Parse on the JSON value's text, so a missing key or
        /// non-numeric value throws and aborts the load. The knife is added both to lstKnivesData
        /// and to the list for its cls, which is created on first use.
        /// </summary>
        public void AddKnife(LitJson.JsonData jd)
        {
            int cls = int.Parse(jd["cls"].ToString());
            if (!dicKnivesData.ContainsKey(cls))
            {
                dicKnivesData[cls] = new List<KnivesData>();
            }

            KnivesData kd = new KnivesData();
            kd.id = int.Parse(jd["id"].ToString());
            kd.en_name = jd["en_name"].ToString();
            kd.cn_name = jd["cn_name"].ToString();
            kd.en_comment = jd["en_comment"].ToString();
            kd.cn_comment = jd["cn_comment"].ToString();
            // Sprite names follow knife_<id>; for example, id 12 looks up knife_12, and without a
            // match spt stays null.
            string name = "knife_" + kd.id.ToString();
            if (dicKnivesSprites.ContainsKey(name))
            {
                kd.spt = dicKnivesSprites[name];
            }
            kd.kw = int.Parse(jd["kw"].ToString());
            kd.cost = int.Parse(jd["cost"].ToString());
            kd.skill_0 = int.Parse(jd["skill_0"].ToString());
            kd.skill_1 = int.Parse(jd["skill_1"].ToString());
            kd.skill_2 = int.Parse(jd["skill_2"].ToString());

            // Only the first row for an id sets the by-id sprite; later rows with the same id are
            // still added to both lists.
            if (!dicKnivesSpritesByID.ContainsKey(kd.id))
            {
                dicKnivesSpritesByID[kd.id] = kd.spt;
            }
            lstKnivesData.Add(kd);
            dicKnivesData[cls].Add(kd);
        }

        /// <summary>
        /// Unlike the other collections, lstSkillData is created here on the first call rather than
        /// in LoadDBTab.
        /// </summary>
        void AddSkill(LitJson.JsonData jd)
        {
            if (lstSkillData == null)
            {
                lstSkillData = new List<SkillData>();
            }

            SkillData sd = new SkillData();
            sd.id = int.Parse(jd["id"].ToString());
            sd.en_name = jd["en_name"].ToString();
            sd.cn_name = jd["cn_name"].ToString();
            sd.en_comment = jd["en_comment"].ToString();
            sd.cn_comment = jd["cn_comment"].ToString();
            sd.max_lv = int.Parse(jd["max_lv"].ToString());
            lstSkillData.Add(sd);
        }

        /// <summary>
        /// Boss rows stay in file order in lstBossDatas; HaveNextChallengeBoss relies on that
        /// order.
        /// </summary>
        void AddBoss(LitJson.JsonData jd)
        {
            BossData bd = new BossData();
            bd.id = int.Parse(jd["id"].ToString());
            // Ids of 10000 and up also go into the classic pool used by GetClassicBossRandomID.
            if (bd.id >= 10000)
            {
                lstClassicBossIDs.Add(bd.id);
            }
            bd.en_name = jd["en_name"].ToString();
            bd.cn_name = jd["cn_name"].ToString();
            // The hex text gets a # prefix and an alpha suffix, so A0B0C0 becomes #A0B0C0FF;
            // keycolor uses 80, which is about half opacity. The bool result of each parse is
            // ignored.
            ColorUtility.TryParseHtmlString("#" + jd["avatarcolor_0"].ToString() + "FF", out bd.avatarcolor_0);
            ColorUtility.TryParseHtmlString("#" + jd["avatarcolor_1"].ToString() + "FF", out bd.avatarcolor_1);
            ColorUtility.TryParseHtmlString("#" + jd["avatarcolor_2"].ToString() + "FF", out bd.avatarcolor_2);
            ColorUtility.TryParseHtmlString("#" + jd["keycolor"].ToString() + "80", out bd.keycolor);
            // Negative ids fail this test and take the else branch, which loads a path such as
            // Graphic/Boss/boss_-1; Resources.Load returns null when no sprite exists at that
            // path.
            if (bd.id >= 0 && bd.id < 10000)
            {
                // 0 ~ 9999是原版头像
                string name = "xboss_" + bd.id.ToString();
                if (dicBossHeadsSprites.ContainsKey(name))
                {
                    bd.spt_head = dicBossHeadsSprites[name];
                }
            }
            else
            {
                // 10000以上是新增boss图片
                bd.spt_head = Resources.Load<Sprite>("Graphic/Boss/boss_" + bd.id.ToString());
            }
            
            bd.scene_idx = int.Parse(jd["scene_idx"].ToString());
            bd.lv_script = jd["lv_script"].ToString();
            lstBossDatas.Add(bd);
        }


        /// <summary>
        /// Joins the knife and tomato parts into one obj_script, knife part first, and skips any
        /// part whose text is the literal null; when both are null, the script stays empty.
        /// knife_count and tomato_count are kept because GetStageScript uses them for the circle HP
        /// range.
        /// </summary>
        void AddCircleObjs(LitJson.JsonData jd)
        {
            CircleObj circleobj = new CircleObj();
            circleobj.id = int.Parse(jd["id"].ToString());
            circleobj.drate = int.Parse(jd["drate"].ToString());
            circleobj.knife_count = int.Parse(jd["knife_count"].ToString());
            circleobj.tomato_count = int.Parse(jd["tomato_count"].ToString());
            circleobj.obj_script = string.Empty;
            string str = jd["knife"].ToString();
            if (str != "null")
            {
                circleobj.obj_script += str;
            }
            str = jd["tomato"].ToString();
            if (str != "null")
            {
                circleobj.obj_script += str;
            }
            
            // Rows are grouped by drate; GetStageScript clamps its drate to dicCircleObjs.Count -
            // 1, so keys are expected to run contiguously from 0.
            if (!dicCircleObjs.ContainsKey(circleobj.drate))
            {
                dicCircleObjs[circleobj.drate] = new List<CircleObj>();
            }

            dicCircleObjs[circleobj.drate].Add(circleobj);
        }

        /// <summary>
        /// Groups rotate scripts by drate in the same way that circle object rows are grouped.
        /// </summary>
        void AddCircleRotate(LitJson.JsonData jd)
        {
            CircleRotate circleobj = new CircleRotate();
            circleobj.id = int.Parse(jd["id"].ToString());
            circleobj.drate = int.Parse(jd["drate"].ToString());
            circleobj.rotate_script = jd["rotate"].ToString();

            if (!dicCircleRotates.ContainsKey(circleobj.drate))
            {
                dicCircleRotates[circleobj.drate] = new List<CircleRotate>();
            }

            dicCircleRotates[circleobj.drate].Add(circleobj);
        }

        /// <summary>
        /// Dialog texts are only appended to the list, so rows with the same id all stay.
        /// </summary>
        void AddDlgTxt(LitJson.JsonData jd)
        {
            DlgTxtData td = new DlgTxtData();
            td.id = int.Parse(jd["id"].ToString());
            td.type = int.Parse(jd["type"].ToString());
            td.en_comment = jd["en_comment"].ToString();
            td.cn_comment = jd["cn_comment"].ToString();
            lstDlgTxtData.Add(td);
        }

        /// <summary>
        /// Uses indexer assignment, so a repeated event_name keeps the event_uid from the last row.
        /// </summary>
        void AddAdjustUID(LitJson.JsonData jd)
        {
            string event_name = jd["event_name"].ToString();
            string event_uid = jd["event_uid"].ToString();
            dicAdjustAdsUID[event_name] = event_uid;
        }

        /// <summary>
        /// Several rows may share a stage; each script is appended to that stage's list.
        /// </summary>
        void AddStageRotate(LitJson.JsonData jd)
        {
            int stage = int.Parse(jd["stage"].ToString());
            string script = jd["lv_script"].ToString();
            if (!dicStageRotates.ContainsKey(stage))
            {
                dicStageRotates[stage] = new List<string>();
            }
            dicStageRotates[stage].Add(script);
        }

        /// <summary>
        /// Returns null both for an unknown id and for an id whose knife had no sprite.
        /// </summary>
        public Sprite GetKnifeSprite(int id)
        {
            if (dicKnivesSpritesByID.ContainsKey(id))
            {
                return dicKnivesSpritesByID[id];
            }
            return null;
        }

        /// <summary>
        /// Linear search with List.Find, which returns the first boss with that id; the other boss
        /// getters use the same search, each with its own fallback value.
        /// </summary>
        public Sprite GetBossSprite(int bossid)
        {
            BossData bd = lstBossDatas.Find((item) => {
                return item.id.Equals(bossid);
            });
            if (bd == null)
            {
                return null;
            }
            return bd.spt_head;
        }

        /// <summary>
        /// Language 0 selects the English name and any other value selects the Chinese one; an
        /// unknown id yields the placeholder XXX.
        /// </summary>
        public string GetBossName(int bossid)
        {
            BossData bd = lstBossDatas.Find((item) => {
                return item.id.Equals(bossid);
            });
            if (bd == null)
            {
                return "XXX";
            }
            if (GameManager.Inst.clsSaveLoadManager.clsSaveData.nLanguageSel == 0)
            {
                return bd.en_name;
            }
            return bd.cn_name;
        }

        /// <summary>
        /// An unknown id falls back to scene index 0.
        /// </summary>
        public int GetBossSceneIdx(int bossid)
        {
            BossData bd = lstBossDatas.Find((item) => {
                return item.id.Equals(bossid);
            });
            if (bd == null)
            {
                return 0;
            }
            return bd.scene_idx;
        }

        /// <summary>
        /// An unknown id gets opaque white, while a parsed keycolor carries alpha 80.
        /// </summary>
        public Color GetBossKeyColor(int bossid)
        {
            BossData bd = lstBossDatas.Find((item) => {
                return item.id.Equals(bossid);
            });
            if (bd == null)
            {
                return Color.white;
            }
            return bd.keycolor;
        }

    
        /// <summary>
        /// Draws a uniform index into the classic pool; index 6 is swapped for 7 when the saved
        /// stage is below 20 or firststage is true, so under those conditions the entry at index 6
        /// is never returned. An empty pool makes the index access throw.
        /// </summary>
        public int GetClassicBossRandomID(bool firststage = false)
        {
            int r = UnityEngine.Random.Range(0, lstClassicBossIDs.Count);
            if (r == 6)
            {
                if (GameManager.Inst.clsSaveLoadManager.clsSaveData.nStage < 20 || firststage)
                {
                    r = 7;
                }
            }
            return lstClassicBossIDs[r];
        }

        /// <summary>
        /// Works on the number, not on the list: it adds one and returns the result when it is
        /// below the boss count, else -1. For example, with 40 bosses, 38 gives 39 and 39 gives -1.
        /// </summary>
        public int GetNextChallengeBossID(int bossid)
        {
            bossid += 1;
            if (bossid < lstBossDatas.Count)
            {
                return bossid;
            }
            return -1;
        }

        /// <summary>
        /// Finds the row after the given boss in file order and returns true when that row's id is
        /// below 10000; a boss in the last row or an unknown id gives false.
        /// </summary>
        public bool HaveNextChallengeBoss(int bossid)
        {
            for (int i = 0; i < lstBossDatas.Count; i++)
            {
                if (lstBossDatas[i].id ==  bossid)
                {
                    if (i + 1 < lstBossDatas.Count)
                    {
                        int nid = lstBossDatas[i + 1].id;
                        if (nid < 10000)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the boss's level script, or an empty string for an unknown id.
        /// </summary>
        public string GetLvScript(int bossid)
        {
            BossData bd = lstBossDatas.Find((item) => {
                return item.id.Equals(bossid);
            });
            if (bd == null)
            {
                return string.Empty;
            }
            return bd.lv_script;
        }

        /// <summary>
        /// Returns the live list rather than a copy, so changes made by a caller affect every later
        /// lookup.
        /// </summary>
        public List<BossData> GetBossDatas()
        {
            return lstBossDatas;
        }

        /// <summary>
        /// Indexes 0 to 2 hold the avatar colors and index 3 holds keycolor; all four stay white
        /// for an unknown id.
        /// </summary>
        public Color[] GetBossAvatarColors(int bossid)
        {
            Color[] retColor = new Color[] { Color.white, Color.white, Color.white, Color.white };
            BossData bd = lstBossDatas.Find((item) => {
                return item.id.Equals(bossid);
            });
            if (bd != null)
            {
                retColor[0] = bd.avatarcolor_0;
                retColor[1] = bd.avatarcolor_1;
                retColor[2] = bd.avatarcolor_2;
                retColor[3] = bd.keycolor;
            }
            return retColor;
        }


        /// <summary>
        /// Counts the skills that are set (any value except -1), adds one when w is 30 or less, and
        /// so gets 0 to 4; that count picks the color of the name and width. For example, skills 5,
        /// -1, -1 with w 28 count 2 and use #7DB9DEFF. The comment text c uses colorCommentDev when
        /// isdev is set, else colorCommentNormal.
        /// </summary>
        string GetKnifeColorStr(string name, int w, string ws, string c, int s1, int s2, int s3, bool isdev = false)
        {
            string retstr = string.Empty;
            int numofskill = 0;
            if (s1 != -1)
                numofskill += 1;
            if (s2 != -1)
                numofskill += 1;
            if (s3 != -1)
                numofskill += 1;
            if (w <= 30)
                numofskill += 1;

            string cc = colorCommentNormal;
            if (isdev)
            {
                cc = colorCommentDev;
              }

            switch (numofskill)
            {
                case 4:
                    retstr = "<color=#F9BF45FF>" + name + "</color>  <color=#F9BF45FF>" + w.ToString() + ws + "</color><color=" + cc + ">" + c + "</color>";
                    break;
                case 3:
                    retstr = "<color=#DE8FDEFF>" + name + "</color>  <color=#DE8FDEFF>" + w.ToString() + ws + "</color><color=" + cc + ">" + c + "</color>";
                    break;
                case 2:
                    retstr = "<color=#7DB9DEFF>" + name + "</color>  <color=#7DB9DEFF>" + w.ToString() + ws + "</color><color=" + cc + ">" + c + "</color>";
                    break;
                case 1:
                    retstr = "<color=#8FDE8FFF>" + name + "</color>  <color=#8FDE8FFF>" + w.ToString() + ws + "</color><color=" + cc + ">" + c + "</color>";
                    break;
                default:
                    retstr = "<color=#E6E6E6FF>" + name + "</color>  <color=#E6E6E6FF>" + w.ToString() + ws + "</color><color=" + cc + ">" + c + "</color>";
                    break;
            }
            return retstr;
        }
        /// <summary>
        /// Language 0 builds English text and any other value builds Chinese text. A cost of -2
        /// replaces the comment with a fixed notice and passes isdev, and a comment whose text is
        /// the literal null is left out. An unknown knife id returns an empty string.
        /// </summary>
        public string GetKnifeInfo(int knifeid, int language)
        {
            KnivesData kd = lstKnivesData.Find((item) => {
                return item.id.Equals(knifeid);
            });
            string strdetail = string.Empty;
            
            if (kd != null)
            {
                if (language == 0)
                {
                    if (kd.cost == -2)
                    {

                        strdetail = GetKnifeColorStr(kd.en_name, kd.kw, "KW <color=#EE7E00ff>(KNIFE WIDTH)</color>", "\n\"Stay tuned for update!\"",
                           kd.skill_0, kd.skill_1, kd.skill_2, true);
                    }
                    else
                    {
                        if (kd.en_comment != "null")
                        {
                            strdetail = GetKnifeColorStr(kd.en_name, kd.kw, "KW <color=#EE7E00ff>(KNIFE WIDTH)</color>", "\n\"" + kd.en_comment + "\"",
                          kd.skill_0, kd.skill_1, kd.skill_2);
                        }
                        else
                        {
                            strdetail = GetKnifeColorStr(kd.en_name, kd.kw, "KW <color=#EE7E00ff>(KNIFE WIDTH)</color>", string.Empty,
                          kd.skill_0, kd.skill_1, kd.skill_2);
                        }
                    }
                }
                else
                {
                    if (kd.cost == -2)
                    {
                        strdetail = GetKnifeColorStr(kd.cn_name, kd.kw, "刀宽 ", "\n\"正在开发中!\"",
                           kd.skill_0, kd.skill_1, kd.skill_2, true);
                    }
                    else
                    {
                        if (kd.cn_comment != "null")
                        {
                            strdetail = GetKnifeColorStr(kd.cn_name, kd.kw, "刀宽 ", "\n\"" + kd.cn_comment + "\"",
                          kd.skill_0, kd.skill_1, kd.skill_2);
                        }
                        else
                        {
                            strdetail = GetKnifeColorStr(kd.cn_name, kd.kw, "刀宽 ", string.Empty,
                          kd.skill_0, kd.skill_1, kd.skill_2);
                        }
                    }
                   
                }
            }
            return strdetail;
        }

        /// <summary>
        /// Searches only the cls 3 list and returns 0 when the id is absent; the dictionary indexer
        /// throws KeyNotFoundException if no knife row had cls 3.
        /// </summary>
        public int GetAdKnifeCost(int knifeid)
        {
            int cost = 0;
            for (int i = 0; i < dicKnivesData[3].Count; i++)
            {
                if (dicKnivesData[3][i].id == knifeid)
                {
                    cost = dicKnivesData[3][i].cost;
                    break;
                }
            }
            return cost;
        }

        /// <summary>
        /// A stage that has rows in the stage table returns one of them at random. Otherwise the
        /// script is built from nRotateCount rotate scripts at the clamped drate, then r,0;, then
        /// one circle object script, and finally cc with the circle HP.
        /// </summary>
        public string GetStageScript(int stage)
        {
            string retscript = string.Empty;

            // Stages group in fives, so stage 12 gives nRound 2 and nStageInRound 2.
            int nRound = stage / 5;
            int nStageInRound = stage % 5;

            if (dicStageRotates.ContainsKey(stage))
            {
                // For stage 5, the first call sets the FirstStage6 entry in the save data's
                // dicMisc to yes and returns one of two fixed scripts with equal odds; later calls
                // fall through to the table pick.
                if (stage == 5)
                {
                    if (GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc.ContainsKey("FirstStage6")
                        && GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["FirstStage6"] == "yes")
                    { }
                    else
                    {
                        GameManager.Inst.clsSaveLoadManager.clsSaveData.dicMisc["FirstStage6"] = "yes";
                        int rr = (UnityEngine.Random.Range(0, 2));
                        if (rr == 0)
                        {
                            retscript += "+c,3,130;+c,1,100;r,0;";
                            retscript += "Kc,0;Kc,4;Kc,8;Kc,12;Kc,16;Kc,20;Kc,24;Kc,28;Kc,32;";
                            retscript += "Hc,3,2;Hc,3,6;Hc,3,10;Hc,3,14;Hc,3,18;Hc,3,22;Hc,3,26;Hc,3,30;Hc,3,34;cc,3";
                        }
                        else
                        {
                            retscript += "-c,3,130;-c,1,100;r,0;";
                            retscript += "Kc,0;Kc,4;Kc,8;Kc,12;Kc,16;Kc,20;Kc,24;Kc,28;Kc,32;";
                            retscript += "Hc,3,2;Hc,3,6;Hc,3,10;Hc,3,14;Hc,3,18;Hc,3,22;Hc,3,26;Hc,3,30;Hc,3,34;cc,3";
                        }
                        return retscript;
                    }
                }

                // An empty list for the stage falls through to the generated script.
                if (dicStageRotates[stage] != null && dicStageRotates[stage].Count > 0)
                {
                    retscript = dicStageRotates[stage][UnityEngine.Random.Range(0, dicStageRotates[stage].Count)];
                    return retscript;
                }
            }

            // dicCircleRotates
            int nRotateDRate = nStageInRound + nRound;
            // Both drate sums are clamped to Count - 1; stage 12 uses drate 4 when at least five
            // drate keys exist.
            if (nRotateDRate >= dicCircleRotates.Count)
            {
                nRotateDRate = dicCircleRotates.Count - 1;
            }

            // nRound + 1 is capped at 6, and any value above 3 becomes a random draw from 3 up to
            // that cap; stage 12 gives 3, while stage 30 gives a random 3 to 6.
            int nRotateCount = nRound + 1;
            if (nRotateCount > 6)
            {
                nRotateCount = 6;
            }
            if (nRotateCount > 3)
            {
                nRotateCount = UnityEngine.Random.Range(3, nRotateCount + 1);
            }

            for (int i = 0; i < nRotateCount; i++)
            {
                // Each rotate script is drawn independently, so the same script can repeat.
                retscript += dicCircleRotates[nRotateDRate][UnityEngine.Random.Range(0, dicCircleRotates[nRotateDRate].Count)].rotate_script;
            }

            retscript += "r,0;";
            // dicCircleObjs
            int nObjDRate = nStageInRound + nRound;
            if (nObjDRate >= dicCircleObjs.Count)
            {
                nObjDRate = dicCircleObjs.Count - 1;
            }
            int nObjIdx = UnityEngine.Random.Range(0, dicCircleObjs[nObjDRate].Count);
            retscript += dicCircleObjs[nObjDRate][nObjIdx].obj_script;

            // bossknife grows by one per round from 10 and stops at 16.
            int bossknife = nRound + 10;
            if (bossknife > 16)
            {
                bossknife = 16;
            }

            // For example, bossknife 12 with knife_count 4 gives high 8 and low 7; the int form of
            // Range excludes its max, so HP is 7, 8 or 9, and it is then raised to at least
            // tomato_count and at least 1.
            int nCircleHPHigh = bossknife - dicCircleObjs[nObjDRate][nObjIdx].knife_count;
            int nCircleHPLow = nCircleHPHigh - 1;
            if (nCircleHPLow < 0)
            {
                nCircleHPLow = 0;
            }

            int nCircleHP = UnityEngine.Random.Range(nCircleHPLow, nCircleHPHigh + 2);
            if (nCircleHP < dicCircleObjs[nObjDRate][nObjIdx].tomato_count)
            {
                nCircleHP = dicCircleObjs[nObjDRate][nObjIdx].tomato_count;
            }
            if (nCircleHP < 1)
            {
                nCircleHP = 1;
            }
      
            retscript += "cc," + nCircleHP.ToString();
            return retscript;
        }
       

        /// <summary>
        /// Invokes cb synchronously with the three skill ids, or with -1 for each when the knife is
        /// unknown; -1 is the same no-skill value that GetKnifeColorStr skips when counting.
        /// </summary>
        public void GetKnifeSkillId(int knifeid, Action<int, int, int> cb)
        {
            KnivesData kd = lstKnivesData.Find((item) => {
                return item.id.Equals(knifeid);
            });
            if (kd != null)
            {
                cb(kd.skill_0, kd.skill_1, kd.skill_2);
            }
            else
            {
                cb(-1, -1, -1);
            }
        }
    }

}
