/*
 * Runs a dialogue cutscene. NextMessage passes the current step to the Animator until 15 steps
 * have been read, then grants the rewards and returns to the galaxy view. Only
 * ReadNextMessageOther advances _step, so the ending comes once it has run 15 times.
 */
using System.Collections.Generic;
using UnityEngine;

public class LegacyRedView : MonoBehaviour {
	int _index;
	int _step;

	public Animator Animator;
	public UnityEngine.UI.Text EnemyDialogue;

	// Use this for initialization
	void Start () {
		SoundReference.Instance.NextMusicType = SoundReference.MusicType.Cinematic;

		AchievementManager.Instance.UnlockAchievement (AchievementType.CutSceneLegacy);
	}

	public void NextMessage () {
		if(_step < 15){
			NextStep();
		}
		else{
			ShowEndCinematic();
		}
	}

	void NextStep(){
		Animator.SetInteger ("Step", _step);
		Animator.SetTrigger ("ShowRight");
		Animator.SetTrigger ("Hide");
	}

	void ReadNextMessagePlayer(){

	}

	/// <summary>
	/// Puts the line at _index into the enemy text and moves both counters on, so the next
	/// NextMessage sends the new step.
	/// </summary>
	void ReadNextMessageOther(){
		string dialog = AdventureReader.ReadLegacy (_index);
		_index++;
		_step++;

		EnemyDialogue.text = dialog;
	}

	public void ShowEndCinematic(){
		Animator.SetTrigger ("Hide");

		List<Result> list = new List<Result> ();
		list.Add (new Result ("learn", "wormHole"));
		list.Add (new Result ("learn", "deathSeed"));
		AdventureView.Instance.ShowResultValues (list, MethodAfterClose);
	}

	/// <summary>
	/// Runs when the result popup closes: marks the scene as seen, then changes to the galaxy view
	/// with the green objective.
	/// </summary>
	void MethodAfterClose() {
		GameplayManager.Instance.Player.IsLegacyRedViewed = true;
		GalaxyView.Instance.ShowRanges ();
		View.Instance.GalaxyView.GetComponent<ViewConfiguration>().ChangeView(GalaxyView.Instance.ShowGreenObjective);
		SoundReference.Instance.NextMusicType = SoundReference.MusicType.Ambience;
	}

	public void UnloadView(){
		View.Instance.SpaceStationView.gameObject.SetActive (false);
	}
}
