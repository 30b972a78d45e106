/*
 * Declares an intro-scene component that has no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class IntroScene : MonoBehaviour
{
}
