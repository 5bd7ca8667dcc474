/*
 * Each call of UpdateScreenAlpha moves the alpha of all listed images and texts one step toward
 * shouldVisible at fadeSpeed per second. It switches the container on while fading in and off once
 * fully transparent, and rewrites messageText as the message plus an animated dot suffix.
 * StartWithThisScreen skips the fade and shows the screen at full alpha at once. isVisible records
 * whether a full fade-in was reached and decides whether the screen is fading in or out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class OverlayScreen
{
    public float fadeSpeed;
    public string message;
    public Text messageText;
    public GameObject mainContainerObject;
    public List<Image> images;
    public List<Text> texts;
    [HideInInspector]
    public bool shouldVisible;
    bool isVisible;
    float currentAlpha;
    public bool showDots = true;
    string dotString = ".";
    float dotTimer;


    public void UpdateScreenAlpha()
    {
        if (!isVisible)
        {
            if (shouldVisible)
            {
                FadeToScreen();
            }
            else if (currentAlpha > 0)
            {
                isVisible = true;       // partly faded in: fades out like a visible screen
                FadeToTransparent();
            }
        }
        else
        {
            if (!shouldVisible)
            {
                FadeToTransparent();
            }
        }

        if (messageText != null)
        {
            if (showDots)
            {
                // dotTimer counts up to 3 seconds and then resets, giving one, two and three dots
                // for each second of the cycle.
                if (dotTimer < 3.0f)
                {
                    dotTimer += Time.deltaTime;
                }
                else
                {
                    dotTimer = 0;
                }

                if (dotTimer < 1.0f)
                {
                    dotString = ".";
                }
                else if (dotTimer < 2.0f)
                {
                    dotString = "..";
                }
                else if (dotTimer < 3.0f)
                {
                    dotString = "...";
                }
            }
            else
            {
                dotString = string.Empty;
            }
            messageText.text = message + dotString;
        }
    }

    public void StartWithThisScreen()
    {
        Debug.Log(mainContainerObject.name);
        mainContainerObject.SetActive(true);
        currentAlpha = 1.0f;
        shouldVisible = true;
        isVisible = true;
        SetAlpha();
    }

    void FadeToScreen()
    {
        mainContainerObject.SetActive(true);
        // The alpha can pass 1 by one step; the next call sets it to 1 and marks the screen
        // visible.
        if (currentAlpha < 1.0f)
        {
            currentAlpha += Time.deltaTime * fadeSpeed;
        }
        else
        {
            currentAlpha = 1.0f;
            isVisible = true;
        }
        SetAlpha();
    }

    void FadeToTransparent()
    {
        // The alpha can likewise dip below 0 for one frame before it is set to 0 and the container
        // is deactivated.
        if (currentAlpha > 0.0f)
        {
            currentAlpha -= Time.deltaTime * fadeSpeed;
        }
        else
        {
            currentAlpha = 0;
            isVisible = false;
            mainContainerObject.SetActive(false);
        }
        SetAlpha();
    }

    void SetAlpha()
    {
        // Only alpha changes; each graphic keeps its own red, green and blue.
        foreach (Image img in images)
        {
            img.color = new Color(img.color.r, img.color.g, img.color.b, currentAlpha);
        }
        foreach (Text text in texts)
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, currentAlpha);
        }
    }
}
