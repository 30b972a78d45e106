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
    public static void Build(GameObject go, string name)
    {
        global::Build.Add<ViewConfiguration>(go).KeepPreviousView = true;
        Animator animator = go.AddComponent<Animator>();
        Text player = global::Build.Label(go.transform, "PlayerDialogue");
        Text other = global::Build.Label(go.transform, "OtherDialogue");
        Component view = null;
        switch (name)
        {
            case "NightBeaconGreen":
                view = Speakers<NightBeaconGreenView>(go, "Show", player, other);
                break;
            case "FirstContactBlue":
                view = Speakers<FirstContactBlueView>(go, "Show", player, other);
                // Step 10 is the attack: the player's line, a white flash, and the line again
                // before the last one.
                AnimationEvents.On(view, "Show", 0f, view, "PlaySoundShocked", null, 10);
                AnimationEvents.On(view, "Show", 1f, view, "EndWhiteFade", null, 10);
                break;
            case "LegacyRed":
                view = Speakers<LegacyRedView>(go, null, player, other);
                break;
            case "SOSYellow":
                view = Speakers<SOSYellowView>(go, null, player, other);
                break;
            case "GreenEnding":
                view = Speakers<GreenEndingView>(go, null, player, other);
                break;
            case "BlueEnding":
                view = Speakers<BlueEndingView>(go, null, player, other);
                break;
            case "RedEnding":
                view = Speakers<RedEndingView>(go, null, player, other);
                break;
            case "YellowEnding":
                view = Speakers<YellowEndingView>(go, null, player, other);
                break;
            case "GameOver":
                go.GetComponent<ViewConfiguration>().KeepPreviousView = false;
                player.text = "Game over";
                Forward forward = go.AddComponent<Forward>();
                forward.Target = typeof(MainView).Name;
                forward.Method = "ShowSpaceShipView";
                global::Build.Button(go.transform, forward, "Call", "Ship");
                return;
        }
        global::Build.Button(go.transform, view, "NextMessage", "Next");
    }

    /// <summary>
    /// The view's component with its animator and dialogue texts, whatever its fields call them.
    /// </summary>
    private static T Speakers<T>(GameObject go, string parityTrigger, Text player, Text other) where T : Component
    {
        T view = global::Build.Add<T>(go);
        foreach (System.Reflection.FieldInfo field in typeof(T).GetFields())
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
        if (parityTrigger != null)
        {
            AnimationEvents.On(view, parityTrigger, 0.3f, view, "ReadNextMessagePlayer", "ReadNextMessageOther");
        }
        else
        {
            AnimationEvents.On(view, "ShowLeft", 0.3f, view, "ReadNextMessagePlayer");
            AnimationEvents.On(view, "ShowRight", 0.3f, view, "ReadNextMessageOther");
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
