// Stand-in for the Unity engine's Instantiate: deep-clones a GameObject tree with its components
// and their serialized field values (public or [SerializeField]), pointing references inside the
// tree at the clones, as the engine's serializer does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent)
        {
            // Any other Object comes back here as the same instance, whereas the engine's
            // Instantiate makes a copy of it.
            if (!(original is GameObject) && !(original is Component))
                return original;
            GameObject root = original is GameObject g ? g : ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Object src, Object dst)>();

            GameObject CloneTree(GameObject src)
            {
                var dst = new GameObject(src.name, true);
                map[src] = dst;
                pairs.Add((src, dst));
                foreach (var c in src.components)
                {
                    var dc = (Component)Activator.CreateInstance(c.GetType(), true);
                    dc.gameObject_ = dst;
                    dst.components.Add(dc);
                    map[c] = dc;
                    pairs.Add((c, dc));
                }
                foreach (var child in src.transform.children)
                {
                    var dchild = CloneTree(child.gameObject);
                    dchild.transform.parent_ = dst.transform;
                    dst.transform.children.Add(dchild.transform);
                }
                return dst;
            }

            Vector3 worldPos = root.transform.position;
            Quaternion worldRot = root.transform.rotation;
            var clone = CloneTree(root);
            foreach (var (src, dst) in pairs) CopyFields(src, dst, map);
            clone.name = root.name + "(Clone)";

            if (parent != null)
            {
                clone.transform.parent_ = parent;
                parent.children.Add(clone.transform);
            }
            if (parent == null)
            {
                clone.transform.position = worldPos;
                clone.transform.rotation = worldRot;
            }

            var gos = clone.transform.SelfAndDescendants().Select(t => t.gameObject).ToList();
            foreach (var go in gos) PlayerLoop.Register(go);
            foreach (var ps in gos.Where(x => x.activeInHierarchy).SelectMany(x => x.components).OfType<ParticleSystem>())
                if (ps.PlaysOnAwake) ps.Play();
            if (!PlayerLoop.Loading)
            {
                var behaviours = gos.Where(x => x.activeInHierarchy).SelectMany(x => x.components).OfType<MonoBehaviour>().ToList();
                foreach (var b in behaviours) PlayerLoop.OnComponentAdded(b);
            }
            return map[original];
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
                }
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(src.GetType()))
            {
                if (TryCopy(f.GetValue(src), f.FieldType, f.IsDefined(typeof(SerializeField), false), map, out var v))
                    f.SetValue(dst, v);
            }
        }

        static bool TryCopy(object v, Type type, bool engineOwned, Dictionary<Object, Object> map, out object result)
        {
            result = v;
            if (v == null) return true;
            if (v is Object o) { result = map.TryGetValue(o, out var m) ? m : o; return true; }
            // Structs are copied whole, so an Object reference inside one still points into the
            // original tree; the engine would point it at the clone.
            if (type.IsPrimitive || type.IsEnum || v is string || type.IsValueType) return true;
            if (typeof(Delegate).IsAssignableFrom(type)) return false;
            if (v is UnityEventBase ev) { result = ev.CloneWith(map); return true; }
            if (v is Array arr)
            {
                var et = type.GetElementType();
                var na = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) { TryCopy(arr.GetValue(i), et, engineOwned, map, out var e); na.SetValue(e, i); }
                result = na;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = type.GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v) { TryCopy(item, et, engineOwned, map, out var e); nl.Add(e); }
                result = nl;
                return true;
            }
            // A [SerializeField] class field here shares the original's object, whereas the engine
            // copies a serializable class by value and leaves a non-serializable one as the new
            // instance built it.
            if (engineOwned) return true; // the stand-in's own state: shared as it is
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System"))
            {
                var n = Activator.CreateInstance(type, true);
                CopyFields(v, n, map);
                result = n;
                return true;
            }
            return false;
        }
    }
}
