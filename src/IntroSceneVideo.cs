/*
 * Shows localized captions from the "introVideo" JSON, starting at entry 2 and moving one entry
 * forward per ReadNextMessage call. The file is parsed on the first call. A mouse click or the
 * held Validation button loads the game choice scene at any time.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using System;

public class IntroSceneVideo : MonoBehaviour
{
	public Text _text;
	private JSONNode _node;
	private int _currentMessage = 2;

	void Start()
	{

	}

	private void ReadIntroText()
	{
		string filePath = string.Format("Text/{0}", "introVideo");
		TextAsset fileText = Resources.Load<TextAsset>(filePath);
		_node = JSON.Parse(fileText.text);
	}
	
	public void ReadNextMessage()
	{
		if (_node == null)
			ReadIntroText();

		string message = _node[_currentMessage]["text"][GameplayManager.Instance.Parameters.Language.ToString()].Value;
		_text.text = message;

		_currentMessage++;
	}

    public void ClearMesssage()
    {
        _text.text = String.Empty;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetButton("Validation"))
        {
            LoadGame();
        }
    }
	
	public void LoadGame()
	{
		Application.LoadLevel(Constant.GAME_CHOICE_SCENE);
	}
}
