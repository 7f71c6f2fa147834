/*
 * Counts frames and unscaled time, and once fInterval seconds have passed writes frames divided by
 * time, rounded, then starts counting again. For example, 30 frames in 0.5 s shows FPS 60.
 * Unscaled time keeps the reading right when timeScale is changed or zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace KnifeGo
{
    /// <summary>
    /// Shows the frame rate on its Text while enabled.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class ShowFPS : MonoBehaviour
    {
        public float fInterval = 0.5f;

        private Text comText;
        private int nFrames;
        private float fTime;

        void Update()
        {
            nFrames++;
            fTime += Time.unscaledDeltaTime;
            if (fTime >= fInterval)
            {
                if (comText == null)
                {
                    comText = GetComponent<Text>();
                }
                comText.text = "FPS " + Mathf.RoundToInt(nFrames / fTime).ToString();
                nFrames = 0;
                fTime = 0f;
            }
        }
    }
}
