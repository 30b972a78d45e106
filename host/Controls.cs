using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The player's mouse and the renderer's stand-in: controls are found by object name, the end of
/// their path or their label, among the objects on screen.
/// </summary>
public static class Controls
{
    private static EventTrigger _pressed;
    private static PointerEventData _pressData;

    /// <summary>
    /// Hidden popups and panels stay active while their animation would play, so they are left
    /// out like inactive objects; a star shows only inside the star camera's view.
    /// </summary>
    public static bool IsShown(GameObject go)
    {
        if (!go.activeSelf)
        {
            return false;
        }
        if (go.GetComponent<Star>() != null)
        {
            Vector3 point = View.Instance.CameraStars.WorldToViewportPoint(go.transform.position);
            return point.z > 0 && point.x >= 0 && point.x <= 1 && point.y >= 0 && point.y <= 1;
        }
        Popup popup = go.GetComponent<Popup>();
        Panel panel = go.GetComponent<Panel>();
        Animator animator = go.GetComponent<Animator>();
        return (popup == null || popup.IsVisible) && (panel == null || panel.IsVisible) && (animator == null || animator.GetBool("IsShowed") || !animator.HasParameter("IsShowed"));
    }

    public static IEnumerable<GameObject> Shown()
    {
        return Engine.RootObjects.SelectMany(Shown);
    }

    private static IEnumerable<GameObject> Shown(GameObject go)
    {
        if (!IsShown(go))
        {
            yield break;
        }
        yield return go;
        foreach (Transform child in go.transform)
        {
            foreach (GameObject shown in Shown(child.gameObject))
            {
                yield return shown;
            }
        }
    }

    public static string Path(Transform transform)
    {
        return transform.parent == null ? Name(transform.gameObject) : Path(transform.parent) + "/" + Name(transform.gameObject);
    }

    /// <summary>
    /// Copies of prefabs are told apart by what they show: a star by its index, a cargo stack by
    /// its slot (Slot3/ResourceItem(Clone)), a slot of another ship than the player's as
    /// OtherSlot3, a technology bar's button by its technology (Drill/Build), a body of a solar
    /// system by its type and index (GasPlanet2).
    /// </summary>
    public static string Name(GameObject go)
    {
        Star star = go.GetComponent<Star>();
        SpatialObject body = go.GetComponent<SpatialObject>();
        if (body != null && body.Info != null)
        {
            return body.Info.Type.ToString() + body.Info.Index;
        }
        Transform parent = go.transform.parent;
        if (go.GetComponent<ResourceItem>() != null && parent != null && parent.GetComponent<EmptySlot>() != null)
        {
            return Name(parent.gameObject) + "/" + go.name;
        }
        EmptySlot slot = go.GetComponent<EmptySlot>();
        if (slot != null && slot.SpaceShip != null && slot.SpaceShip != GameplayManager.Instance.Player.SpaceShip)
        {
            return "Other" + go.name;
        }
        TechnologyBar bar = parent != null ? parent.GetComponent<TechnologyBar>() : null;
        if (bar != null)
        {
            return bar.TechnologyType + "/" + go.name;
        }
        return star != null ? "Star" + star.Index : go.name;
    }

    /// <summary>
    /// A slot or a stack shows what it holds: a stack's type and tons, a module's type.
    /// </summary>
    public static string Label(GameObject go)
    {
        SlotItem item = go.GetComponent<EmptySlot>() != null || go.GetComponent<SlotItem>() != null ? go.GetComponentInChildren<SlotItem>() : null;
        ResourceItem stack = item as ResourceItem;
        TechnologyItem technology = item as TechnologyItem;
        if (item != null)
        {
            return stack != null ? stack.Resource.Type + " " + stack.Tons : technology != null ? technology.Technology.Type + (technology.IsWorking ? string.Empty : " (broken)") + (technology.ui.SynergyIcon.gameObject.activeSelf ? " (synergy)" : string.Empty) : "(broken slot)";
        }
        Text text = go.GetComponentInChildren<Text>();
        return text == null ? string.Empty : text.text;
    }

    /// <summary>
    /// While the modal panel shows, it covers what is drawn before it: only what lies in it, or
    /// after it on the modal canvas, takes the pointer.
    /// </summary>
    private static bool IsReachable(GameObject go)
    {
        Panel modal = View.Instance != null ? View.Instance.ModalPanelPopup : null;
        if (modal == null || !modal.IsVisible)
        {
            return true;
        }
        Transform root = go.transform;
        while (root.parent != null && root.parent != modal.transform.parent)
        {
            root = root.parent;
        }
        return root.parent != null && root.GetSiblingIndex() >= modal.transform.GetSiblingIndex();
    }

    public static GameObject Find(string name)
    {
        List<GameObject> controls = Shown().Where(go => (go.GetComponent<Selectable>() != null || go.GetComponent<EventTrigger>() != null) && IsReachable(go)).ToList();
        GameObject control = controls.FirstOrDefault(go => Name(go) == name || Path(go.transform).EndsWith("/" + name))
            ?? controls.FirstOrDefault(go => string.Equals(Label(go), name, StringComparison.OrdinalIgnoreCase));
        if (control == null)
        {
            throw new ArgumentException("no control " + name + " on screen");
        }
        return control;
    }

