/*
 * Drives a coin display through its Animator: AddCoins and ShakeCoins fire "AddSml", and
 * RewardCoins fires "AddBig" and plays the reward-coin sound.
 */
using UnityEngine;

namespace KnifeGo {
    public class TopConis : MonoBehaviour {

        public Animator aniCoins;
        public void AddCoins(int n) {
            aniCoins.SetTrigger("AddSml");
        }

        public void SubCoins(int n) {
        }

        public void ShakeCoins() {
            aniCoins.SetTrigger("AddSml");
        }

        public void RewardCoins() {
            aniCoins.SetTrigger("AddBig");
            GameManager.Inst.PlaySnd((int)AudioMap.Snd.AddRewardCoin);
        }
    }
}
