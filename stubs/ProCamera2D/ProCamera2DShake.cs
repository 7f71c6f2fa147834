// Stand-in for ProCamera2D's shake extension: records each shake asked for, by preset name.
using System.Collections.Generic;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ShakePreset
    {
        public string name = "Default";
    }

    public class ProCamera2DShake
    {
        internal static ProCamera2DShake instance;
        public static ProCamera2DShake Instance => instance ??= new ProCamera2DShake();

        public List<ShakePreset> ShakePresets = new List<ShakePreset> { new ShakePreset() };
        /// <summary>The presets shaken so far, in order.</summary>
        public readonly List<string> Shaken = new List<string>();

        public void Shake(ShakePreset preset) => Shaken.Add(preset.name);
    }
}
