// Stand-in for the Adjust SDK: starting it and each tracked event are written as one line to the
// log, the event under its token.
using System.Collections.Generic;
using System.Linq;
using Stubs;

namespace com.adjust.sdk
{
    public enum AdjustEnvironment { Sandbox, Production }

    public class AdjustConfig
    {
        internal readonly string appToken;
        internal readonly AdjustEnvironment environment;
        public AdjustConfig(string appToken, AdjustEnvironment environment) { this.appToken = appToken; this.environment = environment; }
    }

    public class AdjustEvent
    {
        internal readonly string eventToken;
        internal readonly List<KeyValuePair<string, string>> callbackParameters = new List<KeyValuePair<string, string>>();
        public AdjustEvent(string eventToken) { this.eventToken = eventToken; }
        public void addCallbackParameter(string key, string value) => callbackParameters.Add(new KeyValuePair<string, string>(key, value));
    }

    public static class Adjust
    {
        public static void start(AdjustConfig config) => SdkLog.Write("Adjust", "start " + config.appToken + " " + config.environment);

        /// <summary>
        /// Only writes a log line; the real SDK queues the event and sends it to Adjust's servers.
        /// </summary>
        public static void trackEvent(AdjustEvent e)
            => SdkLog.Write("Adjust", "event " + e.eventToken + (e.callbackParameters.Count == 0 ? "" : " " + string.Join(",", e.callbackParameters.Select(kv => kv.Key + "=" + kv.Value))));
    }
}
