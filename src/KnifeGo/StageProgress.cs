/*
 * Colors the first n stage node images with colorPass and resets the rest to white, so n of 0 or
 * less clears every node and n past the count marks every node.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace KnifeGo {
    public class StageProgress : MonoBehaviour {
        public List<Image> stageNodes;
        public Color colorPass;

        // Use this for initialization
        void Start() {

        }

        // Update is called once per frame
        void Update() {

        }

        public void SetVal(int n) {
            for(int i = 0; i< stageNodes.Count; i++) {
                if(i < n) {
                    this.stageNodes[i].color = this.colorPass;
                }
                else {
                    this.stageNodes[i].color = Color.white;
                }
            }
        }
    }
}
