/*
 * Plain data holders for scroller rows: an empty base ListData plus one subclass per row kind,
 * read by each row view's SetData. The shop rows share a knife ID, sprite, comment and two key
 * colors, each with one unlock condition of its own.
 */
using UnityEngine;

public class ListData {

}

public class ChallengesRowData : ListData {

    public int nBossId;
    public string sEnName;
    public string sCnName;
    public Sprite sptHeadIcon;

    public int nBkIdx;

    public int nCdTime;
    public Time tLastBossKilled;
}

/// <summary>
/// Adds no fields of its own.
/// </summary>
public class SplitData : ListData {

}

public class ShopTomatoRowData : ListData {

    public int nKnifeID;
    public Sprite sptKnife;
    public string sComment;
    /// <summary>
    /// A price of 0 means owned: ListShopTomatoRowView then hides the price and shows the knife
    /// unshaded.
    /// </summary>
    public int nNeedTomato;
    public Color cKeyColor;
    public Color cKeyColorEx;
}

public class ShopChallengesRowData : ListData {

    public int nKnifeID;
    public Sprite sptKnife;
    public string sComment;
    public int nNeedBossID;
    /// <summary>
    /// Non-null makes the shop row show this boss with the knife shaded; null shows the boss from
    /// nNeedBossID with the killed text unless isDev is set.
    /// </summary>
    public Sprite sptBoss;
    public Color cKeyColor;
    public Color cKeyColorEx;
    public bool isDev;
}

public class ShopLevelRowData : ListData {

    public int nKnifeID;
    public Sprite sptKnife;
    public string sComment;
    /// <summary>
    /// -1 means no level requirement, which hides objLevel in ListShopLevelRowView.
    /// </summary>
    public int nNeedLevelID;
    public Color cKeyColor;
    public Color cKeyColorEx;
}

public class ShopADRowData : ListData {

    public int nKnifeID;
    public Sprite sptKnife;
    public string sComment;
    /// <summary>
    /// -1 means unlocked; any other value is shown as "N Left".
    /// </summary>
    public int nNeedAD;
    public Color cKeyColor;
    public Color cKeyColorEx;
}

public class ShopBuyRowData : ListData {

    public int nKnifeID;
    public Sprite sptKnife;
    public string sComment;
    /// <summary>
    /// 0 means owned; 1 selects the "knife1" product and any other value "knife8".
    /// </summary>
    public int nMoney;
    public Color cKeyColor;
    public Color cKeyColorEx;
}
