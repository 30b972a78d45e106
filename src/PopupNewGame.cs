/*
 * Popup where the player sets difficulty, tutorial and cemetery gates for a new game. The toggles
 * write straight into GameplayManager.Instance.Parameters. Show keeps a copy so that Cancel can
 * put the old settings back, and Apply saves the settings and passes the tutorial choice to the
 * player.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupNewGame : Popup
{
	[System.Serializable]
	public class UI
	{
		public Text DifficultyText;
		public Image TutoCheck;
		public Image CemetryCheck;
	}

	public UI ui;

	public Color CheckOn;
	public Color CheckOff;

	/// <summary>
	/// Index 0 holds the normal label and index 1 the easy label, matching ComputeDifficulty; Show
	/// fills both from the localized texts.
	/// </summary>
	public string[] Difficulty = new string[2] {string.Empty, string.Empty};

	private Parameters _previousParameters;

	public override void Show ()
	{
		_previousParameters = Instantiate(GameplayManager.Instance.Parameters) as Parameters;

		Difficulty = new string[]{ LanguageDictionary.Instance.GetInterfaceDesc("normalDiff"), LanguageDictionary.Instance.GetInterfaceDesc("easyDiff") };

		ComputeDifficulty();
		ComputeTutorial();
		ComputeCemetry();
		base.Show();
	}

	public void Cancel()
	{
		// Swaps in the copy made by Show, so every change made since Show is dropped.
		GameplayManager.Instance.Parameters = _previousParameters;
		Hide();
	}

	public void Apply()
	{
		GameplayManager.Instance.Parameters.Save();
		GameplayManager.Instance.Player.IsPlayingTutorial = GameplayManager.Instance.Parameters.IsPlayingTutorial;
		Hide();
	}

	// Difficulty
	private void ComputeDifficulty()
	{
		ui.DifficultyText.text = Difficulty[GameplayManager.Instance.Parameters.EasyGame ? 1 : 0];
	}

	public void ChangeDifficulty(int value)
	{
		// Only -1 selects easy; any other value, such as 1, selects normal.
		GameplayManager.Instance.Parameters.EasyGame = value == -1;
		ComputeDifficulty();
	}

	// Tutorial
	private void ComputeTutorial()
	{
		ui.TutoCheck.color = GameplayManager.Instance.Parameters.IsPlayingTutorial ? CheckOn : CheckOff;
	}

	public void ToggleTutorial()
	{
		GameplayManager.Instance.Parameters.IsPlayingTutorial = !GameplayManager.Instance.Parameters.IsPlayingTutorial;
		ComputeTutorial();
	}

	// Cemetry
	private void ComputeCemetry()
	{
		ui.CemetryCheck.color = GameplayManager.Instance.Parameters.CemeteryGates ? CheckOn : CheckOff;
	}

	public void ToggleCemetry()
	{
		GameplayManager.Instance.Parameters.CemeteryGates = !GameplayManager.Instance.Parameters.CemeteryGates;
		ComputeCemetry();
	}
}
