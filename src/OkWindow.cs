/*
 * A reusable message popup with either a single OK button or two custom buttons. Callers set the
 * text, can switch to two-button mode with labels, and attach their own click listeners.
 * RefreshWindow strips all listeners and restores the single OK layout whenever the window is
 * shown, hidden or disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class OkWindow : MonoBehaviour
{
    public Text msgText;
    public Button okButton;
    public Button button_1;
    public Button button_2;

    private void OnDisable()
    {
        RefreshWindow();
    }

    public void SetText(string text)
    {
        msgText.text = text;
    }

    public void _Ok_Button()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Because the refresh runs after activating, callers must set listeners and button mode after
    /// ShowWindow, or they are cleared.
    /// </summary>
    public void ShowWindow()
    {
        gameObject.SetActive(true);
        RefreshWindow();
    }

    public void HideWindow()
    {
        gameObject.SetActive(false);
        RefreshWindow();
    }

    public void EnableOtherButtons(string button1Txt, string button2Txt)
    {
        okButton.gameObject.SetActive(false);
        button_1.gameObject.SetActive(true);
        button_2.gameObject.SetActive(true);

        // Each button's label is expected to be its third child.
        button_1.transform.GetChild(2).GetComponent<Text>().text = button1Txt;
        button_2.transform.GetChild(2).GetComponent<Text>().text = button2Txt;
    }

    void RefreshWindow()
    {
        okButton.onClick.RemoveAllListeners();
        button_1.onClick.RemoveAllListeners();
        button_2.onClick.RemoveAllListeners();

        okButton.gameObject.SetActive(true);
        button_1.gameObject.SetActive(false);
        button_2.gameObject.SetActive(false);
    }
}
