/*
 * Fills the weekly VIP subscription offer with the store price and shows it; HideMe and
 * OnLinkClick serve its close and policy-link buttons.
 */
using UnityEngine;
using UnityEngine.UI;

namespace KnifeGo
{
    public class UIVIP : MonoBehaviour
    {
        public Text txtBtnCommet;
        public Text txtCommet;


        public void ShowMe()
        {
            var price = SDKMgr.Inst.clsIAPMgr.GetVIP1Price();
            // A null or empty price falls back to a fixed price string, so the offer text always
            // names a price.
            if(string.IsNullOrEmpty(price))
            {
                price = "USD$4.99";
            }

            // Both texts are built in English whatever the language setting, and are rebuilt on
            // every call.
            txtBtnCommet.text = "3 DAYS TRIAL THEN "+price+" PER WEEK";
            txtCommet.text = "Subscription Terms:\nVIP Subscription (Knife Go) offers a weekly subscription,you will have a 3-days Free trial period, after this period you will be charged "+price+". After buying this subscription, you will unlock following features:  <color=#F8DE2BFF>+1 max HP,  +1 HP after every stage and no ads</color>. This is an Auto-renewable subscription. The payment is charged to your account after confirmation. The subscription is renewed unless you turn it off 24 hours before the ends. Your account will be charged for renewal as well. For more information, check the link below:";
            // Repeated calls while the panel is open only refresh the text.
            if(!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
        }

        public void HideMe()
        {
            gameObject.SetActive(false);
        }

        public void OnLinkClick()
        {
            Application.OpenURL("http://www.gamestudio.example/privacy/policy");
        }
    }
}
