/*
 * On start, moves this object to the world point under the coin UI element's screen position,
 * keeping its current depth from the main camera.
 */
using KnifeGo;
using UnityEngine;





public class CoinTarget : MonoBehaviour
{
    public Transform transCoinUIPos;
    public Canvas clsCanvas;
    private void Start()
    {
        Vector3 v3 = RectTransformUtility.WorldToScreenPoint(clsCanvas.worldCamera, transCoinUIPos.position);
        v3.z = 0;
        v3.z = Mathf.Abs(Camera.main.transform.position.z - transform.position.z);

        transform.position = Camera.main.ScreenToWorldPoint(v3);
    }

}
