/*
 * Assembles a scene in code: Root, Child, Add and the helpers built on them create objects and
 * components, load inspector values, and wire buttons and event triggers to named public methods
 * by reflection. Every added component is recorded in shared lists, and those added with fill are
 * queued. End walks that queue and gives each serialized reference still unset a new child object,
 * or an existing singleton. The new components join the queue in turn, down to a depth limit. End
 * then clears the lists and switches the roots on, so a scene is built between its first Root and
 * End.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// What a scene file and the inspector hold: objects with the project's components, inspector
/// values from Resources/Inspector, and the references and button wiring the code expects. Fill
/// gives every reference left unset a new child object of the field's type, or the scene's object
/// when the type is a singleton.
/// </summary>
public static class Build
{
    /// <summary>
    /// Every component added since the last End. Find and the singleton lookup search it before the
    /// scene, and End clears it.
    /// </summary>
    private static readonly List<Component> _built = new List<Component>();
    /// <summary>
    /// Components whose unset references End fills. It grows while End runs, because Create adds
    /// the components it makes.
    /// </summary>
    private static readonly List<Component> _toFill = new List<Component>();
    /// <summary>
    /// How many Create steps a created component lies below a directly added one. A component
    /// missing from it counts as 0, and End fills only components below 4.
    /// </summary>
    private static readonly Dictionary<Component, int> _depth = new Dictionary<Component, int>();

    /// <summary>
    /// Runtime references that code sets itself: they stay unset.
    /// </summary>
    private static readonly Type[] _runtimeTypes = { typeof(EmptySlot), typeof(SlotItem), typeof(SpaceShip), typeof(Star), typeof(Dot), typeof(Resource), typeof(TechnologyBar), typeof(SpatialObject) };
    /// <summary>
    /// Roots created active are held off until End switches them on. A root built with active false
    /// is never listed and stays off.
    /// </summary>
    private static readonly List<GameObject> _roots = new List<GameObject>();

    /// <summary>
    /// A root object of the scene being built; it wakes up in End, after the wiring.
    /// </summary>
    public static GameObject Root(string name, bool active = true)
    {
        GameObject go = new GameObject(name);
        // The object starts inactive, so neither its components nor its children's components wake
        // before End has set their references.
        go.SetActive(false);
        if (active)
        {
            _roots.Add(go);
        }
        return go;
    }

    public static GameObject Child(Component parent, string name, bool active = true)
    {
        return Child(parent.gameObject, name, active);
    }

    public static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject go = new GameObject(name);
        // With false, the child keeps the default local position, rotation and scale under its
        // parent rather than compensating for the parent's transform.
        go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Adds the component with its inspector values, if the project ships any.
    /// </summary>
    public static T Add<T>(GameObject go, bool fill = true) where T : Component
    {
        return (T)Add(go, typeof(T), fill);
    }

    /// <summary>
    /// With fill, End gives the references left unset their objects.
    /// </summary>
    public static Component Add(GameObject go, Type type, bool fill = true)
    {
        // Every object already has its Transform and cannot take a second one, so those types
        // return the existing component.
        Component component = type == typeof(Transform) || type == typeof(RectTransform) ? go.transform : go.AddComponent(type);
        // Inspector values are keyed by type name alone, so every component of a type gets the
        // same values. They load before the caller's own assignments, which therefore win.
        TextAsset inspector = Resources.Load<TextAsset>("Inspector/" + type.Name);
        if (inspector != null)
        {
            // Only the fields present in the JSON are overwritten; the others keep their current
            // values.
            JsonUtility.FromJsonOverwrite(inspector.text, component);
        }
        _built.Add(component);
        if (fill)
        {
            _toFill.Add(component);
        }
        return component;
    }

    public static T Make<T>(Component parent, string name, bool active = true) where T : Component
    {
        return Add<T>(Child(parent, name, active));
    }

    public static Text Label(Component parent, string name, string key = null)
    {
        Text text = Make<Text>(parent, name);
        if (key != null)
        {
            // The key goes on a LanguageDictionaryItem beside the Text.
            Add<LanguageDictionaryItem>(text.gameObject).Key = key;
        }
        return text;
    }

    /// <summary>
    /// A button calling target's public method of that name (with its int or bool argument after a
    /// colon); its label is the localised text of its name, where the localisation has one.
    /// </summary>
    public static Button Button(Component parent, Component target, string method, string name = null)
    {
        // "HideContextualMenu:false" splits into the method name and its argument. Without a
        // colon, parts has one entry and no argument is passed.
        string[] parts = method.Split(':');
        Button button = Make<Button>(parent, name ?? parts[0]);
        // The localisation key is the button's name with a lower-case first letter, so a button
        // named "Ok" looks up "ok".
        string key = char.ToLower(button.name[0]) + button.name.Substring(1);
        // Where the dictionary has no interface text for that key, the button's name itself
        // becomes the label's key.
        Label(button, "Text", string.IsNullOrEmpty(LanguageDictionary.Instance.GetInterfaceDesc(key)) ? button.name : key);
        Wire(button.onClick, target, parts[0], parts.Length > 1 ? parts[1] : null);
        return button;
    }

    public static void Buttons(Component parent, Component target, params string[] methods)
    {
        foreach (string method in methods)
        {
            Button(parent, target, method);
        }
    }

    /// <summary>
    /// A persistent listener bound to the target itself, so that Instantiate rebinds it on the copy.
    /// </summary>
    public static void Wire(UnityEvent unityEvent, Component target, string method, string argument = null)
    {
        if (argument == null)
        {
            // Without an argument, only a public instance method with no parameters is bound.
            MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
            unityEvent.AddPersistentListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, info));
            return;
        }
        // Takes the first public method of that name with one parameter, skipping an overload that
        // takes event data. That parameter's type decides how the argument string is parsed.
        MethodInfo withArgument = target.GetType().GetMethods().First(m => m.Name == method && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType != typeof(BaseEventData));
        if (withArgument.GetParameters()[0].ParameterType == typeof(bool))
        {
            unityEvent.AddPersistentListener((UnityAction<bool>)Delegate.CreateDelegate(typeof(UnityAction<bool>), target, withArgument), bool.Parse(argument));
        }
        else
        {
            // Any parameter type other than bool is parsed as an int, so "3" passes 3.
            unityEvent.AddPersistentListener((UnityAction<int>)Delegate.CreateDelegate(typeof(UnityAction<int>), target, withArgument), int.Parse(argument));
        }
    }

    /// <summary>
    /// An event trigger entry calling target's method that takes the event data.
    /// </summary>
    public static EventTrigger Trigger(GameObject go, EventTriggerType type, Component target, string method)
    {
        // An object that already has an EventTrigger gets its new entries on that one.
        EventTrigger trigger = go.GetComponent<EventTrigger>() ?? Add<EventTrigger>(go);
        EventTrigger.Entry entry = new EventTrigger.Entry { eventID = type, callback = new EventTrigger.TriggerEvent() };
        // An overload taking BaseEventData is preferred. Otherwise the parameterless method of
        // that name is bound and the event data is not passed.
        MethodInfo info = target.GetType().GetMethod(method, new[] { typeof(BaseEventData) });
        if (info != null)
        {
            entry.callback.AddPersistentListener((UnityAction<BaseEventData>)Delegate.CreateDelegate(typeof(UnityAction<BaseEventData>), target, info));
        }
        else
        {
            entry.callback.AddPersistentListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, target.GetType().GetMethod(method, Type.EmptyTypes)));
        }
        trigger.triggers.Add(entry);
        return trigger;
    }

    /// <summary>
    /// Fills the references left unset, then wakes the scene up root by root.
    /// </summary>
    public static void End(bool activate = true)
    {
        // The loop is indexed because filling creates components that join _toFill, and the
        // growing count brings them into the same pass. For example, a view at depth 0 with an
        // unset Button field gets a child Button at depth 1, which is then filled itself.
        // Components created at depth 4 are added but left unfilled, which ends chains of types
        // that refer to each other.
        for (int i = 0; i < _toFill.Count; i++)
        {
            int depth;
            _depth.TryGetValue(_toFill[i], out depth);
            if (depth < 4)
            {
                Fill(_toFill[i], _toFill[i].gameObject, depth);
            }
        }
        // After these lists are cleared, Find only searches the scene's root objects.
        _built.Clear();
        _toFill.Clear();
        _depth.Clear();
        // With activate false the roots stay off and stay listed, so a later End wakes them
        // together with any new ones.
        if (activate)
        {
            foreach (GameObject root in _roots)
            {
                root.SetActive(true);
            }
            _roots.Clear();
        }
    }

    public static T Find<T>() where T : Component
    {
        return (T)FindBuilt(typeof(T));
    }

    private static Component FindBuilt(Type type)
    {
        // The bool test on c skips components destroyed since they were added.
        Component component = _built.FirstOrDefault(c => type.IsInstanceOfType(c) && c);
        if (component == null)
        {
            // The scene search includes inactive objects, so a singleton under an inactive parent
            // is still found.
            component = Engine.RootObjects.SelectMany(r => r.GetComponentsInChildren(type, true)).FirstOrDefault();
        }
        return component;
    }

    private static void Fill(object target, GameObject owner, int depth)
    {
        // Graphic components are never filled.
        if (target is Graphic || target == null)
        {
            return;
        }
        // The walk goes from the most derived type upward. A project class derived from a Unity
        // type has its own fields filled before the walk reaches the Unity base and stops.
        for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
        {
            // Reaching a Unity type ends the whole fill for this target, so built-in components
            // such as Button keep their fields as they are.
            if (type.Namespace != null && type.Namespace.StartsWith("UnityEngine"))
            {
                return;
            }
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Only fields the inspector would serialise count: public or SerializeField, and
                // neither HideInInspector nor NonSerialized.
                if ((!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) || field.GetCustomAttribute<HideInInspector>() != null || field.IsNotSerialized)
                {
                    continue;
                }
                Type fieldType = field.FieldType;
                object value = field.GetValue(target);
                if (typeof(Component).IsAssignableFrom(fieldType) || fieldType == typeof(GameObject))
                {
                    // The bool test on the UnityEngine.Object cast treats a destroyed object like
                    // null. Abstract types and runtime types stay unset.
                    if (!(value as UnityEngine.Object) && !fieldType.IsAbstract && !_runtimeTypes.Any(t => t.IsAssignableFrom(fieldType)))
                    {
                        field.SetValue(target, Create(fieldType, field.Name, owner, depth));
                    }
                }
                else if (ElementType(fieldType) != null)
                {
                    IList list = value as IList;
                    // An empty list counts as unset; a list with any element is left as it is.
                    if (list == null || list.Count == 0)
                    {
                        Type elementType = ElementType(fieldType);
                        // Arrays are sized 2 and filled by index. Lists start empty from their
                        // parameterless constructor and grow by Add. The elements are named after
                        // the field plus 0 and 1, such as "Icons0" and "Icons1".
                        list = fieldType.IsArray ? (IList)Array.CreateInstance(elementType, 2) : (IList)Activator.CreateInstance(fieldType);
                        for (int i = 0; i < 2; i++)
                        {
                            object element = Create(elementType, field.Name + i, owner, depth);
                            if (fieldType.IsArray)
                            {
                                list[i] = element;
                            }
                            else
                            {
                                list.Add(element);
                            }
                        }
                        field.SetValue(target, list);
                    }
                }
                else if (fieldType.IsClass && fieldType.GetCustomAttribute<SerializableAttribute>() != null && fieldType.Namespace == null && !typeof(IEnumerable).IsAssignableFrom(fieldType) && !IsGeneric(fieldType))
                {
                    if (value == null)
                    {
                        value = Activator.CreateInstance(fieldType);
                        field.SetValue(target, value);
                    }
                    Fill(value, owner, depth);
                }
            }
        }
    }

    /// <summary>
    /// The element type of an array or list of scene objects that code does not fill itself.
    /// </summary>
    private static Type ElementType(Type type)
    {
        // Only arrays and List<T> have an element type here; any other collection returns null.
        Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        return element != null && (typeof(Component).IsAssignableFrom(element) || element == typeof(GameObject)) && !_runtimeTypes.Any(t => t.IsAssignableFrom(element)) ? element : null;
    }

    private static bool IsGeneric(Type type)
    {
        for (; type != null; type = type.BaseType)
        {
            if (type.IsGenericType)
            {
                return true;
            }
        }
        return false;
    }

    private static object Create(Type type, string name, GameObject owner, int depth)
    {
        // A type with a public static Instance field or property is treated as a singleton, and
        // the built or scene object is reused. A new one is created below only when none exists.
        if (type.GetField("Instance", BindingFlags.Public | BindingFlags.Static) != null || type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static) != null)
        {
            Component singleton = FindBuilt(type);
            if (singleton != null)
            {
                return singleton;
            }
        }
        // The child is named after the field, or after the field plus an index for list elements.
        GameObject go = Child(owner, name);
        if (type == typeof(GameObject))
        {
            return go;
        }
        Component component = Add(go, type);
        // The component is recorded one level deeper than the owner that asked for it, so End's
        // limit counts the whole chain.
        _depth[component] = depth + 1;
        if (component is Button)
        {
            // A created Button gets a Text child so that it shows a label.
            Label(component, "Text");
        }
        return component;
    }
}
