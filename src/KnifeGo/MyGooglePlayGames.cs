/*
 * Wraps Google Play Games sign-in and leaderboards through Unity's Social API. InitMe must run
 * first so that PlayGamesPlatform becomes Social.Active. Authenticate refuses overlapping attempts
 * using mAuthenticating and always answers its callback. AddScoreToLeaderboard works only when
 * signed in.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using UnityEngine.UI;

namespace KnifeGo
{
	public class MyGooglePlayGames : MonoBehaviour
	{
		public Text MsgOutTxt;

		public void InitMe()
		{
			PlayGamesPlatform.DebugLogEnabled = true;
			PlayGamesPlatform.Activate();
		}

		/// <summary>
		/// True from the start of Social authentication until its callback runs, so a second
		/// sign-in attempt is refused meanwhile.
		/// </summary>
		bool mAuthenticating = false;

		void AutoSignIn()
		{
			if (Authenticated)
			{
				return;
			}


			if (mAuthenticating)
			{
				return;
			}

			mAuthenticating = true;

			Social.localUser.Authenticate((success) =>
			{
				mAuthenticating = false;

			});
		}

		public void Authenticate(Action<bool,string> cb)
		{
			// A user who is already signed in gets true at once, with no new request.
			if (Authenticated)
			{
				cb(true, "Authenticated, you can Upate score or directly show leaderboard.");
				return;
			}

			if (mAuthenticating)
			{
				cb(false, "Authenticating, ignoring repeated Authenticate.");
				return;
			}

			mAuthenticating = true;

			Social.localUser.Authenticate((success) =>
			{
				mAuthenticating = false;
				if (success)
				{
					cb(true, "Authenticate successful!, you can Upate score or directly show leaderboard.");
				}
				else
				{
					cb(false, "Failed to Authenticate, please check you network.");
				}
			});
		}

		public void SignOut()
		{

			((PlayGamesPlatform)Social.Active).SignOut();


		}

		public bool Authenticated
		{
			get { return Social.Active.localUser.authenticated; }
		}

		public void ShowLeaderboard()
		{
			if (Authenticated)
			{
				Social.ShowLeaderboardUI();
			}
		}

		/// <summary>
		/// Reports score, then stage, then boss, each only after the previous report succeeds. cb
		/// gets true only if all three succeed, and false on the first failure or when not signed
		/// in.
		/// </summary>
		public void AddScoreToLeaderboard(int score, int stage, int boss, Action<bool> cb)
		{
			if (Authenticated)
			{
				Social.ReportScore(score, "LEADERBOARD_USER_SCORE_ID", (bool bs) =>
				{
					if (bs)
					{
						Social.ReportScore(stage, "LEADERBOARD_CLEARED_STAGE_ID", (bool bm) =>
						{
							if (bm)
							{
								Social.ReportScore(boss, "LEADERBOARD_CLEARED_BOSS_ID", (bool bc) =>
								{
									if (bc)
									{
										cb(true);
									}
									else
									{
										cb(false);
									}
								});
							}
							else
							{
								cb(false);
							}
						});
					}
					else
					{
						cb(false);
					}
				});
			}
			else
			{
				cb(false);
			}


		}

		//--UI---------------------
		private void MsgOut(string s)
		{
			if (MsgOutTxt.gameObject.activeSelf)
			{
				string msg = "GPGs " + DateTime.Today + ": " + s;
				MsgOutTxt.text += "\n" + msg;
				Debug.Log(msg);
			}
		}

		public void ShareApp()
		{
		}

	}
}
