using UnityEngine;
using UnityEngine.Events;

namespace KnifeGo
{
    /// <summary>
    /// An on/off switch. A tap flips it and calls the On or Off handler the scene wires to it.
    /// </summary>
    public class SlideBtn : MonoBehaviour
    {
        public GameObject objOn;
        public GameObject objOff;
        public UnityEvent onTurnOn = new UnityEvent();
        public UnityEvent onTurnOff = new UnityEvent();

        private bool bOn;

        public void SetOn()
        {
            bOn = true;
            UpdateShow();
        }

        public void SetOff()
        {
            bOn = false;
            UpdateShow();
        }

        public void OnClick()
        {
            if (bOn)
            {
                SetOff();
                onTurnOff.Invoke();
            }
            else
            {
                SetOn();
                onTurnOn.Invoke();
            }
        }

        void UpdateShow()
        {
            objOn.SetActive(bOn);
            objOff.SetActive(!bOn);
        }
    }
}
