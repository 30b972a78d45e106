/*
 * Flips the target between active and inactive on each call.
 */
using UnityEngine;

public class ToggleGameObject : MonoBehaviour
{
	public GameObject target;

	public void toggleGameobject()
	{
		target.gameObject.SetActive(!target.gameObject.activeInHierarchy);
	}
}
