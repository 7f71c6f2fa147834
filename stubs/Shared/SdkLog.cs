// Part of the stand-ins: the one log the outside SDK stand-ins write to. Each line also goes to
// standard error, as the SDKs' own logs would on a device.
using System;
using System.Collections.Generic;

namespace Stubs
{
    public static class SdkLog
    {
        static readonly List<string> lines = new List<string>();

        /// <summary>Every line written so far, oldest first.</summary>
        public static IReadOnlyList<string> Lines { get { lock (lines) return lines.ToArray(); } }

        public static void Write(string sdk, string line)
        {
            string s = "[" + sdk + "] " + line;
            lock (lines) lines.Add(s);
            Console.Error.WriteLine(s);
        }

        public static void Clear() { lock (lines) lines.Clear(); }
    }
}
