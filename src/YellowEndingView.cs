/*
 * Plays the player's closing monologue for the yellow ending. ReadNextMessagePlayer alone advances
 * _step, so after 15 steps NextMessage sets that game over and creates the game over view.
 */
using UnityEngine;

public class YellowEndingView : MonoBehaviour {
	int _index;
	int _step;

	public Animator Animator;
	public UnityEngine.UI.Text PlayerDialogue;

	// Use this for initialization
	void Start () {
        // Garden music index 0 is used here, where the red ending uses index 1.
        SoundReference.Instance.PlayGardenMusic(0);

		AchievementManager.Instance.UnlockAchievement (AchievementType.CutSceneNewEarth);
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
		Animator.SetTrigger ("ShowLeft");
		Animator.SetTrigger ("Hide");
	}

	void ReadNextMessagePlayer(){
		string dialog = AdventureReader.ReadNewEarth (_index);
		_index++;
		_step++;

		PlayerDialogue.text = dialog;
	}

	void ReadNextMessageOther(){}

	public void ShowEndCinematic(){

        GameplayManager.Instance.Player.GameOver = GameOverType.YellowEnding;
        View.Instance.InstantiateView(RenderingReference.Instance.RenderingData.PrefabGameOver.Reference, true);
    }

}
