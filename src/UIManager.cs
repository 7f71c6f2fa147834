/*
 * Switches the game between screens. Each screen method hands one AniUI tag to every entry in
 * lstUis, and sets the TargetAndKnife and CurKnife objects to the state that screen needs. Some
 * also report the change to SDKMgr. Screens opened from inside a game first ask for confirmation
 * through the top dialog and act only when it returns 1. If the boss-defeated panel is active,
 * that panel does the navigation instead. Backgrounds come from lstGameBks: all are deactivated,
 * then one entry is initialised. Shake effects reach only the active entries.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// 游戏UI管理器类
/// </summary>
public class UIManager : MonoBehaviour
{
    //BossDefeated
    public UIBossDefeated clsUIBossDefeated;

    public GameObject TargetAndKnife;
    public GameObject CurKnife;

    //所有AniUI对象
    //由于可能想根据名称作为某种常数来作为
    //枚举索引使用,所以这里使用List<>
    //而不使用Dictionary,如有需要可以另外
    //建立一个Dictioanary用于寻址
    public List<AniUI> lstUis;
    /// <summary>
    /// Indexed by the scene index from GetBossSceneIdx; the entry at index 4 also serves as the
    /// main-menu and fallback background.
    /// </summary>
    public List<BgBase> lstGameBks;

    public void OnHideAll()
    {
        // The main background is restored before the tag is sent, so no game background stays
        // active.
        ShowMainBkgrd();
        for (int i = 0; i < lstUis.Count; ++i)
        {
            // Every registered UI gets the UNKNOW tag in one pass.
            lstUis[i].OnShowMe(AniUI.AniUITag.UNKNOW);
        }

        TargetAndKnife.SetActive(false);
        CurKnife.SetActive(false);
    }

    public void OnShowUIMain()
    {
        ShowMainBkgrd();
        for (int i = 0; i < lstUis.Count; ++i)
        {
            lstUis[i].OnShowMe(AniUI.AniUITag.MAIN);
        }

        TargetAndKnife.SetActive(false);
        CurKnife.SetActive(false);
    }

    public void OnShowMainFromGame()
    {

        // Any selection other than 1 leaves the current screen as it is.
        GameManager.Inst.clsUITopDlg.ShowMe(8, (int sel) =>
        {
            if(sel==1)
            { 
                // While the boss-defeated panel is open, it handles the return itself rather than
                // switching the screen directly.
                if (clsUIBossDefeated.gameObject.activeSelf)
                {
                    clsUIBossDefeated.BackToUIMain();
                }
                else
                {
                    OnShowUIMain();
                }
            }
        });

    }

    public void OnShowShopFromGame()
    {
        // Find returns the first entry with the SHOP tag, or null if none is registered.
        AniUI shopui = lstUis.Find((item) =>
        {
            return item.eAniUITag.Equals(AniUI.AniUITag.SHOP);
        });
        //如果是从商店内部来点击商店，则不能再跳出界面
        if(shopui!=null && shopui.gameObject.activeSelf )
            return;

        //当从菜单界面进入商店，也直接打开商店界面
        AniUI mainui = lstUis.Find((item) =>
        {
            return item.eAniUITag.Equals(AniUI.AniUITag.MAIN);
        });
        // From the main menu there is no running game to leave, so no confirmation is asked.
        if (mainui != null && mainui.gameObject.activeSelf)
        {
            OnShowUIShop();
        }
        else
        { 
            GameManager.Inst.clsUITopDlg.ShowMe(10, (int sel) =>
            {
                if (sel == 1)
                {
                    if (clsUIBossDefeated.gameObject.activeSelf)
                    {
                        clsUIBossDefeated.BackToUIShop();
                    }
                    else
                    {
                        OnShowUIShop();
                    }
                }
            }
            );
        }
    }

    public void OnShowUIGame(int bossid)
    {
        // The SDK is told first; then the background is chosen, the UIs are switched and the game
        // is started last, once the scene is in place.
        SDKMgr.Inst.EnterPlay();
        int listidx = GameManager.Inst.clsDBTabs.GetBossSceneIdx(bossid);
        // An index outside lstGameBks falls back to the entry at index 4 in ShowGameBkgrd.
        ShowGameBkgrd(listidx);
        for (int i = 0; i < lstUis.Count; ++i)
        {
            lstUis[i].OnShowMe(AniUI.AniUITag.GAME);
        }
        // Only the game screen shows the target; CurKnife stays hidden here and is shown only by
        // the shop.
        TargetAndKnife.SetActive(true);
        CurKnife.SetActive(false);
        GameManager.Inst.StartGame(bossid);
    }

    public void OnRestartGame()
    {
        if (GameManager.Inst.nBossID >= 0 && GameManager.Inst.nBossID < 10000)
        {
            // Integer division rounds the ID down to a multiple of 5, so the restart begins at the
            // first boss of its group of five: for example, 7 / 5 = 1, then 1 * 5 = 5.
            int idx = GameManager.Inst.nBossID / 5;
            idx = idx * 5;
            OnShowUIGame(idx);
        }
        else if (GameManager.Inst.nBossID >= 10000)
        {       
            // IDs of 10000 and above do not replay the same boss; a new one is drawn from
            // GetClassicBossRandomID(true). Negative IDs match neither branch, so nothing happens.
            int testbossid = GameManager.Inst.clsDBTabs.GetClassicBossRandomID(true);
            OnShowUIGame(testbossid);        
        }
    }

    public void OnShowUIPlayLost()
    {
        for (int i = 0; i < lstUis.Count; ++i)
        {
            lstUis[i].OnShowMe(AniUI.AniUITag.PLAYLOST);
        }
        TargetAndKnife.SetActive(false);
        CurKnife.SetActive(false);
    }

    public void OnShowUIChallengesLost()
    {
        for (int i = 0; i < lstUis.Count; ++i)
        {
            lstUis[i].OnShowMe(AniUI.AniUITag.CHALLENGES_LOST);
        }
        TargetAndKnife.SetActive(false);
        CurKnife.SetActive(false);
    }

    public void OnShowUIChallengesVictory()
    {
        for (int i = 0; i < lstUis.Count; ++i)
        {
            lstUis[i].OnShowMe(AniUI.AniUITag.CHALLENGES_WIN);
        }
        TargetAndKnife.SetActive(false);
        CurKnife.SetActive(false);
    }

    public void OnShowUIConfig()
    {
        for (int i = 0; i < lstUis.Count; ++i)
        {
            lstUis[i].OnShowMe(AniUI.AniUITag.CONFIG);
        }
        TargetAndKnife.SetActive(false);
        CurKnife.SetActive(false);
    }

    public void OnShowUILeaderboard()
    {
        for (int i = 0; i < lstUis.Count; ++i)
        {
            lstUis[i].OnShowMe(AniUI.AniUITag.LEADERBOARD);
        }
        TargetAndKnife.SetActive(false);
        CurKnife.SetActive(false);
    }

    public void OnShowUIChallengesSel()
    {
        for (int i = 0; i < lstUis.Count; ++i)
        {
            lstUis[i].OnShowMe(AniUI.AniUITag.CHALLENGES_SEL);
        }
        TargetAndKnife.SetActive(false);
        CurKnife.SetActive(false);
        SDKMgr.Inst.EnterChallenges();
    }

    public void OnShowUIShop()
    {
        for (int i = 0; i < lstUis.Count; ++i)
        {
            lstUis[i].OnShowMe(AniUI.AniUITag.SHOP);
        }

        TargetAndKnife.SetActive(false);
        CurKnife.SetActive(true);
        SDKMgr.Inst.EnterShop();
    }

    public void ShowGameBkgrd(int sceneidx)
    {
        // Every background is deactivated before one is initialised, so only one stays in use.
        lstGameBks.ForEach((item) => { item.gameObject.SetActive(false); });
        if (sceneidx >= 0 && sceneidx < lstGameBks.Count)
        {
            lstGameBks[sceneidx].InitMe();
        }
        else
        { 
            lstGameBks[4].InitMe();
        }
    }

    public void ShowMainBkgrd()
    {
        lstGameBks.ForEach((item) => { item.gameObject.SetActive(false); });
        lstGameBks[4].InitMe();
    }

    public void BgShake(bool big)
    {
        lstGameBks.ForEach((item) =>
        {
            // Inactive backgrounds are skipped, so the shake reaches only the one now shown.
            if (item.gameObject.activeSelf)
            {
                if (big)
                {
                    item.OnShakeBig();
                }
                else
                {
                    item.OnShakeSmall();
                }
            }
        });
    }

    public void UpdateBtnNoAds()
    {
        // The as cast yields null if the CONFIG entry is not a UIConfig, so the null check covers
        // both a missing entry and a wrong type.
        UIConfig config = lstUis.Find((item)=>{
            return item.eAniUITag.Equals(AniUI.AniUITag.CONFIG);      
        }) as UIConfig;
        if(config!=null)
            config.UpdateNoAdsBtn();
    }

    public void UpdateShopList()
    {
        UIShop shopui = lstUis.Find((item) =>
        {
            return item.eAniUITag.Equals(AniUI.AniUITag.SHOP);
        }) as UIShop;
        if (shopui != null)
            shopui.UpdateList();
    }

    public bool IsUIShow(AniUI.AniUITag tag)
    {
        AniUI g = lstUis.Find((item) =>
        {
            return item.eAniUITag.Equals(tag);
        });
        // A tag with no registered UI counts as not shown.
        if (g != null)
            return g.gameObject.activeSelf;
        else return false;
    }
}