    private static PointerEventData Pointer(GameObject go, bool right)
    {
        Vector3 position = go.transform.position;
        Camera camera = Camera.main;
        if (camera != null)
        {
            position = camera.WorldToScreenPoint(position);
        }
        Engine.MousePosition = new Vector3(position.x, position.y, 0);
        // On a touch screen the pointer is the first finger; the mouse's id is -1.
        return new PointerEventData(EventSystem.current)
        {
            pointerId = Application.isMobilePlatform ? 0 : -1,
            button = right ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left,
            position = position,
            pressPosition = position
        };
    }

    /// <summary>
    /// A click: the event trigger's down, up and click entries, then the button's onClick (a slot
    /// has both; as in the event system, a disabled button leaves the trigger working).
    /// </summary>
    public static void Press(string name)
    {
        GameObject go = Find(name);
        Button button = go.GetComponent<Button>();
        Toggle toggle = go.GetComponent<Toggle>();
        EventTrigger trigger = go.GetComponent<EventTrigger>();
        if (button != null && (!button.enabled || !button.interactable) && trigger == null)
        {
            throw new ArgumentException(name + " is disabled");
        }
        if (trigger != null)
        {
            PointerEventData data = Pointer(go, false);
            trigger.OnPointerDown(data);
            trigger.OnPointerUp(data);
            trigger.OnPointerClick(data);
        }
        if (button != null && button.enabled && button.interactable)
        {
            button.onClick.Invoke();
        }
        else if (toggle != null)
        {
            toggle.isOn = !toggle.isOn;
        }
    }

    /// <summary>
    /// Sets a slider's value, as dragging its handle would.
    /// </summary>
    public static void Set(string name, float value)
    {
        Find(name).GetComponent<Slider>().value = value;
    }

    public static void Down(string name, bool right)
    {
        GameObject go = Find(name);
        _pressData = Pointer(go, right);
        _pressed = go.GetComponent<EventTrigger>();
        Engine.SetMouseButton(right ? 1 : 0, true);
        if (_pressed != null)
        {
            _pressed.OnPointerDown(_pressData);
        }
    }

    /// <summary>
    /// Moving with the button held drags what was pressed.
    /// </summary>
    public static void Move()
    {
        if (_pressed != null)
        {
            _pressData.position = Engine.MousePosition;
            _pressed.OnDrag(_pressData);
        }
    }

    public static void MoveTo(string name)
    {
        GameObject go = Find(name);
        Vector3 position = Camera.main != null ? Camera.main.WorldToScreenPoint(go.transform.position) : go.transform.position;
        Engine.MousePosition = new Vector3(position.x, position.y, 0);
        Move();
    }

    /// <summary>
    /// Released where it was pressed, the press is also a click (a right-click on a module).
    /// </summary>
    public static void Up()
    {
        Engine.SetMouseButton(0, false);
        Engine.SetMouseButton(1, false);
        if (_pressed != null)
        {
            _pressData.position = Engine.MousePosition;
            _pressed.OnPointerUp(_pressData);
            if (_pressData.position == _pressData.pressPosition)
            {
                _pressed.OnPointerClick(_pressData);
            }
        }
        _pressed = null;
    }

    public static void Wheel(string name, float delta)
    {
        GameObject go = Find(name);
        PointerEventData data = Pointer(go, false);
        data.scrollDelta = new Vector2(0, delta);
        go.GetComponent<EventTrigger>().OnScroll(data);
    }

    /// <summary>
    /// The screen as text: each text shown, and each control as [name] with its label.
    /// </summary>
    public static string Print()
    {
        StringBuilder screen = new StringBuilder("== " + Application.loadedLevelName + " ==\n");
        HashSet<Text> labels = new HashSet<Text>();
        foreach (GameObject go in Shown())
        {
            Selectable selectable = go.GetComponent<Selectable>();
            if (selectable != null || go.GetComponent<EventTrigger>() != null)
            {
                Text label = go.GetComponentInChildren<Text>();
                labels.Add(label);
                Slider slider = go.GetComponent<Slider>();
                string state = selectable != null && (!selectable.enabled || !selectable.interactable) ? " (off)" : slider != null ? " = " + slider.value : string.Empty;
                string shown = Label(go);
                screen.Append("[" + Name(go) + "]" + (shown != string.Empty && shown != go.name ? " " + shown : string.Empty) + state + "\n");
            }
            Text text = go.GetComponent<Text>();
            if (text != null && !labels.Contains(text) && !string.IsNullOrEmpty(text.text))
            {
                string name = go.name == "Text" || go.name == "Description" ? string.Empty : go.name + ": ";
                screen.Append(name + text.text.Replace("\n", " ") + "\n");
            }
        }
        return screen.ToString();
    }
}
