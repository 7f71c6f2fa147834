namespace KnifeGo
{
    /// <summary>
    /// Ad events traced by name: ins_n for interstitials, rw_n for the rewarded videos of each place
    /// (SDKMgr.ShowRewardVideo parses "rw_n" + "_show", "_reward" and "_click").
    /// </summary>
    public enum ADsTraceUnitID
    {
        unknow,
        ins_1_show, ins_1_click,
        ins_2_show, ins_2_click,
        ins_x_loaded, ins_x_require,
        rw_x_loaded, rw_x_require,
        rw_1_show, rw_1_reward, rw_1_click,
        rw_2_show, rw_2_reward, rw_2_click,
        rw_3_show, rw_3_reward, rw_3_click,
        rw_4_show, rw_4_reward, rw_4_click,
        rw_5_show, rw_5_reward, rw_5_click,
        rw_6_show, rw_6_reward, rw_6_click,
        rw_7_show, rw_7_reward, rw_7_click,
        rw_8_show, rw_8_reward, rw_8_click,
        rw_9_show, rw_9_reward, rw_9_click,
        rw_10_show, rw_10_reward, rw_10_click
    }
}
