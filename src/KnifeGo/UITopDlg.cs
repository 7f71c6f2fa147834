/*
 * Shows a shared confirm dialog whose text and button layout come from a dialog table row, and
 * hands the pressed button's value to the caller's callback before hiding.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace KnifeGo
{
    public class UITopDlg : MonoBehaviour
    {
        public Text txtComment;
        public GameObject objBtnGo;
        public GameObject objBtns;
        private Action<int> actCallBack;

        public void ShowMe(int i, Action<int> cb)
        {
            // Only one callback is held; a new ShowMe replaces any earlier one.
            actCallBack = cb;
            var lst = GameManager.Inst.clsDBTabs.lstDlgTxtData;
            var data = lst.Find(item => item.id.Equals(i));
            if(data!=null)
            {
                // Language setting 1 picks the cn_comment text; any other value picks en_comment.
                if (GameManager.Inst.clsSaveLoadManager.clsSaveData.nLanguageSel==1)
                {
                    txtComment.text = data.cn_comment;
                }
                else
                {
                    txtComment.text = data.en_comment;
                }
                
                // Type 1 shows the single go button and type 2 the button row; other types leave
                // both as they were.
                if (data.type == 1)
                {
                    objBtnGo.SetActive(true);
                    objBtns.SetActive(false);
                }
                else if (data.type == 2)
                {
                    objBtnGo.SetActive(false);
                    objBtns.SetActive(true);
                }
            }
            
            gameObject.SetActive(true);
        }

        public void OnClickOK(int sel)
        {
            if(actCallBack!=null)
            {
                actCallBack(sel);
            }
            HideMe();
        }

        public void HideMe()
        {
            gameObject.SetActive(false);
        }
    }
}
