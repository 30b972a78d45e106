/*
 * Plays the first contact cut-scene: an animator walks through numbered steps while dialogue lines
 * are read in order from the firstContact file. After step 12, a fixed set of losses is shown
 * before the game returns to the galaxy view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.Model;

public class FirstContactBlueView : MonoBehaviour {

  /// <summary>
  /// _index is the next text line and _step the animator step. Both advance together in the read
  /// methods, but NextStep and EndWhiteFade move them apart.
  /// </summary>
  private int _index;
  private int _step;

  public Animator Animator;
  public Text PlayerDialogue;
  public Text EnemyDialogue;

  private void Start() {
    SoundReference.Instance.NextMusicType = SoundReference.MusicType.Enemy;
    AchievementManager.Instance.UnlockAchievement(AchievementType.CutSceneFirstContact);
  }

  public void NextMessage() {
    if (_step < 12) {
      Animator.SetInteger("Step", _step);
      Animator.SetTrigger("Hide");
      Animator.SetTrigger("Show");
    } else {
      ShowEndCinematic();
    }
  }

  private void NextStep() {
    _step++;
    Animator.SetInteger("Step", _step);
  }

  /// <summary>
  /// Stepping _index back re-reads the previous line into the player box, while _step still
  /// advances.
  /// </summary>
  private void EndWhiteFade() {
    _index--;
    ReadNextMessagePlayer();
    Animator.SetInteger("Step", _step);
    Animator.SetTrigger("Show");
  }

  private void ReadNextMessagePlayer() {
    string text = AdventureReader.ReadFirstContact(_index);
    _index++;
    _step++;
    PlayerDialogue.text = text;
  }
  private void ReadNextMessageOther() {
    string text = AdventureReader.ReadFirstContact(_index);
    _index++;
    _step++;
    EnemyDialogue.text = text;
  }

  public void PlaySoundShocked() {
    SoundReference.Instance.PlayShocked();
  }

  public void ShowEndCinematic() {
    Animator.SetTrigger("Hide");
    var results = new List<Result>();
    // Each resource except Omega loses a random amount, followed by two random forget results and
    // two random break results.
    foreach (var resourceItem in GameplayManager.Instance.Player.SpaceShip.GetResources()) {
      if (resourceItem.Resource.Type == ResourceType.Omega) continue;
      results.Add(new Result("lose", resourceItem.Resource.abbreviation, Dice.Range(1, 4).ToString()));
    }
    results.Add(new Result("forget", "rand"));
    results.Add(new Result("forget", "rand"));
    results.Add(new Result("break", "rand"));
    results.Add(new Result("break", "rand"));
    AdventureView.Instance.ShowResultValues(results, MethodAfterClose);
  }

  /// <summary>
  /// Runs after the result popup closes: it saves, then switches to the galaxy view and shows the
  /// blue objective.
  /// </summary>
  private void MethodAfterClose() {
    GalaxyView.Instance.ShowRanges();
    SaveManager.Instance.SaveGame();
    View.Instance.GalaxyView.GetComponent<ViewConfiguration>().ChangeView(GalaxyView.Instance.ShowBlueObjective);
    SoundReference.Instance.NextMusicType = SoundReference.MusicType.Ambience;
  }
}
