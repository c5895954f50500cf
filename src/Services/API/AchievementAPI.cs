/*
 * Passes an achievement unlock and its progress value straight to a native function linked into
 * the app binary through "__Internal".
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace Services.API
{
    public class AchievementAPI : MonoBehaviour
    {

        [DllImport("__Internal")]
        private static extern void _UnlockAchievement(string achievementID, float progress);

        public static void UnlockAchievement(string achievementID, float progress)
        {
            _UnlockAchievement(achievementID, progress);
        }

    }
}
