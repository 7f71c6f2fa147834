// Stand-in for the TalkingData game analytics SDK: each call is written as one line to the log.
using System.Collections.Generic;
using System.Linq;
using Stubs;

/// <summary>
/// Each call here only writes a log line; the real SDK records the analytics data and sends it.
/// </summary>
public static class TalkingDataGA
{
    public static void OnStart(string appId, string channelId) => SdkLog.Write("TalkingData", "start " + appId + " " + channelId);
    public static void OnEnd() => SdkLog.Write("TalkingData", "end");
    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
        => SdkLog.Write("TalkingData", "event " + actionId + (parameters == null ? "" : " " + string.Join(",", parameters.Select(kv => kv.Key + "=" + kv.Value))));
}

public class TDGAAccount
{
    public static TDGAAccount SetAccount(string accountId)
    {
        SdkLog.Write("TalkingData", "account " + accountId);
        return new TDGAAccount();
    }
}

public static class TDGAItem
{
    public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency)
        => SdkLog.Write("TalkingData", "purchase " + item + " x" + itemNumber + " for " + priceInVirtualCurrency);
}

public static class TDGAMission
{
    public static void OnBegin(string missionId) => SdkLog.Write("TalkingData", "mission begin " + missionId);
    public static void OnCompleted(string missionId) => SdkLog.Write("TalkingData", "mission completed " + missionId);
    public static void OnFailed(string missionId, string cause) => SdkLog.Write("TalkingData", "mission failed " + missionId + " " + cause);
}
