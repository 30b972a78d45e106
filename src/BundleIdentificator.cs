/*
 * Holds a bundle identifier string and publishes the most recently started instance through a
 * static field.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BundleIdentificator : MonoBehaviour {

	public string bundleIdentifier = string.Empty;

	public static BundleIdentificator Instance = null; 
	// Use this for initialization
	void Start () {
		Instance = this;
	}
}
