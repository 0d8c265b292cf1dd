// Engine stand-in for Unity: reads the plain XML form in which the project ships the prefabs and assets that its
// code looks up. A prefab:
//   <GameObject name="Root" tag="" layer="0" active="true" position="x y z" rotation="x y z" scale="x y z">
//     <Component type="TypeName" field="value"> <field name="list"><item>value</item>...</field> </Component>
//     <GameObject name="Child"> ... </GameObject>
//   </GameObject>
// A value is text, a number, true/false, an enum name, text for a type made from a string (a LocalizedString's id),
// "x y z[ w]" for vectors and colours, "t v; t v; ..." for an AnimationCurve (its keys' times and values),
// <item field="value" .../> for an item of a [Serializable] class, <field name="obj" field="value" ...> (with <field>
// elements of its own inside) for the fields of an object that a field holds, "#Child/Path" for an object of the prefab itself
// (the GameObject, its Transform or the component of the field's type), and "@Path" for an object of Resources.
// As in Unity, a serialized array or field of a [Serializable] class that the prefab leaves out is empty, not null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace UnityEngine
{
    internal static class PrefabReader
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static GameObject Read(string file)
        {
            List<Action> links = new List<Action>();
            GameObject root = null;
            root = ReadObject(XElement.Load(file), null, links, () => root);
            foreach (Action link in links) link();
            return root;
        }

        internal static Object ReadAsset(string file, Type type)
        {
            XElement e = XElement.Load(file);
            Type assetType = e.Attribute("type") != null ? Engine.FindType((string)e.Attribute("type")) : type;
            Object asset = (Object)Activator.CreateInstance(assetType, true);
            List<Action> links = new List<Action>();
            SetFields(asset, e, links, () => null);
            foreach (Action link in links) link();
            return asset;
        }

        static GameObject ReadObject(XElement e, Transform parent, List<Action> links, Func<GameObject> root)
        {
            GameObject go = new GameObject((string)e.Attribute("name") ?? "GameObject", false);
            if (parent != null) go.transform.SetParent(parent, false);
            if (e.Attribute("tag") != null) go.tag = (string)e.Attribute("tag");
            if (e.Attribute("layer") != null) go.layer = int.Parse((string)e.Attribute("layer"), CultureInfo.InvariantCulture);
            if (e.Attribute("active") != null) go.m_activeSelf = (bool)e.Attribute("active");
            if (e.Attribute("position") != null) go.transform.localPosition = (Vector3)Parse((string)e.Attribute("position"), typeof(Vector3));
            if (e.Attribute("rotation") != null) go.transform.localEulerAngles = (Vector3)Parse((string)e.Attribute("rotation"), typeof(Vector3));
            if (e.Attribute("scale") != null) go.transform.localScale = (Vector3)Parse((string)e.Attribute("scale"), typeof(Vector3));
            List<Component> read = new List<Component>();
            foreach (XElement child in e.Elements())
            {
                if (child.Name == "Component")
                {
                    string typeName = (string)child.Attribute("type");
                    Type type = Engine.FindType(typeName);
                    if (type == null) throw new InvalidDataException("prefab component type not found: " + typeName);
                    // one that a RequireComponent added is taken; a second of the same type is a component of its own
                    Component c = go.GetComponent(type);
                    if (c == null || c.GetType() != type || read.Contains(c))
                    {
                        c = (Component)Activator.CreateInstance(type, true);
                        Engine.Attach(go, c);
                    }
                    read.Add(c);
                    FillSerializable(c, 0);
                    SetFields(c, child, links, root);
                }
                else if (child.Name == "GameObject") ReadObject(child, go.transform, links, root);
            }
            return go;
        }

        // As Unity's serializer does, a serialized array or field of a [Serializable] class of the game is never null.
        static void FillSerializable(object target, int depth)
        {
            for (Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                    if (ft.IsArray && ft.GetArrayRank() == 1 && f.GetValue(target) == null)
                    {
                        f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                        continue;
                    }
                    if (!ft.IsClass || ft.IsAbstract || ft.IsGenericType || ft.Assembly == typeof(object).Assembly || typeof(Object).IsAssignableFrom(ft)
                        || !ft.IsDefined(typeof(SerializableAttribute), false) || f.GetValue(target) != null || depth > 7) continue;
                    ConstructorInfo ctor = ft.GetConstructor(Flags, null, Type.EmptyTypes, null);
                    if (ctor == null) continue;
                    object value = ctor.Invoke(null);
                    FillSerializable(value, depth + 1);
                    f.SetValue(target, value);
                }
        }

        static void SetFields(object target, XElement e, List<Action> links, Func<GameObject> root)
        {
            foreach (XAttribute a in e.Attributes())
                if (a.Name != "type" && !(e.Name == "field" && a.Name == "name")) Set(target, a.Name.LocalName, a.Value, null, links, root);
            foreach (XElement f in e.Elements("field"))
            {
                if (f.Attributes().Count() > 1 || f.Elements("field").Any()) SetNested(target, (string)f.Attribute("name"), f, links, root);
                else Set(target, (string)f.Attribute("name"), f.HasElements ? null : f.Value, f.HasElements ? f.Elements("item") : null, links, root);
            }
        }

        // <field name="obj" x="1"><field name="inner" y="#Child"/></field>: fields of the object that a field holds.
        static void SetNested(object target, string name, XElement e, List<Action> links, Func<GameObject> root)
        {
            FieldInfo field = null;
            for (Type t = target.GetType(); t != null && field == null; t = t.BaseType) field = t.GetField(name, Flags | BindingFlags.DeclaredOnly);
            if (field == null) throw new InvalidDataException(target.GetType().Name + " has no field " + name);
            object value = field.GetValue(target);
            if (value == null)
            {
                value = Activator.CreateInstance(field.FieldType, true);
                FillSerializable(value, 0);
            }
            SetFields(value, e, links, root);
            field.SetValue(target, value);
        }

        static void Set(object target, string name, string text, IEnumerable<XElement> items, List<Action> links, Func<GameObject> root)
        {
            Type type = target.GetType();
            FieldInfo field = null;
            PropertyInfo property = null;
            for (Type t = type; t != null && field == null; t = t.BaseType) field = t.GetField(name, Flags | BindingFlags.DeclaredOnly);
            if (field == null) property = type.GetProperty(name, Flags);
            if (field == null && (property == null || !property.CanWrite)) throw new InvalidDataException(type.Name + " has no field " + name);
            Type valueType = field != null ? field.FieldType : property.PropertyType;
            Action<object> assign = v => { if (field != null) field.SetValue(target, v); else property.SetValue(target, v, null); };
            if (items == null && !(text.StartsWith("#") || text.StartsWith("@")))
            {
                assign(Parse(text, valueType));
                return;
            }
            links.Add(() => assign(items == null ? Resolve(text, valueType, root()) : MakeList(items, valueType, root())));
        }

        static object MakeList(IEnumerable<XElement> items, Type listType, GameObject root)
        {
            Type element = listType.IsArray ? listType.GetElementType() : listType.GetGenericArguments()[0];
            List<object> values = new List<object>();
            foreach (XElement item in items) values.Add(item.HasAttributes ? ReadValue(item, element, root) : Resolve(item.Value, element, root));
            if (listType.IsArray)
            {
                Array array = Array.CreateInstance(element, values.Count);
                for (int i = 0; i < values.Count; i++) array.SetValue(values[i], i);
                return array;
            }
            IList list = (IList)Activator.CreateInstance(listType);
            foreach (object v in values) list.Add(v);
            return list;
        }

        // An item of a [Serializable] class of the game: its fields as attributes, as a component's are.
        static object ReadValue(XElement item, Type type, GameObject root)
        {
            object value = Activator.CreateInstance(type, true);
            FillSerializable(value, 0);
            List<Action> links = new List<Action>();
            foreach (XAttribute a in item.Attributes()) Set(value, a.Name.LocalName, a.Value, null, links, () => root);
            foreach (Action link in links) link();
            return value;
        }

        static object Resolve(string text, Type type, GameObject root)
        {
            if (text.StartsWith("@")) return Resources.Load(text.Substring(1), type);
            if (!text.StartsWith("#")) return Parse(text, type);
            string path = text.Substring(1);
            Transform t = path == "" || path == "." ? root.transform : root.transform.Find(path);
            if (t == null) throw new InvalidDataException("prefab " + root.name + " has no child " + path);
            if (type == typeof(GameObject)) return t.gameObject;
            return t.gameObject.GetComponent(type);
        }

        internal static object Parse(string text, Type type)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text.Replace('|', ','));
            if (type == typeof(bool)) return bool.Parse(text);
            if (type.IsPrimitive) return Convert.ChangeType(text, type, inv);
            if (type == typeof(AnimationCurve)) return ParseCurve(text);
            MethodInfo fromText = type.GetMethod("op_Implicit", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null);
            if (fromText != null && fromText.ReturnType == type) return fromText.Invoke(null, new object[] { text });
            string[] p = text.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            float[] f = Array.ConvertAll(p, s => float.Parse(s, inv));
            if (type == typeof(Vector2)) return new Vector2(f[0], f[1]);
            if (type == typeof(Vector3)) return new Vector3(f[0], f[1], f[2]);
            if (type == typeof(Vector4)) return new Vector4(f[0], f[1], f[2], f[3]);
            if (type == typeof(Color)) return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1f);
            if (type == typeof(Rect)) return new Rect(f[0], f[1], f[2], f[3]);
            throw new InvalidDataException("cannot read a " + type.Name + " from '" + text + "'");
        }

        static AnimationCurve ParseCurve(string text)
        {
            List<Keyframe> keys = new List<Keyframe>();
            foreach (string key in text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] p = key.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                keys.Add(new Keyframe(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture)));
            }
            return new AnimationCurve(keys.ToArray());
        }
    }
}
