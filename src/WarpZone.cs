/*
 * Plays the warp travel animation between stars and then finishes the trip. LoadView turns on the
 * warp camera and star background, applies the particle and post-process settings, starts the
 * animators, moves the skip button to the modal canvas, switches the main canvases to world space
 * and schedules FadeOutWhite. Either the fade's callback or a manual skip calls SkipTravel, which
 * the _isAllreadyEnded flag lets run once per load; it applies the travel or shows the game over
 * view. UnloadView undoes the camera, background, skip button and canvas changes.
 */
using UnityEngine;

// Screen where the warp zone animation is played
public class WarpZone : MonoBehaviour
{
    /// <summary>
    /// Seconds after LoadView before FadeOutWhite runs.
    /// </summary>
    public float AnimationDuration = 4.8f;

    public PressButton SkipButton;

    public ParticleSystem ParticleSystem;

    /// <summary>
    /// Passed to ApplyTravelToSelectedStar when the trip completes.
    /// </summary>
    public bool ConsumeResource;

    public ViewConfiguration.ScreenTransition screenTransition;
    /// <summary>
    /// Reset in LoadView, so each warp can end once.
    /// </summary>
    bool _isAllreadyEnded = false;

    /// <summary>
    /// LoadView is called right after a view is fully loaded (i.e. the animation of view change is complete)
    /// </summary>
    void LoadView()
    {
        _isAllreadyEnded = false;

        SoundReference.Instance.PlaySpaceTravel();

        // Load settings
        ParticleSystem.gameObject.SetActive(GameplayManager.Instance.EnableParticlesWarpZone);
        TiltShiftHdr a_tilshiftComponent = View.Instance.CameraWarpZone.GetComponent<TiltShiftHdr>();
        if (a_tilshiftComponent != null)
        {
            a_tilshiftComponent.enabled = GameplayManager.Instance.EnablePostProcessWarpZone;
        }

        View.Instance.CameraWarpZone.gameObject.SetActive(true);
        View.Instance.BackgroundStars.gameObject.SetActive(true);

        Animator a_miniSpaceShipAnimator = View.Instance.CurrentMiniSpaceShip.transform.parent.GetComponent<Animator>();
        a_miniSpaceShipAnimator.SetTrigger("WarpZone");

        View.Instance.AnimatorCameraBackground.Play("StretchBackground");
        View.Instance.AnimatorCameras.Play("CameraWarpZone");

        this.SkipButton.transform.SetParent(View.Instance.CanvasModal.transform, false);
        View.Instance.Canvas.renderMode = RenderMode.WorldSpace;
        View.Instance.CanvasBackground.renderMode = RenderMode.WorldSpace;

        // Invoke finds the method by name, so renaming FadeOutWhite breaks the automatic ending.
        Invoke("FadeOutWhite", AnimationDuration);
    }

    void UnloadView()
    {
        View.Instance.CameraWarpZone.gameObject.SetActive(false);
        View.Instance.BackgroundStars.gameObject.SetActive(false);
        this.SkipButton.transform.SetParent(this.transform, false);
        View.Instance.Canvas.renderMode = RenderMode.ScreenSpaceCamera;
        View.Instance.CanvasBackground.renderMode = RenderMode.ScreenSpaceCamera;
    }

    public void SkipTravel()
    {
        SkipTravel(false);
    }
    /// <summary>
    /// Both the automatic path and the skip button end here. The flag makes later calls do nothing,
    /// so a skip during the fade does not travel twice.
    /// </summary>
    public void SkipTravel(bool manualSkip)
    {
        if (!_isAllreadyEnded)
        {
            _isAllreadyEnded = true;

            if (GameplayManager.Instance.Player.GameOver == GameOverType.None)
            {
                if (manualSkip)
                {
                    // A manual skip sets NoFadeToBlack on transition 1 back to false, while the
                    // automatic path sets it to true in FadeOutWhite before its white fade.
                    View.Instance.GalaxyView.ui.ViewConfiguration.ScreenTransitions[1].NoFadeToBlack = false;
                }
                // Apply switch solar system close to arriving solar system
                View.Instance.GalaxyView.ApplyTravelToSelectedStar(ConsumeResource);

                View.Instance.GalaxyView.GetComponent<ViewConfiguration>().ChangeView();
            }
            else
            {
                View.Instance.InstantiateView(RenderingReference.Instance.RenderingData.PrefabGameOver.Reference, true);
            }

            // The camera animator returns to Entry whether travel or game over followed.
            View.Instance.AnimatorCameras.Play("Entry");

            if (manualSkip)
            {
                SoundReference.Instance.StopSound();
            }
        }
    }

    public void FadeOutWhite()
    {
        if (!_isAllreadyEnded)
        {
            // The callback is the parameterless SkipTravel, so the automatic path always counts as
            // not manual and leaves the sound playing.
            View.Instance.GalaxyView.ui.ViewConfiguration.ScreenTransitions[1].NoFadeToBlack = true;
            View.Instance.FadeToBlack.StartFadeOutWhite(SkipTravel);
        }
    }
}
