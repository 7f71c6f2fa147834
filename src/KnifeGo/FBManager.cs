/*
 * Wraps the Facebook SDK for logging in and sharing a link, and reports login and share results as
 * text through the SDK manager given to InitMe. InitMe must run first: it stores that manager,
 * initialises the SDK or activates the app, and asks for a login. Share posts at once when the
 * user is logged in. Otherwise it sets a pending flag and logs in, and OnLogIn completes the share
 * once the login succeeds. OnLogIn also stores the user id from the access token.
 */
using System;
using Facebook.Unity;
using UnityEngine;

namespace KnifeGo
{
    public class FBManager : MonoBehaviour
    {
        private SDKMgr clsADMgr;

        /// <summary>
        /// Share sets this when a login is needed first, and OnLogIn reads it to post the share
        /// once logged in. InitMe resets it to false.
        /// </summary>
        private bool bDoShare;
        private string sUID;        //返回facebook帐号的id。用于上传数据时。还没有使用。

        public string sUrlShared = "http://www.studio.example";
        public string sContentDescription = "Heres a link to my website";

        /// <summary>
        /// 初始化FB。
        /// </summary>
        /// <param name="admgr">用于输出信息的SDK管理器。</param>
        public void InitMe(bool overtime, SDKMgr admgr)
        {
            clsADMgr = admgr;
            bDoShare = false;
            if (!FB.IsInitialized)
            {
                // LogIn below checks FB.IsInitialized itself and does nothing while it is false.
                FB.Init(null);
            }
            else
            {
                FB.ActivateApp();
            }
            LogIn();
        }

        public void LogIn()
        {
            if (FB.IsInitialized && !FB.IsLoggedIn)
            {
                // Passes null as the permission list; the result arrives in OnLogIn.
                FB.LogInWithReadPermissions(null, OnLogIn);
            }
        }

        private void OnLogIn(ILoginResult result)
        {
            if (FB.IsLoggedIn)
            {
                AccessToken accessToken = Facebook.Unity.AccessToken.CurrentAccessToken;
                sUID = accessToken.UserId;
                // Completes a share that Share put off while the user was logged out.
                if (bDoShare)
                {
                    DoShare();
                }
                clsADMgr.OnMsgOut("FBShare", "UserId=" + accessToken.UserId);
            }
            else
            {
                clsADMgr.OnMsgOut("FBShare", "Canceled Login");
            }
        }

        /// <summary>
        /// 分享。如果没有登录，先登录，登录成功后再分享。
        /// </summary>
        public void Share()
        {
            if (FB.IsLoggedIn)
            {
                DoShare();
            }
            else
            {
                bDoShare = true;
                LogIn();
            }
        }

        /// <summary>
        /// 通过FB分享。
        /// </summary>
        private void DoShare()
        {
            FB.ShareLink(
                new Uri(sUrlShared),
                "Knife Frenzy",
                sContentDescription,
                null,
                OnShare);
        }

        private void OnShare(IShareResult result)
        {
            // Cancelled and failed shares are reported together, so a cancel with no error text
            // still prints the prefix followed by an empty error.
            if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
            {
                clsADMgr.OnMsgOut("FBShare", "ShareLink error:" + result.Error);
            }
            else if (!String.IsNullOrEmpty(result.PostId))
            {
                // A non-empty post id is sent as the whole message.
                clsADMgr.OnMsgOut("FBShare", result.PostId);
            }
            else
            {
                clsADMgr.OnMsgOut("FBShare", "Share successed");
            }
        }

    }
}
