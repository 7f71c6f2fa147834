// Stand-in for the Firebase SDK: the dependency check always finds what it needs, and each
// analytics call is written as one line to the log.
using System;
using System.Linq;
using System.Threading.Tasks;
using Stubs;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableDisabled, UnavailableInvalid, UnavailableMissing, UnavailableUpdating, UnavailableUpdaterequired, UnavailableOther }

    public sealed class FirebaseApp
    {
        /// <summary>
        /// Always answers Available at once. The real check can report missing or outdated Google
        /// Play services.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string name;
        internal readonly object value;
        public Parameter(string name, string value) { this.name = name; this.value = value; }
        public Parameter(string name, long value) { this.name = name; this.value = value; }
        public Parameter(string name, double value) { this.name = name; this.value = value; }
        public override string ToString() => name + "=" + Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
    }

    public static class FirebaseAnalytics
    {
        public const string EventLogin = "login";
        public const string EventPostScore = "post_score";
        public const string EventJoinGroup = "join_group";
        public const string EventLevelUp = "level_up";
        public const string EventLevelStart = "level_start";
        public const string EventLevelEnd = "level_end";
        public const string ParameterScore = "score";
        public const string ParameterGroupId = "group_id";
        public const string ParameterLevel = "level";
        public const string ParameterCharacter = "character";
        public const string ParameterLevelName = "level_name";
        public const string ParameterSuccess = "success";
        public const string UserPropertySignUpMethod = "sign_up_method";

        static void Write(string s) => SdkLog.Write("Firebase", s);

        public static void SetAnalyticsCollectionEnabled(bool enabled) => Write("collection " + (enabled ? "on" : "off"));
        public static void SetUserProperty(string name, string property) => Write("user property " + name + "=" + property);
        public static void SetUserId(string userId) => Write("user id " + userId);
        public static void SetMinimumSessionDuration(TimeSpan t) => Write("minimum session " + t);
        public static void SetSessionTimeoutDuration(TimeSpan t) => Write("session timeout " + t);

        /// <summary>
        /// Events are only written to the log, and names are not checked. The real library drops
        /// events with invalid names and uploads the rest to Analytics.
        /// </summary>
        public static void LogEvent(string name) => Write("event " + name);
        public static void LogEvent(string name, string parameterName, string value) => LogEvent(name, new Parameter(parameterName, value));
        public static void LogEvent(string name, string parameterName, int value) => LogEvent(name, new Parameter(parameterName, value));
        public static void LogEvent(string name, string parameterName, long value) => LogEvent(name, new Parameter(parameterName, value));
        public static void LogEvent(string name, string parameterName, double value) => LogEvent(name, new Parameter(parameterName, value));
        public static void LogEvent(string name, params Parameter[] parameters) => Write("event " + name + " " + string.Join(",", parameters.Select(p => p.ToString())));
    }
}
