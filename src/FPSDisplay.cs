using UnityEngine;
using UnityEngine.UI;

// Shows the frame rate in its text while the settings' Show FPS is on.
public class FPSDisplay : MonoBehaviour
{
    public static FPSDisplay instance;
    public Text fpsText;

    void Awake()
    {
        instance = this;
    }

    public void ShowFps(bool show)
    {
        fpsText.gameObject.SetActive(show);
    }

    void Update()
    {
        if (fpsText.gameObject.activeSelf)
        {
            fpsText.text = Mathf.RoundToInt(1f / Time.deltaTime) + " FPS";
        }
    }
}
