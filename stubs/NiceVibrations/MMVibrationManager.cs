// Stand-in for Nice Vibrations' MMVibrationManager: a vibration motor is a device, so this only
// records the haptic asked for (HapticTypes itself is in src/Com/LorraRel/HitGun/Util.cs).
using System.Collections.Generic;

namespace MoreMountains.NiceVibrations
{
    public static class MMVibrationManager
    {
        /// <summary>Every haptic asked for, in order.</summary>
        public static readonly List<HapticTypes> requested = new List<HapticTypes>();

        public static void Haptic(HapticTypes type)
        {
            requested.Add(type);
            UnityEngine.Debug.Log("HAPTIC " + type);
        }
    }
}
