/*
 * Plays the eternal quest ending. NextMessage fires left or right speaker triggers from a step
 * list, lines come from the questBegins file, and past the last step the game ends with the green
 * ending.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GreenEndingView : MonoBehaviour {

  public Text PlayerDialogue;
  public Text JADialogue;

  private int _index = 0;

  public Animator Animator;

  public List<CinematicStep> CinematicSteps = new List<CinematicStep>();

  private void Start() {
    SoundReference.Instance.PlayEndingMusic();
    AchievementManager.Instance.UnlockAchievement(AchievementType.CutSceneEternalQuest);
  }

  /// <summary>
  /// Unlike the blue ending, no Step integer is sent to the animator, only the Hide trigger and the
  /// show triggers.
  /// </summary>
  public void NextMessage() {
    if (_index < CinematicSteps.Count) {
      var step = CinematicSteps[_index];
      Animator.SetTrigger("Hide");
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

  /// <summary>
  /// Both read methods advance _index, which also selects the next entry of CinematicSteps.
  /// </summary>
  private void ReadNextMessagePlayer() {
    string text = AdventureReader.ReadQuestBegins(_index);
    _index++;
    PlayerDialogue.text = text;
  }
  private void ReadNextMessageOther() {
    string text = AdventureReader.ReadQuestBegins(_index);
    _index++;
    JADialogue.text = text;
  }

  public void ShowEndCinematic() {
    View.Instance.WarpZone.GetComponent<ViewConfiguration>().ChangeView(delegate {
      GameplayManager.Instance.Player.GameOver = GameOverType.GreenEnding;
    });
  }
}
