/*
 * Asks a remote server for a four-character code, turns it into a threshold, and randomly decides
 * whether a feature is on for this device. InitMe starts a form post carrying the device
 * identifier and, alongside it, a ten-second timer. Whichever finishes first calls RetDir, which
 * hands the decision to the callback exactly once. DecodeAR writes the threshold and decision
 * fields that RetDir and GetTPR later read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace KnifeGo
{
    public class NetVer : MonoBehaviour 
    {
        public Image comStar;
        public Text comTPR;
        public Color clrStar;

        private int nTenPR;
        private bool bIsH;
        /// <summary>
        /// Maps each accepted character to a digit from 0 to 9, with several characters sharing
        /// each digit.
        /// </summary>
        private Dictionary<char, int> dicTab;
        private readonly string _ip;
        private readonly int _port;

        public NetVer()
        {
            dicTab = new Dictionary<char, int>() { 
                {'S', 0}, {'a', 0}, {'b', 0}, {'u', 0}, {'t', 0}, {'Z', 0}, {'s', 0}, {'M', 0},
                {'d', 1}, {'5', 1}, {'v', 1}, {'J', 1}, {'r', 1}, {'6', 1},
                {'G', 2}, {'F', 2}, {'2', 2}, {'K', 2}, {'o', 2}, {'R', 2},
                {'g', 3}, {'7', 3}, {'4', 3}, {'9', 3}, {'Q', 3}, {'h', 3},
                {'D', 4}, {'i', 4}, {'k', 4}, {'j', 4}, {'1', 4}, {'N', 4},
                {'Y', 5}, {'X', 5}, {'U', 5}, {'l', 5}, {'x', 5}, {'q', 5},
                {'E', 6}, {'f', 6}, {'O', 6}, {'W', 6}, {'B', 6}, {'p', 6},
                {'H', 7}, {'A', 7}, {'n', 7}, {'C', 7}, {'I', 7}, {'V', 7},
                {'L', 8}, {'e', 8}, {'0', 8}, {'3', 8}, {'m', 8}, {'P', 8},
                {'y', 9}, {'w', 9}, {'T', 9}, {'8', 9}, {'z', 9}, {'c', 9}
            };
            _ip = "www.game-service.example";
            _port = 9527;
        }

        private bool bIsRet;
        private Action<bool> actCallback;
        /// <summary>
        /// Resetting bIsRet here lets each call report its own result.
        /// </summary>
        public void InitMe(Action<bool> cb)
        {
            bIsRet = false;
            actCallback = cb;
            StartCoroutine(StartSendMsgtoWebSvr(cb));
            // RetDir is invoked by name, so renaming it silently breaks the timeout. If the
            // request is still pending at ten seconds, the callback receives false.
            Invoke("RetDir", 10f);
        }

        private IEnumerator StartSendMsgtoWebSvr(Action<bool> cb)
        {
            // Cleared first so that errors and timeouts report false.
            bIsH = false;
            var wwwF = new WWWForm();
            wwwF.AddField("udid", SystemInfo.deviceUniqueIdentifier);
            wwwF.AddField("gid", "0");
            var www = new WWW("http://" + _ip + ":" + _port + "/gar", wwwF);
            // Suspends until the request ends. Error, success and any other outcome all finish
            // through RetDir.
            yield return www;
            if (www.error != null)
            {
                RetDir();
                yield break;
            }
            else if (www.isDone)
            {
                DecodeAR(www.text);
                RetDir();
            }
            else
            {
                RetDir();
            }
        }

        private void RetDir()
        {
            // The timer and the coroutine can both reach here, so this flag makes the callback run
            // only once.
            if (!bIsRet)
            {
                bIsRet = true;
                actCallback(bIsH);
            }
        }

        private void DecodeAR(string src)
        {
            nTenPR = 0;
            comTPR.text = string.Empty;
            // Each character is a decimal digit weighted 1000, 100, 10 and 1, so digits 0, 2, 5, 0
            // give a threshold of 250. Any unmapped character zeroes the whole value, and any
            // other length leaves it at zero.
            if (src.Length == 4)
            {
                int nN = 1000;
                for (int i = 0; i < src.Length; i++)
                {
                    if (dicTab.ContainsKey(src[i]))
                    {
                        nTenPR += dicTab[src[i]] * nN;
                    }
                    else 
                    {
                        nTenPR = 0;
                        break;
                    }
                    nN /= 10;
                }               
                // The raw text is shown even when decoding fell back to zero.
                comTPR.text = src;
            }

            // The integer Range excludes 1000, so a threshold of 250 gives a 250 in 1000 chance. A
            // threshold of zero never turns the feature on, and 1000 or more always does.
            bIsH = UnityEngine.Random.Range(0, 1000) < nTenPR;
            if(bIsH)
            {
                // Set only when the feature is on; nothing here restores the earlier color.
                comStar.color = clrStar;
            }
        }

        /// <summary>
        /// Returns zero until a response has been decoded.
        /// </summary>
        public int GetTPR()
        {
            return nTenPR;
        }

        /// <summary>
        /// Logs ten rows of six distinct characters drawn from the 62 letters and digits, then logs
        /// the two left over.
        /// </summary>
        private void CreateTab()
        {
            var strChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            Debug.Log("------------------------------" + strChars.Length);
            var lstChar = new List<char>();
            var lstInt = new List<int>();
            for (int i = 0; i < strChars.Length; i++)
            {
                lstChar.Add(strChars[i]);
                lstInt.Add(i);
            }

            var strP = string.Empty;
            for (int m = 0, nn = 10; m < nn; m++)
            {
                strP = m + "    ";
                for (int i = 0; i < 6; i++)
                {
                    var nTemp = lstInt[UnityEngine.Random.Range(0, lstInt.Count)];
                    if (i == 0)
                    {
                        strP += "'" + lstChar[nTemp] + "'";
                    }
                    else 
                    {
                        strP += ", '" + lstChar[nTemp] + "'";
                    }

                    // Removing the drawn index keeps later draws distinct.
                    lstInt.Remove(nTemp);
                }
                Debug.Log(strP);
            }

            Debug.Log(lstChar[lstInt[0]]);
            Debug.Log(lstChar[lstInt[1]]);
        }

        public void SwitchVerTextShow()
        {
            // Flips the visibility of the label that shows the received code.
            comTPR.gameObject.SetActive(!comTPR.gameObject.activeSelf);
        }
    }
}
