/*
 * Plays the star king cut-scene. Each NextMessage steps an animator through a list of left and
 * right speaker steps, dialogue lines come from the starKing text file, and past the last step the
 * game ends with the blue ending.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlueEndingView : MonoBehaviour {

  public Text PlayerDialogue;
  public Text OtherDialogue;

  public Animator Animator;

  public List<CinematicStep> CinematicSteps = new List<CinematicStep>();

  private int _index;

  private void Start() {
    SoundReference.Instance.PlayGardenMusic(1);
    AchievementManager.Instance.UnlockAchievement(AchievementType.CutSceneStarKings);
  }

  /// <summary>
  /// _index advances only in the two ReadNextMessage methods, so calls made before either of them
  /// runs replay the same step.
  /// </summary>
  public void NextMessage() {
    if (_index < CinematicSteps.Count) {
      var step = CinematicSteps[_index];
      Animator.SetTrigger("Hide");
      Animator.SetInteger("Step", _index);
      switch (step) {
        case CinematicStep.ShowRight:
          Animator.SetTrigger("ShowRight");
          break;
        case CinematicStep.ShowLeft:
          Animator.SetTrigger("ShowLeft");
          break;
      }
    } else {
      ShowEndCinematic();
    }
  }

  private void ReadNextMessagePlayer() {
    string text = AdventureReader.ReadStarKing(_index);
    _index++;
    PlayerDialogue.text = text;
  }
  private void ReadNextMessageOther() {
    string text = AdventureReader.ReadStarKing(_index);
    _index++;
    OtherDialogue.text = text;
  }

  /// <summary>
  /// Switches to the warp zone view and sets the blue game-over state in its completion callback.
  /// </summary>
  public void ShowEndCinematic() {
    View.Instance.WarpZone.GetComponent<ViewConfiguration>().ChangeView(delegate {
      GameplayManager.Instance.Player.GameOver = GameOverType.BlueEnding;
    });
  }
}
