// Engine stand-in: JsonUtility over System.Text.Json, filling serialized fields by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            using JsonDocument doc = Parse(json);
            Fill(objectToOverwrite, doc.RootElement, (objectToOverwrite as Component)?.m_GameObject);
        }

        static JsonDocument Parse(string json) =>
            JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });

        static void Fill(object target, JsonElement e, GameObject context)
        {
            if (e.ValueKind != JsonValueKind.Object) return;
            foreach (FieldInfo f in Serialization.UserFields(target.GetType()))
            {
                if (e.TryGetProperty(f.Name, out JsonElement v))
                    f.SetValue(target, Read(v, f.FieldType, f.GetValue(target), context));
            }
        }

        static object Read(JsonElement e, Type t, object existing, GameObject context)
        {
            if (e.ValueKind == JsonValueKind.Null)
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool))
                return e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0
                    || e.ValueKind == JsonValueKind.String && e.GetString().Equals("true", StringComparison.OrdinalIgnoreCase);
            if (t.IsEnum)
            {
                if (e.ValueKind == JsonValueKind.Number) return Enum.ToObject(t, e.GetInt64());
                return Enum.Parse(t, e.GetString(), true);
            }
            if (t.IsPrimitive || t == typeof(decimal))
            {
                double d = e.ValueKind == JsonValueKind.String ? double.Parse(e.GetString(), CultureInfo.InvariantCulture) : e.GetDouble();
                if (t == typeof(float) || t == typeof(double) || t == typeof(decimal)) return Convert.ChangeType(d, t, CultureInfo.InvariantCulture);
                if (t == typeof(char)) return e.ValueKind == JsonValueKind.String ? e.GetString()[0] : (char)(int)d;
                return Convert.ChangeType(Math.Round(d), t, CultureInfo.InvariantCulture);
            }
            if (t.IsArray)
            {
                if (e.ValueKind != JsonValueKind.Array) return existing;
                Type et = t.GetElementType();
                var array = Array.CreateInstance(et, e.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in e.EnumerateArray()) array.SetValue(Read(item, et, null, context), i++);
                return array;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (e.ValueKind != JsonValueKind.Array) return existing;
                Type et = t.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(t);
                foreach (JsonElement item in e.EnumerateArray()) list.Add(Read(item, et, null, context));
                return list;
            }
            if (t == typeof(Color)) return ReadColor(e, existing is Color c ? c : new Color(0f, 0f, 0f, 1f));
            if (t == typeof(AnimationCurve)) return ReadCurve(e) ?? existing;
            if (t == typeof(Gradient)) return ReadGradient(e) ?? existing;
            if (typeof(Object).IsAssignableFrom(t)) return ReadObject(e, t, context);

            // Engine value types may also come as a JSON array here, filled into their public
            // fields in the order reflection lists them, whereas Unity reads such values only as
            // objects with named fields.
            if (t.IsValueType && Serialization.IsEngineType(t) && e.ValueKind == JsonValueKind.Array)
            {
                object box = existing ?? Activator.CreateInstance(t);
                FieldInfo[] fs = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
                int i = 0;
                foreach (JsonElement item in e.EnumerateArray())
                    if (i < fs.Length) fs[i].SetValue(box, Read(item, fs[i++].FieldType, null, context));
                return box;
            }
            if (e.ValueKind != JsonValueKind.Object || t.IsAbstract || t.IsInterface) return existing;
            object target = existing ?? Serialization.New(t);
            Fill(target, e, context);
            return target;
        }

        static Color ReadColor(JsonElement e, Color c)
        {
            if (e.ValueKind == JsonValueKind.String)
            {
                string s = e.GetString().TrimStart('#');
                if (s.Length < 6) return c;
                float Hex(int i) => int.Parse(s.Substring(i, 2), NumberStyles.HexNumber) / 255f;
                return new Color(Hex(0), Hex(2), Hex(4), s.Length >= 8 ? Hex(6) : 1f);
            }
            if (e.ValueKind == JsonValueKind.Array)
            {
                var v = new List<float>();
                foreach (JsonElement item in e.EnumerateArray()) v.Add(item.GetSingle());
                return new Color(v.Count > 0 ? v[0] : 0f, v.Count > 1 ? v[1] : 0f, v.Count > 2 ? v[2] : 0f, v.Count > 3 ? v[3] : 1f);
            }
            if (e.ValueKind != JsonValueKind.Object) return c;
            if (e.TryGetProperty("r", out JsonElement r)) c.r = r.GetSingle();
            if (e.TryGetProperty("g", out JsonElement g)) c.g = g.GetSingle();
            if (e.TryGetProperty("b", out JsonElement b)) c.b = b.GetSingle();
            // A missing "a" sets alpha to 1 here, whereas Unity's FromJsonOverwrite leaves fields
            // absent from the JSON unchanged; the hex-string and array forms above are extra ones
            // that Unity does not read.
            c.a = e.TryGetProperty("a", out JsonElement a) ? a.GetSingle() : 1f;
            return c;
        }

        static AnimationCurve ReadCurve(JsonElement e)
        {
            if (e.ValueKind != JsonValueKind.Object || !e.TryGetProperty("keys", out JsonElement keys) || keys.ValueKind != JsonValueKind.Array) return null;
            var list = new List<Keyframe>();
            foreach (JsonElement k in keys.EnumerateArray())
                list.Add(new Keyframe(Number(k, "time"), Number(k, "value"), Number(k, "inTangent"), Number(k, "outTangent")));
            return new AnimationCurve(list.ToArray());
        }

        static Gradient ReadGradient(JsonElement e)
        {
            if (e.ValueKind != JsonValueKind.Object) return null;
            var gradient = new Gradient();
            if (e.TryGetProperty("colorKeys", out JsonElement colors) && colors.ValueKind == JsonValueKind.Array)
            {
                var list = new List<GradientColorKey>();
                foreach (JsonElement k in colors.EnumerateArray())
                    list.Add(new GradientColorKey(k.TryGetProperty("color", out JsonElement c) ? ReadColor(c, Color.white) : Color.white, Number(k, "time")));
                gradient.colorKeys = list.ToArray();
            }
            if (e.TryGetProperty("alphaKeys", out JsonElement alphas) && alphas.ValueKind == JsonValueKind.Array)
            {
                var list = new List<GradientAlphaKey>();
                foreach (JsonElement k in alphas.EnumerateArray())
                    list.Add(new GradientAlphaKey(k.TryGetProperty("alpha", out JsonElement a) ? a.GetSingle() : 1f, Number(k, "time")));
                gradient.alphaKeys = list.ToArray();
            }
            return gradient;
        }

        static float Number(JsonElement e, string name) => e.TryGetProperty(name, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : 0f;

        /// <summary>
        /// Object references differ from Unity, which writes them as an instance ID: here a string
        /// loads an asset through Resources.Load, and a JSON object builds a new ScriptableObject,
        /// or a new GameObject under the context object.
        /// </summary>
        static object ReadObject(JsonElement e, Type t, GameObject context)
        {
            if (e.ValueKind == JsonValueKind.String) return Resources.Load(e.GetString(), t);
            if (e.ValueKind != JsonValueKind.Object) return null;

            if (typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract)
            {
                ScriptableObject so = ScriptableObject.CreateInstance(t, false);
                Fill(so, e, null);
                so.SendCreationMessages();
                return so;
            }
            if (!(typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject)) || t.IsAbstract) return null;

            // A row object: a new child GameObject holding the component, filled before its Awake.
            string name = e.TryGetProperty("name", out JsonElement n) && n.ValueKind == JsonValueKind.String ? n.GetString() : t.Name;
            GameObject go;
            if (context is null || context.m_IsAsset) go = Engine.CreatePrefab(name);
            else
            {
                go = new GameObject(name);
                go.SetActive(false);
            }
            if (!(context is null)) go.transform.SetParent(context.transform, false);
            if (t == typeof(GameObject))
            {
                if (!go.m_IsAsset) go.SetActive(true);
                return go;
            }
            Component c = go.AddComponent(t);
            Fill(c, e, go);
            if (!go.m_IsAsset) go.SetActive(true);
            return c;
        }
    }
}
