/*
 * Downloads a text file from url at start, splits it into lines and shows one random line as a
 * tip; if the download fails, the tip text is left unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TipsManager : MonoBehaviour
{

    public string url;

    public Text tipText;

    public string[] allTips;

    public string AllTipsString = "hello";

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(GetTextFromWWW());
    }

    IEnumerator GetTextFromWWW()
    {
        WWW www = new WWW(url);

        yield return www;

        

        if (www.error != null)
        {
            Debug.Log("Ooops, something went wrong...");
        }
        else
        {
            AllTipsString = www.text;

            allTips = DivideStringToLines(AllTipsString);

            // Random.Range with int arguments excludes the maximum, so the index stays within the
            // array.
            tipText.text = "Tip : " + allTips[UnityEngine.Random.Range(0, allTips.Length)];
        }

       
    }

    string[] DivideStringToLines(string str)
    {
        // Splits on Windows, old Mac and Unix line endings, and dropping empty entries skips blank
        // lines.
        return str.Split(new string[] { "\r\n", "\r", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
    }
}
