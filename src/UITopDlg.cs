/*
 * Dialog whose text and button layout come from the dialog table entry with the given id. The
 * chosen button value is passed to the stored callback, and the dialog then hides itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITopDlg : MonoBehaviour
{
    public Text txtComment;
    public GameObject objBtnGo, objBtns;

    System.Action<int> actCallBack;

    public void ShowMe(int i, System.Action<int> cb)
    {
        actCallBack = cb;
        // If no entry matches, the dialog still opens, keeping the text and buttons it showed last
        // time.
        DlgTxtData dtd = GameManager.Inst.clsDBTabs.lstDlgTxtData.Find(item => item.id.Equals(i));
        if (dtd != null)
        {
            // A language selection of 1 uses cn_comment; any other value uses en_comment.
            if (GameManager.Inst.clsSaveLoadManager.clsSaveData.nLanguageSel == 1)
            {
                txtComment.text = dtd.cn_comment;
            }
            else
            {
                txtComment.text = dtd.en_comment;
            }

            // Type 1 shows the single go button and type 2 the button group; any other type leaves
            // the current layout.
            if(dtd.type == 1)
            {
                objBtnGo.SetActive(true);
                objBtns.SetActive(false);
            }
            else if(dtd.type == 2)
            {
                objBtnGo.SetActive(false);
                objBtns.SetActive(true);
            }
        }
        gameObject.SetActive(true);
    }

    public void OnClickOK(int sel)
    {
        // A null callback is skipped, and the dialog still hides.
        if(actCallBack != null)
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
