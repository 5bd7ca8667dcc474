/*
 * Caches whichever Button, Dropdown and InputField components are on this object; any that are
 * missing stay null.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIaudioAssigner : MonoBehaviour
{
    Button button;
    Dropdown dropdown;
    InputField inputField;

    private void Awake()
    {
        button = GetComponent<Button>();
        dropdown = GetComponent<Dropdown>();
        inputField = GetComponent<InputField>();
    }
    
    void PlayAudio()
    {
    }
}
