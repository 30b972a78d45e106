/*
 * Fills one row of an adventure result list with a description, a value, an optional icon with a
 * count, and a warning marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdventureResultValueBar : MonoBehaviour {
  Image _image;
  Text _text;
  Image _warningIcon;
  Text _description;
  Text _value;

  void Start() {
    _image = transform.Find("Image").GetComponent<Image>();
    _text = _image.transform.Find("Text").GetComponent<Text>();
    _warningIcon = _image.transform.Find("WarningIcon").GetComponent<Image>();
    _description = transform.Find("Description").GetComponent<Text>();
    _value = transform.Find("Value").GetComponent<Text>();
  }

  /// <summary>
  /// Calls Start itself so the child references exist even when Init runs before Unity's own Start.
  /// It resets z to 0, and a quantity of -1 shows the icon without a count.
  /// </summary>
  public void Init(string resultText, string resultValue, Sprite resultIcon, int resultQuantity, bool showWarning) {
    Start();

    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);

    _description.text = resultText;
    _value.text = resultValue;
    if (resultIcon != null) {
      _image.sprite = resultIcon;
      if (resultQuantity != -1) {
        _text.gameObject.SetActive(true);
        _text.text = resultQuantity.ToString();
      } else {
        _text.gameObject.SetActive(false);
      }
    } else {
      _image.gameObject.SetActive(false);
    }
    _warningIcon.gameObject.SetActive(showWarning);
  }


  /// <summary>
  /// Detaching first takes the row out of its parent at once, since Unity destroys the object only
  /// at the end of the frame.
  /// </summary>
  public void Destroy() {
    transform.SetParent(null);
    gameObject.SetActive(false);
    Destroy(gameObject);
  }
}
