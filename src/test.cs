/*
 * Clears every stored PlayerPrefs key whenever this component's object awakes.
 */
using UnityEngine;

public class test : MonoBehaviour
{


    private void Awake()
    {
        PlayerPrefs.DeleteAll();
    }
}
