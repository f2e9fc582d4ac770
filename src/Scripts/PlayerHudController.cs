/*
 * In Awake, caches the root UI element of the UIDocument on the first ScreenUIHolder found.
 */
using UnityEngine;
using UnityEngine.UIElements;

public class PlayerHudController : MonoBehaviour
{
    public VisualElement rootVisualElement;

    void Awake()
    {
        rootVisualElement = GameObject.FindObjectOfType<ScreenUIHolder>().GetComponent<UIDocument>().rootVisualElement;
    }
}
