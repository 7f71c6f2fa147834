/*
 * Sets up Firebase Analytics once the platform dependency check succeeds, then logs game events
 * through it. InitMe starts the asynchronous check. Only when the check reports Available does
 * InitializeFirebase run: it enables collection, sets the sign-up property to the channel and the
 * user ID from GameManager, sets the session timings and raises firebaseInitialized. RunEvent,
 * StartLvl and FinishLevel drop their events until that flag is set. The Analytics* methods log
 * immediately and always send fixed parameter values.
 */
using UnityEngine;

using Firebase;
using Firebase.Analytics;

namespace KnifeGo
{
	public class MyFirebase : MonoBehaviour
	{
		private SDKMgr clsADMgr;
		/// <summary>
		/// Set at the end of InitializeFirebase and read by the event methods. It stays false while
		/// the check is pending or if it failed.
		/// </summary>
		private bool firebaseInitialized;
		private FirebaseApp app;

		private bool bOverTime;

		//-------------------------------------------------------------
		public	void InitMe(bool overtime, SDKMgr admgr, string channel)
		{
			bOverTime = overtime;
			clsADMgr = admgr;

			firebaseInitialized = false;
			clsADMgr.OnMsgOut("Firebase", "--- InitMe ---");

			// The continuation runs after the check completes, after InitMe has returned. A failed
			// check only logs an error and leaves firebaseInitialized false.
			FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
				DependencyStatus dependencyStatus = task.Result;
				if (dependencyStatus == DependencyStatus.Available)
				{
					InitializeFirebase(channel);
				}				
				else
				{
					Debug.LogError(
						"Could not resolve all Firebase dependencies: " + dependencyStatus);
				}
			});
		}

		private	void InitializeFirebase(string channel)
		{
			OnMsgOut("Enabling data collection.");
			FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);

			// Set user properties.
			OnMsgOut("Set user properties.");
			// Set the user's sign up method.
			FirebaseAnalytics.SetUserProperty(
				FirebaseAnalytics.UserPropertySignUpMethod,
				channel);

			// Set user id
			FirebaseAnalytics.SetUserId(GameManager.Inst.sUDID);

			// Sessions shorter than 10 seconds are not counted. A session ends after 30 minutes
			// without activity.
			FirebaseAnalytics.SetMinimumSessionDuration(new System.TimeSpan(0, 0, 10));

			FirebaseAnalytics.SetSessionTimeoutDuration(new System.TimeSpan(0, 30, 0));



			firebaseInitialized = true;
		}

		private void OnMsgOut(string s)
		{
			clsADMgr.OnMsgOut("MyFirebase", s);
		}

		public void AnalyticsLogin()
		{
			OnMsgOut("Logging a login event.");
			FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
		}

		public void AnalyticsProgress()
		{
			OnMsgOut("Logging a progress event.");
			FirebaseAnalytics.LogEvent(
				"progress", "percent", 0.4f);
		}

		public void AnalyticsScore()
		{
			OnMsgOut("Logging a post-score event.");
			FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventPostScore,
				FirebaseAnalytics.ParameterScore, 42);
		}

		public void AnalyticsGroupJoin(string eventid)
		{
			OnMsgOut("Logging a group join event.");
			FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventJoinGroup,
				FirebaseAnalytics.ParameterGroupId, eventid);
		}

		public void AnalyticsLevelUp()
		{
			OnMsgOut("Logging a level up event.");
			FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelUp,
				new Parameter(FirebaseAnalytics.ParameterLevel, 5),
				new Parameter(FirebaseAnalytics.ParameterCharacter, "mrspoon"),
				new Parameter("hit_accuracy", 3.14f));
		}

		public void RunEvent(string eventid)
		{
			if (firebaseInitialized)
			{
				FirebaseAnalytics.LogEvent(eventid);
			}
		}

		public void RunEvent(string eventid, string param, int v)
		{
			if (firebaseInitialized)
			{
				FirebaseAnalytics.LogEvent(eventid, param, v);
			}
		}

		public void RunEvent(string eventid, string param, string v)
		{
			if (firebaseInitialized)
			{
				FirebaseAnalytics.LogEvent(eventid, param, v);
			}
		}

		public void StartLvl(string mode, int lv)
		{
			if (firebaseInitialized)
			{
				// The level name joins mode and level with no separator: mode "m" and level 12
				// give "m12".
				FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelStart,
					new Parameter(FirebaseAnalytics.ParameterLevelName, (mode+lv.ToString()))
					);
			}
		}

		public void FinishLevel(string mode, int lv, uint succes)
		{
			if (firebaseInitialized)
			{
				// The same level name as StartLvl is used, so the start and end events can be
				// matched. succes is sent unchanged as the success value.
				FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelEnd,
					new Parameter(FirebaseAnalytics.ParameterLevelName, (mode + lv.ToString())),
				new Parameter(FirebaseAnalytics.ParameterSuccess, succes)
				);
			}
		}

		public void SignIn()
		{

		}

		public void SignOff()
		{

		}
	}
}
