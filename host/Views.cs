using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The cut-scene, ending and game-over views that View.InstantiateView copies. A line shows when
/// the animator is told to show it: the left side is the player's, the right side the other
/// speaker's, or, for the views with one trigger, the step's parity says who speaks.
/// </summary>
public static class Views
{
    private static readonly Dictionary<string, Type> _speakers = new Dictionary<string, Type>
    {
        { "NightBeaconGreen", typeof(NightBeaconGreenView) },
        { "FirstContactBlue", typeof(FirstContactBlueView) },
        { "LegacyRed", typeof(LegacyRedView) },
        { "SOSYellow", typeof(SOSYellowView) },
        { "GreenEnding", typeof(GreenEndingView) },
        { "BlueEnding", typeof(BlueEndingView) },
        { "RedEnding", typeof(RedEndingView) },
        { "YellowEnding", typeof(YellowEndingView) },
    };

    public static void Build(GameObject go, string name)
    {
        ViewConfiguration configuration = global::Build.Add<ViewConfiguration>(go);
        go.AddComponent<Animator>();
        Text player = global::Build.Label(go.transform, "PlayerDialogue");
        Text other = global::Build.Label(go.transform, "OtherDialogue");
        if (name == "GameOver")
        {
            player.text = "Game over";
            Forward forward = go.AddComponent<Forward>();
            forward.Target = typeof(MainView).Name;
            forward.Method = "ShowSpaceShipView";
            global::Build.Button(go.transform, forward, "Call", "Ship");
            return;
        }
        configuration.KeepPreviousView = true;
        Component view = Speakers(go, _speakers[name], player, other);
        if (name == "NightBeaconGreen" || name == "FirstContactBlue")
        {
            AnimationEvents.On(view, "Show", 0.3f, view, "ReadNextMessagePlayer", "ReadNextMessageOther");
        }
        else
        {
            AnimationEvents.On(view, "ShowLeft", 0.3f, view, "ReadNextMessagePlayer");
            AnimationEvents.On(view, "ShowRight", 0.3f, view, "ReadNextMessageOther");
        }
        if (name == "FirstContactBlue")
        {
            // Step 10 is the attack: the player's line, a white flash, and the line again
            // before the last one.
            AnimationEvents.On(view, "Show", 0f, view, "PlaySoundShocked", null, 10);
            AnimationEvents.On(view, "Show", 1f, view, "EndWhiteFade", null, 10);
        }
        global::Build.Button(go.transform, view, "NextMessage", "Next");
    }

    /// <summary>
    /// The view's component with its animator and dialogue texts, whatever its fields call them.
    /// </summary>
    private static Component Speakers(GameObject go, Type type, Text player, Text other)
    {
        Component view = global::Build.Add(go, type);
        foreach (System.Reflection.FieldInfo field in type.GetFields())
        {
            if (field.FieldType == typeof(Animator))
            {
                field.SetValue(view, go.GetComponent<Animator>());
            }
            else if (field.FieldType == typeof(Text))
            {
                field.SetValue(view, field.Name == "PlayerDialogue" ? player : other);
            }
        }
        return view;
    }
}

/// <summary>
/// A prefab's button that reaches an object of the scene, found by its type when pressed.
/// </summary>
public class Forward : MonoBehaviour
{
    public string Target;
    public string Method;

    public void Call()
    {
        foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>())
        {
            if (behaviour.GetType().Name == Target)
            {
                behaviour.SendMessage(Method);
                return;
            }
        }
    }
}
