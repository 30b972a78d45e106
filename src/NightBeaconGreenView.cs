/*
 * Plays a two-speaker dialogue cutscene and may then grant an upgrade. Both read methods advance
 * _index and _step together, so the check on _index in NextMessage ends the scene after ten lines.
 * The ending offers one upgrade of the space folder technology that the player does not know yet,
 * then runs MethodAfterClose to save and go back to the galaxy view with the green objective.
 */
using System.Collections.Generic;
using UnityEngine;

public class NightBeaconGreenView : MonoBehaviour {
	int _index;
	int _step;

	public Animator Animator;
	public UnityEngine.UI.Text PlayerDialogue;
	public UnityEngine.UI.Text JADialogue;

	// Use this for initialization
	void Start () {
		SoundReference.Instance.NextMusicType = SoundReference.MusicType.Cinematic;

		AchievementManager.Instance.UnlockAchievement (AchievementType.CutSceneNightBeacon);
	}

	public void NextMessage () {
		if(_index < 10){
			Animator.SetInteger ("Step", _step);
			Animator.SetTrigger ("Hide");
			Animator.SetTrigger ("Show");
		}
		else{
			ShowEndCinematic();
		}
	}

	void ReadNextMessagePlayer(){
		string dialog = AdventureReader.ReadNightBeacon (_index);
		_index++;
		_step++;

		PlayerDialogue.text = dialog;
	}

	void ReadNextMessageOther(){
		string dialog = AdventureReader.ReadNightBeacon (_index);
		_index++;
		_step++;

		JADialogue.text = dialog;
	}

	public void ShowEndCinematic(){
		Animator.SetTrigger ("Hide");

		// Only upgrades the player does not already know are kept as candidates.
		var listUpgrades = Data.Instance.Technologies.FindAll (t => t.IsUpgradeOf == TechnologyType.SpaceFolder);
		var listTechToChoose = new List<Technology> ();
		foreach(var upgrade in listUpgrades){
			if(!GameplayManager.Instance.Player.ListKnownTechnologies.Contains(upgrade.Type))
				listTechToChoose.Add(upgrade);
		}
		
		if(listTechToChoose.Count > 0){
			// The random index picks one candidate, whose abbreviation is what the result popup
			// teaches.
			int i = Dice.Range(0, listTechToChoose.Count);
			string abrev = listTechToChoose [i].abbreviation;
			
			List<Result> list = new List<Result> ();
			list.Add (new Result ("learn", abrev));
			AdventureView.Instance.ShowResultValues (list, MethodAfterClose);
		}
		else{
			// When every upgrade is already known, the closing steps still run, only without a
			// result popup.
			MethodAfterClose();
		}
	}

	void MethodAfterClose() {
		GalaxyView.Instance.ShowRanges ();
		SaveManager.Instance.SaveGame();
		View.Instance.GalaxyView.GetComponent<ViewConfiguration>().ChangeView(GalaxyView.Instance.ShowGreenObjective);
		SoundReference.Instance.NextMusicType = SoundReference.MusicType.Ambience;
		// In the demo the game is saved first and that save is then deleted, with the game over
		// set to end of demo.
		if (GameplayManager.Instance.IsDemo)
        {
			GameplayManager.Instance.Player.GameOver = GameOverType.EndOfDemo;
            SaveManager.Instance.DeleteSavedGame();
        }
	}
}
