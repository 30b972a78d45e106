/*
 * Plays the player's closing monologue and then switches to the game over view with the red
 * ending. Start hides the galaxy, solar system and spaceship buttons. ReadNextMessageOther is
 * empty, so only player lines advance _step, and NextMessage ends the scene after 11 steps.
 */
using UnityEngine;

public class RedEndingView : MonoBehaviour {
	int _index;
	int _step;

	public Animator Animator;
	public UnityEngine.UI.Text PlayerDialogue;

	// Use this for initialization
	void Start () {
		SoundReference.Instance.PlayGardenMusic (1);

		View.Instance.MainView.ChangeGalaxyButtonVisibility (false);
		View.Instance.MainView.ChangeSolarSystemButtonVisibility (false);
		View.Instance.MainView.ChangeSpaceShipButtonVisibility (false);

		AchievementManager.Instance.UnlockAchievement (AchievementType.CutSceneBackHome);
    }

	public void NextMessage () {
		if(_step < 11){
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
		string dialog = AdventureReader.ReadBackHome (_index);
		_index++;
		_step++;

		PlayerDialogue.text = dialog;
	}

	void ReadNextMessageOther(){}

	public void ShowEndCinematic(){
        GameplayManager.Instance.Player.GameOver = GameOverType.RedEnding;
        // The ending type is set on the player before the game over view is created.
        View.Instance.InstantiateView(RenderingReference.Instance.RenderingData.PrefabGameOver.Reference, true);
	}

	public void UnloadView(){
		// Deactivates the orbital view that this cutscene plays over.
		View.Instance.OrbitalView.gameObject.SetActive (false);
	}
}
