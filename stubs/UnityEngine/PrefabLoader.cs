// Stand-in for the Unity engine: reads the plain-text .prefab format into asset GameObjects (see CONVENTIONS.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Newtonsoft.Json;

namespace UnityEngine
{
    internal static class PrefabLoader
    {
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        private sealed class Arg
        {
            public string Key;
            public string Raw;
            public bool Quoted;
        }

        private sealed class Reference
        {
            public Component Target;
            public MemberInfo Member;
            public string Path;
        }

        // Lines "  -Name: Component(field=value, ...), Component"; two spaces per level, '-' = inactive, '#' = comment.
        public static GameObject Load(string text, string source)
        {
            // Unity writes prefabs as YAML documents whose objects link by fileID. This reader
            // takes only the indented one-line-per-object text described above, so a Unity-written
            // prefab does not load here.
            GameObject root = null;
            var stack = new List<GameObject>();
            var references = new List<Reference>();
            string[] lines = text.Replace("\r", "").Split('\n');
            for (int n = 0; n < lines.Length; n++)
            {
                string line = lines[n];
                string body = line.TrimStart(' ');
                if (body.Length == 0 || body.StartsWith("#"))
                {
                    continue;
                }
                int depth = (line.Length - body.Length) / 2;
                if (depth > stack.Count || (depth == 0 && root != null))
                {
                    Debug.LogError(source + ".prefab line " + (n + 1) + ": bad indentation");
                    continue;
                }
                bool inactive = body.StartsWith("-");
                if (inactive)
                {
                    body = body.Substring(1);
                }
                int colon = body.IndexOf(':');
                string name = (colon < 0 ? body : body.Substring(0, colon)).Trim();
                var specs = new List<(string, List<Arg>)>();
                try
                {
                    specs = colon < 0 ? specs : ParseComponents(body.Substring(colon + 1));
                }
                catch (Exception e)
                {
                    Debug.LogError(source + ".prefab line " + (n + 1) + ": " + e.Message);
                }
                bool plain = specs.Exists(s => s.Item1 == "Transform" || s.Item1 == "UnityEngine.Transform");
                var go = new GameObject(name, plain ? typeof(Transform) : typeof(RectTransform), false);
                go.activeSelfField = !inactive;
                stack.RemoveRange(depth, stack.Count - depth);
                if (depth > 0)
                {
                    go.transform.SetParentRaw(stack[depth - 1].transform);
                }
                else
                {
                    root = go;
                }
                stack.Add(go);
                foreach (var (typeName, args) in specs)
                {
                    Type type = FindType(typeName, true);
                    if (type == null)
                    {
                        Debug.LogError(source + ".prefab line " + (n + 1) + ": unknown component " + typeName);
                        continue;
                    }
                    Component c = typeof(Transform).IsAssignableFrom(type) ? go.transform : go.AddComponentRaw(type);
                    foreach (Arg arg in args)
                    {
                        SetMember(c, arg, references, source + ".prefab line " + (n + 1));
                    }
                }
            }
            // References are path strings, resolved only after the whole tree exists, in place of
            // Unity's fileID links. A target that is not found logs an error and the member is
            // still set to null.
            foreach (Reference r in references)
            {
                object value = Resolve(root, r.Path, MemberType(r.Member));
                if (value == null)
                {
                    Debug.LogError(source + ".prefab: reference not found " + r.Path);
                }
                SetValue(r.Member, r.Target, value);
            }
            return root;
        }

        private static List<(string, List<Arg>)> ParseComponents(string s)
        {
            var list = new List<(string, List<Arg>)>();
            int i = 0;
            while (i < s.Length)
            {
                int start = i;
                while (i < s.Length && s[i] != '(' && s[i] != ',')
                {
                    i++;
                }
                string typeName = s.Substring(start, i - start).Trim();
                var args = new List<Arg>();
                if (i < s.Length && s[i] == '(')
                {
                    i = ParseArgs(s, i + 1, args);
                }
                while (i < s.Length && (s[i] == ' ' || s[i] == ','))
                {
                    i++;
                }
                if (typeName.Length > 0)
                {
                    list.Add((typeName, args));
                }
            }
            return list;
        }

        // Reads "key=value, ..." up to the closing ')'; returns the index after it.
        private static int ParseArgs(string s, int i, List<Arg> args)
        {
            while (true)
            {
                while (i < s.Length && (s[i] == ' ' || s[i] == ','))
                {
                    i++;
                }
                if (i >= s.Length || s[i] == ')')
                {
                    return i + 1;
                }
                int eq = s.IndexOf('=', i);
                if (eq < 0)
                {
                    throw new FormatException("missing '=' in " + s);
                }
                var arg = new Arg { Key = s.Substring(i, eq - i).Trim() };
                i = eq + 1;
                while (i < s.Length && s[i] == ' ')
                {
                    i++;
                }
                int end;
                if (i < s.Length && s[i] == '"')
                {
                    end = i + 1;
                    while (end < s.Length && s[end] != '"')
                    {
                        end += s[end] == '\\' ? 2 : 1;
                    }
                    arg.Raw = JsonConvert.DeserializeObject<string>(s.Substring(i, end + 1 - i));
                    arg.Quoted = true;
                    i = end + 1;
                }
                else if (i < s.Length && s[i] == '(')
                {
                    end = s.IndexOf(')', i);
                    arg.Raw = s.Substring(i, end + 1 - i);
                    i = end + 1;
                }
                else
                {
                    end = i;
                    while (end < s.Length && s[end] != ',' && s[end] != ')')
                    {
                        end++;
                    }
                    arg.Raw = s.Substring(i, end - i).Trim();
                    i = end;
                }
                args.Add(arg);
            }
        }

