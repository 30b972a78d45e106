/*
 * Passes ReadNextMessage on to the intro canvas's static instance.
 */
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;

public class IntroTooltip : MonoBehaviour
{
	public void ReadNextMessage()
	{
		IntroSceneCanvas.Instance.ReadNextMessage();
	}
}
