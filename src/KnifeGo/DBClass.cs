using UnityEngine;

namespace KnifeGo.DBClass
{
    /// <summary>
    /// A row of table knives: cls picks the shop tab, cost what unlocks it there.
    /// </summary>
    public class KnivesData
    {
        public int id;
        public string en_name;
        public string cn_name;
        public string en_comment;
        public string cn_comment;
        public Sprite spt;
        public int kw;
        public int cost;
        public int skill_0;
        public int skill_1;
        public int skill_2;
    }

    /// <summary>
    /// A row of table boss: ids below 10000 are challenge bosses, the others classic targets.
    /// </summary>
    public class BossData
    {
        public int id;
        public string en_name;
        public string cn_name;
        public Color avatarcolor_0;
        public Color avatarcolor_1;
        public Color avatarcolor_2;
        public Color keycolor;
        public Sprite spt_head;
        public int scene_idx;
        public string lv_script;
    }

    public class SkillData
    {
        public int id;
        public string en_name;
        public string cn_name;
        public string en_comment;
        public string cn_comment;
        public int max_lv;
    }

    /// <summary>
    /// A row of table circle_objs: the knives and apples placed on a target of difficulty drate.
    /// </summary>
    public class CircleObj
    {
        public int id;
        public int drate;
        public int knife_count;
        public int tomato_count;
        public string obj_script;
    }

    /// <summary>
    /// A row of table circle_rotate: a turning pattern of difficulty drate.
    /// </summary>
    public class CircleRotate
    {
        public int id;
        public int drate;
        public string rotate_script;
    }

    /// <summary>
    /// A row of table dlg_txt: type 1 shows one Go button, type 2 a row of buttons.
    /// </summary>
    public class DlgTxtData
    {
        public int id;
        public int type;
        public string en_comment;
        public string cn_comment;
    }
}

namespace KnifeGo.iAPClass
{
}