        private static void SetMember(Component c, Arg arg, List<Reference> references, string where)
        {
            MemberInfo member = FindMember(c.GetType(), arg.Key);
            if (member == null)
            {
                Debug.LogError(where + ": " + c.GetType().Name + " has no field " + arg.Key);
                return;
            }
            if (!arg.Quoted && arg.Raw.StartsWith("@"))
            {
                references.Add(new Reference { Target = c, Member = member, Path = arg.Raw.Substring(1) });
                return;
            }
            try
            {
                SetValue(member, c, Convert(arg.Raw, arg.Quoted, MemberType(member)));
            }
            catch (Exception e)
            {
                Debug.LogError(where + ": bad value for " + arg.Key + ": " + e.Message);
            }
        }

        private static MemberInfo FindMember(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, flags);
                if (f != null)
                {
                    return f;
                }
                PropertyInfo p = t.GetProperty(name, flags);
                if (p != null && p.SetMethod != null)
                {
                    return p;
                }
            }
            return null;
        }

        private static Type MemberType(MemberInfo m)
        {
            return m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
        }

        private static void SetValue(MemberInfo m, object target, object value)
        {
            if (m is FieldInfo f)
            {
                f.SetValue(target, value);
            }
            else
            {
                ((PropertyInfo)m).SetValue(target, value);
            }
        }

        private static object Convert(string raw, bool quoted, Type type)
        {
            if (type == typeof(string))
            {
                return raw;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, raw);
            }
            if (type == typeof(bool))
            {
                return bool.Parse(raw);
            }
            if (type.IsPrimitive)
            {
                return System.Convert.ChangeType(double.Parse(raw, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
            }
            if (type == typeof(Vector2) || type == typeof(Vector3))
            {
                string[] parts = raw.Trim('(', ')').Split(',');
                float[] v = new float[3];
                for (int i = 0; i < parts.Length && i < 3; i++)
                {
                    v[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
                }
                return type == typeof(Vector2) ? (object)new Vector2(v[0], v[1]) : new Vector3(v[0], v[1], v[2]);
            }
            if (type == typeof(Color) || type == typeof(Color32))
            {
                string hex = raw.TrimStart('#');
                byte Part(int i) => i * 2 < hex.Length ? byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber) : (byte)255;
                var c32 = new Color32(Part(0), Part(1), Part(2), Part(3));
                return type == typeof(Color32) ? (object)c32 : (Color)c32;
            }
            if (type == typeof(Sprite))
            {
                // The stub makes a new Sprite that carries only the given name, with no texture or
                // rect. Unity instead loads the sprite asset the prefab refers to.
                return raw.Length == 0 || raw == "null" ? null : new Sprite { name = raw };
            }
            return JsonConvert.DeserializeObject(raw, type);
        }

        // "path/from/root:Type", ":Type" (the root) or "path" (the GameObject, or the member's component type).
        private static object Resolve(GameObject root, string reference, Type memberType)
        {
            int colon = reference.LastIndexOf(':');
            string path = colon < 0 ? reference : reference.Substring(0, colon);
            string typeName = colon < 0 ? null : reference.Substring(colon + 1);
            Transform t = path.Length == 0 ? root.transform : root.transform.Find(path);
            if (t == null)
            {
                return null;
            }
            if (memberType == typeof(GameObject))
            {
                return t.gameObject;
            }
            Type type = typeName == null ? memberType : FindType(typeName, false);
            return type == null ? null : t.gameObject.GetComponent(type);
        }

        // A component class (for references also abstract ones and interfaces) by bare or full name, across the loaded assemblies.
        private static Type FindType(string name, bool component)
        {
            lock (types)
            {
                string key = (component ? "+" : "") + name;
                if (types.TryGetValue(key, out Type found))
                {
                    return found;
                }
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] all;
                    try
                    {
                        all = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        all = Array.FindAll(e.Types, t => t != null);
                    }
                    foreach (Type t in all)
                    {
                        if ((t.FullName == name || t.Name == name) && !t.IsGenericTypeDefinition
                            && (typeof(Component).IsAssignableFrom(t) ? !component || !t.IsAbstract : !component && t.IsInterface))
                        {
                            if (found == null || t.FullName == name)
                            {
                                found = t;
                            }
                        }
                    }
                }
                if (found != null)
                {
                    types[key] = found;
                }
                else if (LoadReferences())
                {
                    return FindType(name, component);
                }
                return found;
            }
        }

        // Assemblies load when first used: on a miss, load those the loaded ones reference (e.g. Spine); true if any came.
        private static bool LoadReferences()
        {
            int before = AppDomain.CurrentDomain.GetAssemblies().Length;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
                {
                    try
                    {
                        Assembly.Load(reference);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return AppDomain.CurrentDomain.GetAssemblies().Length > before;
        }
    }
}
