/*
 * At start, enables the assigned component only in an easy game. It disables the component
 * otherwise, including when no GameplayManager exists.
 */
using UnityEngine;

public class EnableOnEasy : MonoBehaviour
{
    public Behaviour compo;

    void Start()
    {
        bool isEasy = false;
        if (GameplayManager.Instance != null && GameplayManager.Instance.Parameters.EasyGame) isEasy = true;
        
        if (compo) compo.enabled = isEasy;
    }
}
