// Stand-in for the Vibration plug-in: records and prints each vibration asked for.
using System.Collections.Generic;

public static class Vibration
{
    /// <summary>The length in milliseconds of each vibration asked for.</summary>
    public static readonly List<long> Requested = new List<long>();

    public static void Vibrate(long milliseconds)
    {
        Requested.Add(milliseconds);
        System.Console.WriteLine("[vibrate] " + milliseconds + " ms");
    }
}
