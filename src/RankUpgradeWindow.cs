/*
 * Popup shown when the match results count reaches a new rank, displaying the previous and new
 * rank images and names. Its inner container appears half a second after the window opens. The OK
 * button hides the window and releases the results count paused on
 * MatchEndResultsVisualiser.waitForRankViewed.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankUpgradeWindow : MonoBehaviour
{
    public GameObject rankUpgradeWindowObject;
    public GameObject mainContainerObject;

    public ProgressionInfo_SO progressionData;

    public Image prevRankImg;
    public Image currRankImg;

    public Text prevRankName;
    public Text currRankName;

    private void Awake()
    {
        mainContainerObject.SetActive(false);
    }

    public void SetData(int prevLevel, int currLevel)
    {
        RankAssigner rP = progressionData.GetRankDetailsAtLevel(prevLevel);
        RankAssigner rC = progressionData.GetRankDetailsAtLevel(currLevel);

        prevRankImg.sprite = rP.simple;
        currRankImg.sprite = rC.simple;

        prevRankName.text = rP.rankName;
        currRankName.text = rC.rankName;
    }

    public void ShowWindow()
    {
        rankUpgradeWindowObject.SetActive(true);
        // Invoke finds the method by its name string, so renaming EnablecontainerObj also requires
        // changing this string.
        Invoke("EnablecontainerObj", 0.5f);
    }

    public void HideWindow()
    {
        rankUpgradeWindowObject.SetActive(false);
    }

    void EnablecontainerObj()
    {
        mainContainerObject.SetActive(true);
    }

    public void _OkButton()
    {
        HideWindow();
        MatchEndResultsVisualiser.waitForRankViewed = false;
    }

}
