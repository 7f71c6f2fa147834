using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace KnifeGo.Example
{
    /// <summary>
    /// Does the engine's part for the game: starts it with its scene, runs the player loop, takes
    /// the player's taps and tells what is on the screen.
    /// </summary>
    public sealed class Player
    {
        public Scene Scene { get; private set; }

        /// <summary>Launches the game, as a fresh process on a device: the scene loads and its first frame runs.</summary>
        public static Player Launch()
        {
            Stubs.StandIns.NewProcess();
            GameManager.Inst = null;
            SDKMgr.Inst = null;
            var player = new Player { Scene = Scene.Build() };
            PlayerLoop.Frame();
            return player;
        }

        public void Wait(float seconds) => PlayerLoop.Run(seconds);

        /// <summary>Taps the clickable button of that name, or whose path ends with it; false when there is none.</summary>
        public bool Click(string name)
        {
            var button = Clickable().FirstOrDefault(b => Path(b.transform) == name || Path(b.transform).EndsWith("/" + name));
            if (button == null)
            {
                return false;
            }
            button.Click();
            PlayerLoop.Frame();
            return true;
        }

        /// <summary>The app goes to the background, as on a device when the player leaves it.</summary>
        public void Quit()
        {
            // SendMessage reaches every behaviour of an object, so each object gets each message once
            foreach (var go in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Select(mb => mb.gameObject).Distinct())
            {
                go.SendMessage("OnApplicationPause", true, SendMessageOptions.DontRequireReceiver);
                go.SendMessage("OnApplicationFocus", false, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>Runs one command line; answers what to print.</summary>
        public string Run(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return string.Empty;
            }
            string arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            switch (parts[0])
            {
                case "click":
                    return Click(arg) ? Screen() : "no clickable button \"" + arg + "\"\n" + Screen();
                case "wait":
                    if (!float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float s) || s < 0)
                    {
                        return "wait takes a number of seconds";
                    }
                    Wait(s);
                    return Screen();
                case "quit":
                    Quit();
                    return "the game went to the background and closed";
                default:
                    return "commands: click NAME, wait SECONDS, quit";
            }
        }

        /// <summary>The buttons a tap can reach: those of the top dialog when one covers the screen.</summary>
        IEnumerable<Button> Clickable()
        {
            var top = Scene.Canvas.GetComponentsInChildren<Transform>().LastOrDefault(t => Scene.Modals.Contains(t.gameObject));
            var root = top != null ? top : Scene.Canvas;
            return root.GetComponentsInChildren<Button>().Where(b => b.isActiveAndEnabled && b.interactable);
        }

        /// <summary>The shown panels, each active text and picture, and each clickable button.</summary>
        public string Screen()
        {
            var sb = new StringBuilder();
            sb.AppendLine("---- screen ----");
            sb.AppendLine("panels: " + string.Join(", ", Scene.Panels.Where(p => p.activeInHierarchy).Select(p => p.name)));
            foreach (var t in Scene.Canvas.GetComponentsInChildren<Text>())
            {
                string text = Regex.Replace(t.text, "<[^>]+>", string.Empty).Replace("\n", " / ").Trim();
                if (text.Length > 0)
                {
                    sb.AppendLine("  " + Short(t.transform) + ": " + text);
                }
            }
            // pictures: alike ones side by side are counted by their animator state
            var pictures = Scene.Canvas.GetComponentsInChildren<Image>().Where(img => img.sprite != null)
                .GroupBy(img => "[" + Short(img.transform) + "] " + img.sprite.name);
            foreach (var g in pictures)
            {
                var states = g.Select(img => img.GetComponent<Animator>()?.CurrentState ?? string.Empty)
                    .GroupBy(st => st).Select(st => (st.Key.Length > 0 ? st.Key : "shown") + (st.Count() > 1 ? " x" + st.Count() : string.Empty));
                string state = g.Count() == 1 && g.First().GetComponent<Animator>() == null ? string.Empty : " (" + string.Join(", ", states) + ")";
                sb.AppendLine("  " + g.Key + state);
            }
            if (Scene.Game.clsUIManager != null && Scene.Game.clsUIManager.TargetAndKnife.activeInHierarchy)
            {
                sb.AppendLine("  target: " + Target());
            }
            sb.AppendLine("buttons: " + string.Join(" | ", Clickable().Select(b => b.name)));
            return sb.ToString();
        }

        /// <summary>What the target holds: its turn, the knives stuck in it and the hinders on it.</summary>
        string Target()
        {
            var circle = Scene.Game.clsCircleSpin;
            var knives = circle.transKnives.GetComponentsInChildren<Knife>().Length;
            var hinders = circle.transApples.GetComponentsInChildren<HinderBase>()
                .GroupBy(h => h.GetType().Name.Replace("Hinder", string.Empty).ToLowerInvariant())
                .Select(g => g.Key + " x" + g.Count());
            var face = circle.GetComponent<SpriteRenderer>();
            var avatar = circle.lstBossAvatars.FirstOrDefault(a => a.gameObject.activeSelf);
            string shown = face.enabled ? face.sprite?.name : avatar?.name;
            string s = shown + ", turned " + Mathf.RoundToInt(circle.transform.eulerAngles.z) + "°, " + knives + " knives stuck";
            string h = string.Join(", ", hinders);
            return h.Length > 0 ? s + ", " + h : s;
        }

        static string Path(Transform t)
        {
            var names = new List<string>();
            for (; t != null; t = t.parent)
            {
                names.Add(t.name);
            }
            names.Reverse();
            return string.Join("/", names);
        }

        /// <summary>A short name: from the list row it is in ("[ShopRow] 2/Need/Apples"), else its parent's and its own.</summary>
        static string Short(Transform t)
        {
            for (var row = t.parent; row != null; row = row.parent)
            {
                if (row.name.StartsWith("["))
                {
                    return Path(t).Substring(Path(row).Length - row.name.Length);
                }
            }
            return t.parent == null ? t.name : t.parent.name + "/" + t.name;
        }
    }
}
