/*
 * Shows or hides the window by activating or deactivating its own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class WhatsNewWindow : MonoBehaviour
{
    public void ShowWindow()
    {
        gameObject.SetActive(true);
    }

    public void HideWindow()
    {
        gameObject.SetActive(false);
    }

}
