/*
 * Schedules a dot's show and hide animations with a per-dot delay, so a row of dots can fade in or
 * out one after another. Show and Hide each start a coroutine that waits index times the fade
 * duration and then fires an Animator trigger. The two start-time fields double as pending flags,
 * with float.MaxValue meaning nothing is pending, and each coroutine checks its field again after
 * the wait. Hide on a dot that has not yet become Visible cancels the pending show instead of
 * playing a hide, and SetInvisible clears both pending times.
 */
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class Dot : MonoBehaviour
{
    public enum DotState
    {
        Activated = 0,
        Deactivated = 1,
        Visible = 2,
        Invisible = 3
    }

    public float FadingDuration = 0.5f;
    public float FadingDurationTravel = 0.5f;
    public DotState State = DotState.Invisible;
    public Animator Animator;

    private float _startTimeShow = float.MaxValue;
    private float _starTimeHide = float.MaxValue;
    private Coroutine _showAnimation;
    private Coroutine _hideAnimation;

    public void Show(float index, bool isTravelling)
    {
        State = DotState.Activated;
        // The delay grows with the index: index 3 with FadingDuration 0.5 waits 1.5 seconds before
        // the Show trigger.
        _startTimeShow = index * (isTravelling ? FadingDurationTravel : FadingDuration);
        _starTimeHide = float.MaxValue;
        _showAnimation = StartCoroutine(LaunchShowAnimation());
        // Stopping the hide coroutine keeps an earlier Hide from firing its trigger after this
        // Show.
        if (_hideAnimation != null) StopCoroutine(_hideAnimation);
    }

    public void Hide(float index, bool isTravelling)
    {
        if (State == DotState.Visible)
        {
            _starTimeHide = index * (isTravelling ? FadingDurationTravel : FadingDuration);
            _hideAnimation = StartCoroutine(LaunchHideAnimation());
        }
        else{
            // Resetting the time also makes a show coroutine that is already waiting skip its
            // trigger when it wakes.
            _startTimeShow = float.MaxValue;
            if (_showAnimation != null) StopCoroutine(_showAnimation);
        }
        State = DotState.Deactivated;
    }

    IEnumerator LaunchShowAnimation()
    {
        yield return new WaitForSeconds(_startTimeShow);
        if(_startTimeShow != float.MaxValue)
        {
            State = DotState.Visible;
            _startTimeShow = float.MaxValue;
            Animator.SetTrigger("Show");
        }
    }

    IEnumerator LaunchHideAnimation()
    {
        yield return new WaitForSeconds(_starTimeHide);
        if(_starTimeHide != float.MaxValue)
        {
            _starTimeHide = float.MaxValue;
            Animator.SetTrigger("Hide");
        }
    }

    public void SetInvisible()
    {
        State = DotState.Invisible;
        _startTimeShow = float.MaxValue;
        _starTimeHide = float.MaxValue;
    }
}
