/*
 * Drifts a RawImage's UV rectangle around an ellipse to animate a nebula; Start replaces any
 * inspector values with random factors.
 */
using UnityEngine;
using UnityEngine.UI;

public class Nebula : MonoBehaviour {
    private RawImage _image;
    public float Factor1;
    public float Factor2;
    public float Factor3;

	// Use this for initialization
	void Start () {
		_image = GetComponent<RawImage>();
        Factor1 = Dice.Range(30f, 100f) * (Dice.value > 0.5f ? 1 : -1);
        Factor2 = Dice.Range(30f, 100f) * (Dice.value > 0.5f ? 1 : -1);
        Factor3 = Dice.Range(2f, 5f);
    }
	
	// Update is called once per frame
	void Update () {
		// The offset stays within 1/30 of the texture, since Factor1 and Factor2 are at least 30
		// in size.
		float x = Mathf.Cos(Time.time / Factor3) / Factor1;
		float y = Mathf.Sin(Time.time / Factor3) / Factor2;

		_image.uvRect = new Rect (x, y, 1 - x, 1 - y);
	}
}
