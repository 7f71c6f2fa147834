/*
 * Names slots in the game's sound clip list; each member's value is that slot's index.
 */
namespace KnifeGo
{
    public class AudioMap
    {
        /// <summary>
        /// Slots of GameManager.sndClips.
        /// </summary>
        public enum Snd
        {
            GetPrize = 31,
            FirePrize = 34,
            AddRewardCoin = 43
        }
    }
}
