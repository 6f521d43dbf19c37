// The start: the game's data (its asset files, as JSON in Assets/_SuperSpellSaga/Scripts/Data), loaded
// as the engine loads assets, and the blank placeholders of the prefabs the data lists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityUtilities.Communication;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static partial class GameData
{
    private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    private const int MaxDepth = 10;
    private const int ChildDepth = 8;

    private static readonly Dictionary<string, ScriptableObject> assets = new Dictionary<string, ScriptableObject>();
    private static readonly Dictionary<string, UnityEngine.Object> byPath = new Dictionary<string, UnityEngine.Object>(StringComparer.OrdinalIgnoreCase);
    private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);

    // Prefabs are kept under an inactive holder, outside the scenes the game loads and unloads, as
    // assets are. The engine's reset destroys it with every asset: the next Load reads the data again.
    private static GameObject holder;
    // The prefab whose fields are being filled: a serializable value in it may name a part of it ("/path").
    private static GameObject filling;
    // The component whose fields are being filled: the blank children of its serializable values are its own.
    private static Component part;

    /// <summary>The data folder: copied beside the player's assembly.</summary>
    private static string Folder
    {
        get { return Path.Combine(AppContext.BaseDirectory, "Data"); }
    }

    /// <summary>Loads every data file once (later calls do nothing).</summary>
    public static void Load()
    {
        if (holder != null)
        {
            return;
        }
        assets.Clear();
        controllers.Clear();
        byPath.Clear();
        prefabs.Clear();
        holder = new GameObject("Prefabs");
        holder.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(holder);

        // Every object first, so that references resolve by name whatever the order of the files.
        List<KeyValuePair<UnityEngine.Object, JObject>> entries = new List<KeyValuePair<UnityEngine.Object, JObject>>();
        string[] files = Directory.Exists(Folder) ? Directory.GetFiles(Folder, "*.json", SearchOption.AllDirectories) : new string[0];
        Array.Sort(files, StringComparer.Ordinal);
        foreach (string file in files)
        {
            foreach (JObject entry in JArray.Parse(File.ReadAllText(file)))
            {
                UnityEngine.Object created = Create(entry, file);
                if (created != null)
                {
                    entries.Add(new KeyValuePair<UnityEngine.Object, JObject>(created, entry));
                }
            }
        }

        foreach (KeyValuePair<UnityEngine.Object, JObject> entry in entries)
        {
            GameObject prefab = entry.Key as GameObject;
            filling = prefab;
            object target = prefab != null ? (object)prefab.GetComponent(TypeOf(entry.Value)) : entry.Key;
            if (prefab != null)
            {
                // Named first, so a field can name one by its path in the prefab (a cell's state displays).
                AddNamedChildren(prefab, entry.Value);
            }
            JObject fields = entry.Value["fields"] as JObject;
            if (fields != null)
            {
                Fill(target, fields, entry.Key.name);
            }
            if (prefab != null)
            {
                FillBeside(prefab, entry.Value);
            }
            FillUnset(target, 0);
        }
        filling = null;

        // As the engine does once an asset is read: Awake and OnEnable, every field in place.
        foreach (KeyValuePair<UnityEngine.Object, JObject> entry in entries)
        {
            ScriptableObject asset = entry.Key as ScriptableObject;
            if (asset != null)
            {
                Resources.AwakeAsset(asset);
            }
        }
    }

    /// <summary>The asset of that name (null where the data holds none).</summary>
    public static T Asset<T>(string name) where T : UnityEngine.Object
    {
        Load();
        return Resolve(name, typeof(T)) as T;
    }

    /// <summary>The asset or placeholder prefab at a Resources path (null where the data holds none): Resources.Loader.</summary>
    public static UnityEngine.Object Resource(string path, Type type)
    {
        Load();
        UnityEngine.Object found;
        return path != null && byPath.TryGetValue(path, out found) ? As(found, type) : null;
    }

    private static UnityEngine.Object Create(JObject entry, string file)
    {
        Type type = TypeOf(entry);
        string prefabPath = (string)entry["prefab"];
        if (type == null)
        {
            Debug.LogWarning("Game data " + Path.GetFileName(file) + ": no type " + (string)entry["type"] + " for " + (prefabPath ?? (string)entry["asset"]));
            return null;
        }
        if (prefabPath != null)
        {
            GameObject prefab = new GameObject(prefabPath.Substring(prefabPath.LastIndexOf('/') + 1));
            prefab.transform.SetParent(holder.transform);
            Component root = prefab.AddComponent(type);
            AddRequiredText(root);
            // UI objects (dialogs, widgets, UI components) are laid out by a RectTransform, as are their children.
            if (root is UnityEngine.EventSystems.UIBehaviour || root is Assets._SuperSpellSaga.Scripts.UISystem.View.impl.ADialog || root is Assets._SuperSpellSaga.Scripts.UISystem.View.impl.AWidget)
            {
                prefab.AddComponent<RectTransform>();
            }
            AddBlankChildren(root, prefab.transform, new List<Type> { type }, false);
            foreach (Component beside in AddComponentsBeside(prefab, entry))
            {
                AddBlankChildren(beside, prefab.transform, new List<Type> { beside.GetType() }, false);
            }
            FillUnsetOfGameComponents(prefab);
            prefabs[prefabPath] = prefab;
            byPath[prefabPath] = prefab;
            return prefab;
        }

        if (type == typeof(RuntimeAnimatorController))
        {
            return Controller(entry);
        }
        if (type == typeof(AnimationClip))
        {
            return Clip(entry);
        }
        if (!typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
        {
            Debug.LogWarning("Game data " + Path.GetFileName(file) + ": " + type.Name + " is no concrete asset type, for " + (string)entry["asset"]);
            return null;
        }
        ScriptableObject asset = Resources.NewAsset(type);
        asset.name = (string)entry["asset"];
        assets[asset.name] = asset;
        string path = (string)entry["path"];
        if (path != null)
        {
            byPath[path] = asset;
        }
        return asset;
    }

    /// <summary>
    /// A blank child holding the component (or a plain child) for each component or GameObject field
    /// of the component, and of the serializable values it holds; each child's component gets its own
    /// blank children the same way (down to a few levels, a type not again below itself). A field
    /// that holds a prefab the code instantiates (named as one: tabPrefabs.MapTab, buttonPrefab; or
    /// handed to an instantiation: a matchmaking intro controller's defaultIntro) has its blank
    /// object made apart, as a prefab, rather than as a child.
    /// </summary>
    private static void AddBlankChildren(object owner, Transform parent, List<Type> chain, bool prefabs)
    {
        foreach (FieldInfo field in SerializedFields(owner.GetType()))
        {
            Type type = field.FieldType;
            bool prefab = prefabs || field.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 || IsInstantiated(field);
            if (!type.IsValueType && IsSerializable(type) && type.GetConstructor(Type.EmptyTypes) != null && !chain.Contains(type) && chain.Count < ChildDepth)
            {
                object nested = field.GetValue(owner) ?? Activator.CreateInstance(type);
                field.SetValue(owner, nested);
                chain.Add(type);
                AddBlankChildren(nested, parent, chain, prefab);
                chain.RemoveAt(chain.Count - 1);
                continue;
            }
            if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
            {
                continue;
            }
            // A field of a kind the object or the prefab above it holds (a controller's widget, a part's
            // panel) refers to it.
            Component own = !typeof(Transform).IsAssignableFrom(type) && type != typeof(GameObject) ? Above(parent, type) : null;
            if (own != null)
            {
                field.SetValue(owner, own);
                continue;
            }
            GameObject child = new GameObject(field.Name);
            child.transform.SetParent(prefab ? holder.transform : parent);
            if (parent is RectTransform)
            {
                child.AddComponent<RectTransform>();
            }
            if (type == typeof(GameObject))
            {
                field.SetValue(owner, child);
            }
            else if (type == typeof(TMPro.TMP_Text) || !type.IsAbstract && type != typeof(Component))
            {
                // A text field takes the UI text, the one kind of text a dialog holds.
                Component component = child.GetComponent(type) ?? child.AddComponent(type == typeof(TMPro.TMP_Text) ? typeof(TMPro.TextMeshProUGUI) : type);
                AddRequiredText(component);
                field.SetValue(owner, component);
                if (!chain.Contains(type) && chain.Count < ChildDepth)
                {
                    chain.Add(type);
                    AddBlankChildren(component, child.transform, chain, false);
                    chain.RemoveAt(chain.Count - 1);
                }
                FillUnsetOfGameComponents(child);
            }
        }
    }

    /// <summary>
    /// A part of the same prefab, named by its path from the prefab's root ("/slotListWidget"): a
    /// widget that refers to a sibling part, as the prefab wires it. The blank child made for the
    /// field goes.
    /// </summary>
    private static UnityEngine.Object InPrefab(Component owner, FieldInfo field, string path, string name)
    {
        Transform root = owner.transform;
        while (root.parent != null && root.parent != holder.transform)
        {
            root = root.parent;
        }
        Transform found = root.Find(path);
        UnityEngine.Object part = found == null ? null : field.FieldType == typeof(GameObject) ? found.gameObject : found.GetComponent(field.FieldType);
        if (part == null)
        {
            Debug.LogWarning("Game data " + name + ": no " + field.FieldType.Name + " at " + path + " in the prefab");
            return field.GetValue(owner) as UnityEngine.Object;
        }
        Component blank = field.GetValue(owner) as Component;
        GameObject blankObject = blank != null ? blank.gameObject : field.GetValue(owner) as GameObject;
        if (blankObject != null && blankObject.transform.parent == owner.transform)
        {
            UnityEngine.Object.DestroyImmediate(blankObject);
        }
        return part;
    }

    private static Component Above(Transform start, Type type)
    {
        for (Transform t = start; t != null && t != holder.transform; t = t.parent)
        {
            Component found = t.GetComponent(type);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>The serialized defaults of each of the game's components on the object (those it requires too).</summary>
    private static void FillUnsetOfGameComponents(GameObject go)
    {
        foreach (Component component in go.GetComponents<Component>())
        {
            if (component.GetType().Assembly == typeof(GameContextComponent).Assembly)
            {
                FillUnset(component, 0);
            }
        }
    }

    /// <summary>
    /// A component field given as an object is the blank child that holds it, of the type the object
    /// names (the field's own type if none: a prefab holds a kind of list layout, of cell factory),
    /// with the components it lists beside it ("with") and the fields it gives.
    /// </summary>
    private static void FillChild(Component owner, FieldInfo field, JObject entry, string name)
    {
        Component blank = field.GetValue(owner) as Component;
        if (blank != null && blank.transform.parent == owner.transform)
        {
            UnityEngine.Object.DestroyImmediate(blank.gameObject);
        }
        field.SetValue(owner, NewChild(owner, field.Name, TypeOf(entry) ?? field.FieldType, entry, name));
    }

    /// <summary>
    /// The blank child of the owner that holds a component of the type, with the components the
    /// entry lists beside it ("with": a type name, or an object with its type and fields) and the
    /// fields it gives.
    /// </summary>
    private static Component NewChild(Component owner, string childName, Type type, JObject entry, string name)
    {
        GameObject child = new GameObject(childName);
        child.transform.SetParent(owner.transform);
        if (owner.transform is RectTransform)
        {
            child.AddComponent<RectTransform>();
        }
        JObject position = entry["localPosition"] as JObject;
        if (position != null)
        {
            // Where the code measures between parts (a map's scale from two marker points), the
            // part's place in its parent.
            child.transform.localPosition = (Vector3)Convert(position, typeof(Vector3), name + ".localPosition", null);
        }
        JObject size = entry["sizeDelta"] as JObject;
        if (size != null && child.transform is RectTransform)
        {
            // Where the code or a touch reads a part's extent (a map's input area over the screen),
            // its size in the prefab's layout.
            ((RectTransform)child.transform).sizeDelta = (Vector2)Convert(size, typeof(Vector2), name + ".sizeDelta", null);
        }
        List<Component> beside = AddComponentsBeside(child, entry);
        Component component = child.GetComponent(type) ?? child.AddComponent(type);
        AddRequiredText(component);
        AddBlankChildren(component, child.transform, new List<Type> { type }, false);
        foreach (Component other in beside)
        {
            AddBlankChildren(other, child.transform, new List<Type> { other.GetType() }, false);
        }
        FillUnsetOfGameComponents(child);
        JArray with = (JArray)entry["with"];
        for (int i = 0; i < beside.Count; i++)
        {
            JObject besideFields = with[i] is JObject ? with[i]["fields"] as JObject : null;
            if (besideFields != null)
            {
                Fill(beside[i], besideFields, name + ".with[" + i + "]");
            }
        }
        // Named first, so a field can name one by its path in the prefab (a result step's widgets).
        AddNamedChildren(child, entry);
        JObject fields = entry["fields"] as JObject;
        if (fields != null)
        {
            Fill(component, fields, name);
        }
        // A part the prefab holds hidden until the code shows it (a hint widget).
        child.SetActive((bool?)entry["active"] ?? true);
        return component;
    }

    /// <summary>
    /// The children an entry names that no field holds ("children": name to {"type", "with",
    /// "fields"}): a button that only its persistent calls wire to the dialog.
    /// </summary>
    private static void AddNamedChildren(GameObject owner, JObject entry)
    {
        JObject children = entry["children"] as JObject;
        if (children == null)
        {
            return;
        }
        foreach (JProperty child in children.Properties())
        {
            JObject spec = (JObject)child.Value;
            NewChild(owner.transform, child.Name, TypeOf(spec), spec, owner.name + "/" + child.Name);
        }
    }

    /// <summary>The fields a prefab's entry gives the components beside its own, once every object exists.</summary>
    private static void FillBeside(GameObject prefab, JObject entry)
    {
        JArray with = entry["with"] as JArray;
        for (int i = 0; with != null && i < with.Count; i++)
        {
            JObject fields = with[i] is JObject ? with[i]["fields"] as JObject : null;
            if (fields != null)
            {
                Fill(prefab.GetComponent(TypeOf((JObject)with[i])), fields, prefab.name + ".with[" + i + "]");
            }
        }
    }

    /// <summary>
    /// A UnityEvent's persistent calls (a button's wiring in the prefab), as a list: each names its
    /// target object by its path in the prefab ("" for the prefab's own object), the public method of
    /// a component there, and the "argument" where the method takes one.
    /// </summary>
    private static void AddCalls(Component owner, UnityEngine.Events.UnityEventBase unityEvent, JArray calls, string name)
    {
        Transform prefab = owner.transform;
        while (prefab.parent != null && prefab.parent != holder.transform)
        {
            prefab = prefab.parent;
        }
        foreach (JObject call in calls)
        {
            string path = (string)call["target"] ?? "";
            string methodName = (string)call["method"];
            JToken argument = call["argument"];
            Transform target = path.Length == 0 ? prefab : prefab.Find(path);
            Component component = null;
            MethodInfo method = null;
            foreach (Component candidate in target != null ? target.GetComponents<Component>() : new Component[0])
            {
                foreach (MethodInfo m in candidate.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (m.Name == methodName && m.GetParameters().Length == (argument != null ? 1 : 0) && method == null)
                    {
                        component = candidate;
                        method = m;
                    }
                }
            }
            if (method == null)
            {
                Debug.LogWarning("Game data " + name + ": no method " + methodName + " on " + (target == null ? "no object " : "") + path + " in the prefab");
                continue;
            }
            object value = argument != null ? Convert(argument, method.GetParameters()[0].ParameterType, name, null) : null;
            unityEvent.AddPersistentCall(component, methodName, value);
        }
    }

    /// <summary>
    /// A list of components given as objects: a blank child for each, as a component field given
    /// as an object (a world's area maps).
    /// </summary>
    private static IList FillChildren(Component owner, FieldInfo field, JArray entries, string name)
    {
        Type elementType = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType.GetGenericArguments()[0];
        IList list = field.FieldType.IsArray ? Array.CreateInstance(elementType, entries.Count) : (IList)Activator.CreateInstance(field.FieldType);
        for (int i = 0; i < entries.Count; i++)
        {
            JObject entry = (JObject)entries[i];
            Component child = NewChild(owner, field.Name + i, TypeOf(entry) ?? elementType, entry, name + "[" + i + "]");
            if (field.FieldType.IsArray)
            {
                list[i] = child;
            }
            else
            {
                list.Add(child);
            }
        }
        return list;
    }

    /// <summary>
    /// The components an entry lists beside its own ("with": a tab's controller, a list's layout group),
    /// each by its type name, or as an object {"type", "fields"} (a button beside a button's helper).
    /// </summary>
    private static List<Component> AddComponentsBeside(GameObject owner, JObject entry)
    {
        List<Component> added = new List<Component>();
        JArray with = entry["with"] as JArray;
        if (with != null)
        {
            foreach (JToken other in with)
            {
                added.Add(owner.AddComponent(TypeOf(other as JObject ?? new JObject { ["type"] = other })));
            }
        }
        return added;
    }

    /// <summary>
    /// A component that requires a text (its base type, which the engine cannot add) sits beside the
    /// UI text, as it does in the prefab.
    /// </summary>
    private static void AddRequiredText(Component component)
    {
        foreach (RequireComponent required in component.GetType().GetCustomAttributes(typeof(RequireComponent), true))
        {
            if (required.m_Type0 == typeof(TMPro.TMP_Text) && component.GetComponent<TMPro.TMP_Text>() == null)
            {
                component.gameObject.AddComponent<TMPro.TextMeshProUGUI>();
            }
        }
    }

    private static Type TypeOf(JObject entry)
    {
        string name = (string)entry["type"];
        if (name == null)
        {
            return null;
        }
        foreach (Assembly assembly in Assemblies())
        {
            Type type = assembly.GetType(name);
            if (type != null)
            {
                return type;
            }
        }
        return null;
    }

    private static IEnumerable<Assembly> Assemblies()
    {
        Assembly game = typeof(GameContextComponent).Assembly;
        yield return game;
        foreach (AssemblyName reference in game.GetReferencedAssemblies())
        {
            yield return Assembly.Load(reference);
        }
    }

    /// <summary>Serialized fields of the type and its bases below the engine's own classes.</summary>
    private static IEnumerable<FieldInfo> SerializedFields(Type type)
    {
        for (Type t = type; t != null && !IsEngineBase(t) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
        {
            foreach (FieldInfo field in t.GetFields(Fields))
            {
                if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsNotSerialized && !field.IsInitOnly && !field.IsLiteral
                    && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                {
                    yield return field;
                }
            }
        }
    }

    private static bool IsEngineBase(Type t)
    {
        return t == typeof(UnityEngine.Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
    }

    private static FieldInfo FindField(Type type, string name)
    {
        foreach (FieldInfo field in SerializedFields(type))
        {
            if (field.Name == name)
            {
                return field;
            }
        }
        return null;
    }

    private static void Fill(object target, JObject fields, string owner)
    {
        Component outer = part;
        part = target as Component ?? part;
        foreach (JProperty property in fields.Properties())
        {
            FieldInfo field = FindField(target.GetType(), property.Name);
            if (field == null)
            {
                Debug.LogWarning("Game data " + owner + ": " + target.GetType().Name + " has no serialized field " + property.Name);
                continue;
            }
            string value = property.Value.Type == JTokenType.String ? (string)property.Value : null;
            if (value != null && value.StartsWith("/") && target is Component && (field.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(field.FieldType)))
            {
                field.SetValue(target, InPrefab((Component)target, field, value.Substring(1), owner + "." + property.Name));
                continue;
            }
            if (property.Value is JObject && typeof(Component).IsAssignableFrom(field.FieldType) && target is Component)
            {
                FillChild((Component)target, field, (JObject)property.Value, owner + "." + property.Name);
                continue;
            }
            if (property.Value is JArray && typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(field.FieldType) && target is Component)
            {
                AddCalls((Component)target, (UnityEngine.Events.UnityEventBase)field.GetValue(target), (JArray)property.Value, owner + "." + property.Name);
                continue;
            }
            if (property.Value is JArray && property.Value.First is JObject && target is Component && (field.FieldType.IsArray || field.FieldType.IsGenericType)
                && typeof(Component).IsAssignableFrom(field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType.GetGenericArguments()[0]))
            {
                field.SetValue(target, FillChildren((Component)target, field, (JArray)property.Value, owner + "." + property.Name));
                continue;
            }
            try
            {
                field.SetValue(target, Convert(property.Value, field.FieldType, owner + "." + property.Name, field.GetValue(target)));
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is Newtonsoft.Json.JsonException)
            {
                Debug.LogWarning("Game data " + owner + "." + property.Name + ": " + property.Value.ToString(Newtonsoft.Json.Formatting.None) + " is no " + field.FieldType.Name);
            }
        }
        part = outer;
    }

    private static object Convert(JToken value, Type type, string owner, object current)
    {
        if (value.Type == JTokenType.Null)
        {
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
        if (typeof(UnityEngine.Object).IsAssignableFrom(type))
        {
            if (value is JObject && current is Component)
            {
                // A component held in a serializable value (the currency bar's widgets): the fields
                // of its blank child.
                Fill(current, (JObject)value, owner);
                return current;
            }
            string name = (string)value;
            UnityEngine.Object found = Resolve(name, type);
            if (found == null && filling != null && name != null && name.StartsWith("/") && filling.transform.Find(name.Substring(1)) != null)
            {
                // A part of the prefab being filled, by its path from its root, held in a serializable
                // value (a transition step's world widget).
                found = As(filling.transform.Find(name.Substring(1)).gameObject, type);
                // The blank child made for it on the prefab's root goes (the spell details' footer), as
                // does one made for it on the component being filled (a result step's widgets).
                GameObject blank = current is Component ? ((Component)current).gameObject : current as GameObject;
                if (blank != null && (blank.transform.parent == filling.transform || part != null && blank.transform.parent == part.transform)
                    && blank != filling.transform.Find(name.Substring(1)).gameObject)
                {
                    UnityEngine.Object.DestroyImmediate(blank);
                }
            }
            if (found == null && !string.IsNullOrEmpty(name))
            {
                Debug.LogWarning("Game data " + owner + ": no " + type.Name + " named " + name);
            }
            return found;
        }
        if (type.IsEnum)
        {
            return Enum.Parse(type, (string)value);
        }
        if (type == typeof(string) || type.IsPrimitive || type == typeof(decimal))
        {
            return value.ToObject(type);
        }
        if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            JArray items = (JArray)value;
            IList list = type.IsArray ? Array.CreateInstance(elementType, items.Count) : (IList)Activator.CreateInstance(type);
            for (int i = 0; i < items.Count; i++)
            {
                object item = Convert(items[i], elementType, owner + "[" + i + "]", null);
                if (type.IsArray)
                {
                    list[i] = item;
                }
                else
                {
                    list.Add(item);
                }
            }
            return list;
        }
        if (typeof(IDictionary).IsAssignableFrom(type))
        {
            // A serialized dictionary (an enum-to-value table): its entries by key.
            Type dictionaryType = type;
            while (!dictionaryType.IsGenericType || dictionaryType.GetGenericTypeDefinition() != typeof(Dictionary<,>))
            {
                dictionaryType = dictionaryType.BaseType;
            }
            Type[] keyValue = dictionaryType.GetGenericArguments();
            IDictionary dictionary = (IDictionary)(current ?? Activator.CreateInstance(type));
            foreach (JProperty entry in ((JObject)value).Properties())
            {
                dictionary[Convert(new JValue(entry.Name), keyValue[0], owner, null)] = Convert(entry.Value, keyValue[1], owner + "." + entry.Name, null);
            }
            return dictionary;
        }
        if (value is JValue)
        {
            // Value wrappers (the anti-cheat types) take their plain value through their own conversion.
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                ParameterInfo[] parameters = method.GetParameters();
                if (method.Name == "op_Implicit" && method.ReturnType == type && parameters.Length == 1 && (parameters[0].ParameterType.IsPrimitive || parameters[0].ParameterType == typeof(string)))
                {
                    return method.Invoke(null, new[] { value.ToObject(parameters[0].ParameterType) });
                }
            }
            return value.ToObject(type);
        }
        object nested = current ?? Activator.CreateInstance(type, true);
        Fill(nested, (JObject)value, owner);
        FillUnset(nested, 1);
        return nested;
    }

    /// <summary>An asset by name, else a placeholder prefab by path, as the field's type takes it.</summary>
    private static UnityEngine.Object Resolve(string name, Type type)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        ScriptableObject asset;
        if (assets.TryGetValue(name, out asset))
        {
            return As(asset, type);
        }
        UnityEngine.Object controller;
        if (controllers.TryGetValue(name, out controller))
        {
            return As(controller, type);
        }
        GameObject prefab;
        return prefabs.TryGetValue(name, out prefab) ? As(prefab, type) : null;
    }

    private static UnityEngine.Object As(UnityEngine.Object found, Type type)
    {
        GameObject prefab = found as GameObject;
        if (prefab != null && typeof(Component).IsAssignableFrom(type))
        {
            return prefab.GetComponent(type);
        }
        return type.IsInstanceOfType(found) ? found : null;
    }

    /// <summary>Fields the data does not give, as the engine leaves them: lists and arrays empty,
    /// strings empty, serializable classes created and filled the same way.</summary>
    private static void FillUnset(object target, int depth)
    {
        foreach (FieldInfo field in SerializedFields(target.GetType()))
        {
            Type type = field.FieldType;
            object value = field.GetValue(target);
            if (type.IsValueType && !type.IsPrimitive && !type.IsEnum && IsSerializable(type) && depth < MaxDepth)
            {
                FillUnset(value, depth + 1);
                field.SetValue(target, value);
                continue;
            }
            if (value != null)
            {
                if (!(value is UnityEngine.Object) && !(value is string) && !(value is IEnumerable) && IsSerializable(type) && depth < MaxDepth)
                {
                    FillUnset(value, depth + 1);
                }
                continue;
            }
            if (type == typeof(string))
            {
                field.SetValue(target, "");
            }
            else if (type.IsArray)
            {
                field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                field.SetValue(target, Activator.CreateInstance(type));
            }
            else if (IsSerializable(type) && depth < MaxDepth && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object created = Activator.CreateInstance(type);
                FillUnset(created, depth + 1);
                field.SetValue(target, created);
            }
        }
    }

    private static bool IsSerializable(Type type)
    {
        if (typeof(UnityEngine.Object).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.IsGenericType || typeof(Delegate).IsAssignableFrom(type))
        {
            return false;
        }
        return type.Assembly == typeof(UnityEngine.Object).Assembly || type.IsDefined(typeof(SerializableAttribute), false);
    }
}
