/*
 * Static helpers that build a scene in code the way it would be set up by hand: they create named
 * objects under a parent, add components, assign art, wire UI clicks and store events to named
 * methods through persistent listeners, and fill empty public fields by reflection. Go is the base
 * step, and Add, Label, Picture, Btn and Buy build on it, so every object they return is already
 * parented and set active or inactive. Fill calls Go for each empty component slot and calls
 * itself on every MonoBehaviour it creates, so nested scripts get their slots filled too.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace KnifeGo.Example
{
    /// <summary>
    /// The pieces the scene is made of, as the editor would make them: objects, UI elements,
    /// buttons wired to their handlers, prefabs, placeholder art and animator tables.
    /// </summary>
    static class SceneKit
    {
        public static GameObject Go(string name, Transform parent, bool active = true)
        {
            var go = new GameObject(name);
            // With no parent the object stays at the scene root and keeps a plain Transform.
            if (parent != null)
            {
                // Passing false keeps the new object's local position, rotation and scale as they
                // were, so it sits at the parent's origin.
                go.transform.SetParent(parent, false);
                // Children of UI elements get a RectTransform, which replaces the plain Transform,
                // so layout and anchoring apply to them.
                if (parent is RectTransform)
                {
                    go.AddComponent<RectTransform>();
                }
            }
            go.SetActive(active);
            return go;
        }

        public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
        {
            var go = Go(name, parent, active);
            // When T is the transform type the object already has, that transform is returned
            // instead of adding a second one. For example, Add<RectTransform> under a
            // RectTransform parent returns the one Go added. Under a plain parent,
            // AddComponent<RectTransform> is called instead.
            return go.transform is T t ? t : go.AddComponent<T>();
        }

        public static GameObject At(GameObject go, float x, float y, float z = 0f)
        {
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        public static Text Label(string name, Transform parent, string text = "", bool active = true)
        {
            var t = Add<Text>(name, parent, active);
            t.text = text;
            return t;
        }

        public static Image Picture(string name, Transform parent, string sprite = null, bool active = true)
        {
            var img = Add<Image>(name, parent, active);
            // A null sprite leaves the image with no sprite assigned.
            if (sprite != null)
            {
                img.sprite = Art(sprite);
            }
            return img;
        }

        /// <summary>A button whose click calls method on target, with the inspector's argument if given.</summary>
        public static Button Btn(string name, Transform parent, Object target, string method, object arg = null, bool active = true)
        {
            var go = Go(name, parent, active);
            var img = go.AddComponent<Image>();
            var btn = go.AddComponent<Button>();
            // The image is the button's target graphic, so the button's transitions act on it.
            btn.targetGraphic = img;
            btn.onClick.AddPersistentListener(target, method, arg);
            return btn;
        }

        /// <summary>A store button: a click buys the product, and the outcome goes to the SDK manager.</summary>
        public static Button Buy(string name, Transform parent, string product, SDKMgr sdk)
        {
            var go = Go(name, parent);
            var btn = go.AddComponent<Button>();
            btn.targetGraphic = go.AddComponent<Image>();
            var iap = go.AddComponent<UnityEngine.Purchasing.IAPButton>();
            iap.productId = product;
            // The click only reaches the IAP component, and its outcome events then go to the SDK
            // manager, so the purchase result never passes through the button itself.
            btn.onClick.AddPersistentListener(iap, "PurchaseProduct");
            iap.onPurchaseComplete.AddPersistentListener(sdk, "OnPurchaseComplete");
            iap.onPurchaseFailed.AddPersistentListener(sdk, "OnPurchaseFailed");
            return btn;
        }

        /// <summary>Makes a button of an object that is already there.</summary>
        public static Button Wire(GameObject go, Object target, string method, object arg = null)
        {
            // An existing Button is reused, so calling this again adds another listener rather
            // than replacing the first.
            var btn = go.GetComponent<Button>() ?? go.AddComponent<Button>();
            btn.onClick.AddPersistentListener(target, method, arg);
            return btn;
        }

        public static Sprite Art(string name) => Sprite.Create(name);

        public static AudioClip Clip(string name, float length = 0.5f) => AudioClip.Create(name, length);

        public static Animator Anim(Animator ani, string start, params string[] triggerToState)
        {
            var table = new Dictionary<string, string>();
            // The arguments are read as trigger and state pairs, and a trailing odd one is
            // dropped. For example, ("Hit", "Shake", "Die") gives {Hit: Shake}. A repeated trigger
            // keeps its last state.
            for (int i = 0; i + 1 < triggerToState.Length; i += 2)
            {
                table[triggerToState[i]] = triggerToState[i + 1];
            }
            ani.SetController(start, table);
            return ani;
        }

        public static void Layer(GameObject go, string layer)
        {
            int n = LayerMask.NameToLayer(layer);
            // Passing true includes inactive children, and the list includes go itself, so the
            // whole hierarchy moves to the layer.
            foreach (var t in go.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.layer = n;
            }
        }

        /// <summary>Takes a finished object out of the scene: an asset to instantiate from.</summary>
        public static GameObject Prefab(GameObject go)
        {
            PlayerLoop.MakePrefab(go);
            return go;
        }

        /// <summary>
        /// A count of zero or less gives an empty list, and make is never called.
        /// </summary>
        public static List<T> Many<T>(int count, Func<int, T> make)
        {
            var list = new List<T>();
            for (int i = 0; i < count; i++)
            {
                list.Add(make(i));
            }
            return list;
        }

        /// <summary>
        /// Gives each empty inspector slot of a component a plain object of its own, named after
        /// the slot, and placeholder art, so that nothing the script reads is missing.
        /// </summary>
        public static T Fill<T>(T c) where T : Component
        {
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                // Hidden and readonly fields are left alone.
                if (f.IsDefined(typeof(HideInInspector), false) || f.IsInitOnly)
                {
                    continue;
                }
                object v = f.GetValue(c);
                // Unity objects are tested with their own equality, so a destroyed object counts
                // as empty. Boxed value types are never null, so struct and number fields are
                // always skipped.
                if (v is Object o ? o != null : v != null)
                {
                    continue;
                }
                Type t = f.FieldType;
                object value = null;
                if (t == typeof(GameObject))
                {
                    value = Go(f.Name, c.transform);
                }
                else if (t == typeof(Transform))
                {
                    value = Go(f.Name, c.transform).transform;
                }
                else if (t == typeof(RectTransform))
                {
                    value = Go(f.Name, c.transform).AddComponent<RectTransform>();
                }
                else if (typeof(Component).IsAssignableFrom(t))
                {
                    var comp = Go(f.Name, c.transform).AddComponent(t);
                    // Only scripts are filled recursively, and built-in components keep their
                    // defaults.
                    if (comp is MonoBehaviour)
                    {
                        Fill(comp);
                    }
                    value = comp;
                }
                else if (t == typeof(Sprite))
                {
                    value = Art(f.Name);
                }
                else if (t == typeof(Material))
                {
                    value = new Material { name = f.Name };
                }
                else if (t == typeof(AudioClip))
                {
                    value = Clip(f.Name);
                }
                else if (t == typeof(Texture2D))
                {
                    value = new Texture2D(1, 1) { name = f.Name };
                }
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    // A List field gets an empty list. Field types not matched above stay null and
                    // are not set.
                    value = Activator.CreateInstance(t);
                }
                if (value != null)
                {
                    f.SetValue(c, value);
                }
            }
            return c;
        }

        public static Vector2[] Box(float cx, float cy, float hw, float hh)
        {
            // The corners run counterclockwise from bottom-left. For example, Box(0, 0, 1, 2)
            // gives (-1,-2), (1,-2), (1,2) and (-1,2).
            return new[] { new Vector2(cx - hw, cy - hh), new Vector2(cx + hw, cy - hh), new Vector2(cx + hw, cy + hh), new Vector2(cx - hw, cy + hh) };
        }

        public static Color Rgb(float r, float g, float b, float a = 1f) => new Color(r, g, b, a);
    }
}
