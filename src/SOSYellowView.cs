/*
 * Plays a player-only dialogue cutscene and then returns to the galaxy view showing the yellow
 * objective. ReadNextMessageOther is empty, so only player lines advance _step, and NextMessage
 * ends the scene after ten steps.
 */
using UnityEngine;

public class SOSYellowView : MonoBehaviour {
	int _index;
	int _step;

	public Animator Animator;
	public UnityEngine.UI.Text PlayerDialogue;

	// Use this for initialization
	void Start () {
		SoundReference.Instance.NextMusicType = SoundReference.MusicType.Cinematic;

		AchievementManager.Instance.UnlockAchievement (AchievementType.CutSceneSOS);
	}

	public void NextMessage () {
		if(_step < 10){
			NextStep();
		}
		else{
			ShowEndCinematic();
		}
	}

	void NextStep(){
		Animator.SetInteger ("Step", _step);
		Animator.SetTrigger ("ShowLeft");
		Animator.SetTrigger ("Hide");
	}

	void ReadNextMessagePlayer(){
		string dialog = AdventureReader.ReadSOS (_index);
		_index++;
		_step++;

		PlayerDialogue.text = dialog;
	}

	void ReadNextMessageOther(){}

	public void ShowEndCinematic(){
		// The end goes straight back to the galaxy with no result popup, and the music returns to
		// ambience.
		Animator.SetTrigger ("Hide");

		GalaxyView.Instance.ShowRanges ();
		View.Instance.GalaxyView.GetComponent<ViewConfiguration>().ChangeView(GalaxyView.Instance.ShowYellowObjective);
		SoundReference.Instance.NextMusicType = SoundReference.MusicType.Ambience;
	}

	public void UnloadView(){
        // The abandoned ship view's own UnloadView runs before its object is deactivated.
        View.Instance.AbandonedSpaceShipView.GetComponent<AbandonedSpaceShipView>().UnloadView();
        View.Instance.AbandonedSpaceShipView.gameObject.SetActive (false);

	}
}
