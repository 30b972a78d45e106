/*
 * Drives the text intro. On Start it plays the intro music, parses the "intro" JSON from Resources
 * and shows message 0. Each later ReadNextMessage call shows the next entry in the current
 * language, and after the seventh message it triggers the zoom-out and hides the tooltip.
 * NextMessage only fires the "Show" animation trigger, and SkipIntroScene triggers the zoom-out
 * straight away.
 */
using System;
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;

public class IntroSceneCanvas : MonoBehaviour
{
	[Serializable]
	public class UI
	{
		public Transform ToolTip;
		public Text Text;
		public Animator Animator;
		public Animator AnimatorZoomOut;
		public Transform Panel;
	}

	public UI ui;
	public AudioClip IntroMusic;

	public static IntroSceneCanvas Instance;

	private int _currentMessage = 0;
	private JSONNode _node;
	
	void OnEnable()
	{
		Instance = this;
	}

	void Start()
	{
		PlayIntroMusic();
		ReadIntroText();
		_currentMessage = 0;
		ReadNextMessage();
	}

	private void PlayIntroMusic()
	{
		if (Audio.Instance != null)
		{
			Audio.Instance.PlayMusic(IntroMusic, 2.0f, true);
		}
	}

	private void ReadIntroText()
	{
		string filePath = string.Format("Text/{0}", "intro");
		TextAsset fileText = Resources.Load<TextAsset>(filePath);
		_node = JSON.Parse(fileText.text);
	}

	public void NextMessage()
	{
    	ui.Animator.SetTrigger("Show");
	}
	
	public void ReadNextMessage()
	{
		string message = _node[_currentMessage]["text"][GameplayManager.Instance.Parameters.Language.ToString()].Value;
        ui.Text.text = message;

        _currentMessage++;

        // The counter is incremented before this check, so the check passes right after the
        // message at index 6 is shown.
        if (_currentMessage == 7)
        {
            ui.AnimatorZoomOut.SetTrigger("ZoomOut");
            ui.ToolTip.gameObject.SetActive(false);
        }
	}
	
	public void SkipIntroScene()
	{
		ui.AnimatorZoomOut.SetTrigger("ZoomOut");
	}

	public void LoadGameChoice()
	{
		Application.LoadLevel(Constant.GAME_CHOICE_SCENE);
	}
}
