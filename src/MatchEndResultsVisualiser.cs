/*
 * Shows the end-of-match results: stat texts and experience lines from the last match, then an
 * experience bar that counts the earned experience one point at a time from the old total.
 * _VisualiseResults fills the texts and the starting bar at once, then a coroutine reveals the
 * window, the stats and the bar in steps before the counting loop starts. The loop pauses while
 * the static waitForRankViewed flag is set; it is set on a rank change and cleared by the rank
 * upgrade window's OK button. Update smooths the bar toward the loop's current fill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MatchEndResultsVisualiser : MonoBehaviour
{
    /// <summary>
    /// Static so that RankUpgradeWindow can release the paused count without a reference to this
    /// object.
    /// </summary>
    public static bool waitForRankViewed = false;

    public ProgressionInfo_SO progressionData;
    public RankUpgradeWindow rankUpgradeWindow;

    [Space]
    public GameObject matchResultWindow;

    public GameObject textStats;
    public GameObject progressBarHolder;

    [Space]
    public Image rankImage;

    public Text levelAndRankName;
    public Text currentExpVsTotalExp;
    public Image expBarFiller;

    [Space]
    public GameObject scoreMultiplierTxt;

    [Space]
    public Text kills;

    public Text score;
    public Text deaths;
    public Text matchCompleted;
    public Text nailedIt;

    [Space]
    public Text killsExp;

    public Text scoreExp;
    public Text matchCompletedExp;
    public Text nailedItExp;

    [Space]
    public GameObject nailedItMainTextObj;

    [Space]
    public Text totalExpEarned;

    [Space]
    public float expCountInterval = 0.1f;
    [Space]
    public float progressBarShowUpTime = 3;


    /// <summary>
    /// Experience counted so far within the current level; Update divides it by totalFill to get
    /// the bar's target.
    /// </summary>
    int fill;

    int totalFill = 1;
    int currentRank;

    float shouldFillAmt;

    /// <summary>
    /// Set once counting starts and not cleared afterwards, so Update keeps easing the bar toward
    /// the final value.
    /// </summary>
    bool doingVisualCalc = false;

    public void _VisualiseResults()
    {
        SetLastMatchInfo();
        SetLevelAndExpBar();
        StartCoroutine(MatchResultsAnimSequence());
    }

    /// <summary>
    /// With the default progressBarShowUpTime of 3, counting starts about 3.95 seconds after the
    /// call.
    /// </summary>
    IEnumerator MatchResultsAnimSequence()
    {
        yield return new WaitForSeconds(0.25f);
        matchResultWindow.SetActive(true);

        yield return new WaitForSeconds(0.2f);
        textStats.SetActive(true);

        yield return new WaitForSeconds(progressBarShowUpTime);
        progressBarHolder.SetActive(true);

        yield return new WaitForSeconds(0.5f);
        StartVisualCalculation();
    }

    void SetLastMatchInfo()
    {
        kills.text = InfoContainer.lastMatchStats.kills.ToString();
        deaths.text = InfoContainer.lastMatchStats.deaths.ToString();

        // Score is kills minus deaths, so 7 kills and 4 deaths give 3; a score of 0 or less hides
        // the multiplier text.
        int s = (InfoContainer.lastMatchStats.kills - InfoContainer.lastMatchStats.deaths);
        score.text = s.ToString();

        if(s <= 0)
        {
            scoreMultiplierTxt.gameObject.SetActive(false);
        }

        if (InfoContainer.lastMatchStats.kills > 0)
        {
            killsExp.text = "+ " + (InfoContainer.lastMatchStats.kills * MatchStats.killsExpMultiplier).ToString() + " Exp";
        }else
        {
            killsExp.text = string.Empty;
        }

        // Score experience is listed only for a positive score, which matches the hidden
        // multiplier text.
        if (InfoContainer.lastMatchStats.kills > InfoContainer.lastMatchStats.deaths)
        {
            scoreExp.text = "+ " + ((InfoContainer.lastMatchStats.kills - InfoContainer.lastMatchStats.deaths) * MatchStats.scoreExpMultiplier).ToString() + " Exp";
        }else
        {
            scoreExp.text = string.Empty;
        }

        if (InfoContainer.lastMatchStats.completed)
        {
            matchCompleted.text = "Yes";
            matchCompletedExp.text = "+ " + MatchStats.matchCompleteExp + " Exp";
        }
        else
        {
            matchCompleted.text = "No";
            matchCompletedExp.text = string.Empty;
        }

        if (InfoContainer.lastMatchStats.winner)
        {
            nailedIt.text = "Yuss !";
            nailedItExp.text = "+ " + MatchStats.matchWinExp + " Exp";
        }
        else
        {
            // On a loss the whole win row is hidden rather than having its texts cleared.
            nailedItMainTextObj.SetActive(false);
        }


        totalExpEarned.text = MatchStats.CalculateExpGained(InfoContainer.lastMatchStats).ToString();

        
    }

    void SetLevelAndExpBar()
    {
        int expEarned = InfoContainer.currentExp - InfoContainer.lastExp;

        // The bar starts at the level reached before this match, using lastExp rather than
        // currentExp.
        int currentLevel = progressionData.GetLevelByExp(InfoContainer.lastExp);
        int currentRemenantExp = progressionData.GetRemenantExp(InfoContainer.lastExp);

        int expForNextLevel = progressionData.GetReqExpForLevel(currentLevel + 1);

        rankImage.sprite = progressionData.GetRankDetailsAtLevel(currentLevel).simple;
        levelAndRankName.text = "Level " + currentLevel + ", " + progressionData.GetRankDetailsAtLevel(currentLevel).rankName;
        currentExpVsTotalExp.text = "exp : " + currentRemenantExp + " / " + expForNextLevel;
        // Fraction of the way into the current level, e.g. 30 of 120 gives 0.25; this also seeds
        // shouldFillAmt.
        expBarFiller.fillAmount = (float)currentRemenantExp / (float)expForNextLevel;

        shouldFillAmt = expBarFiller.fillAmount;


    }

    void StartVisualCalculation()
    {
        doingVisualCalc = true;
        StartCoroutine(VisualCalculationLoop());
    }

    IEnumerator VisualCalculationLoop()
    {
        // Counts from lastExp toward currentExp; nothing is counted if currentExp is not greater
        // than lastExp.
        int expEarned = InfoContainer.currentExp - InfoContainer.lastExp;

        int currentLevel = progressionData.GetLevelByExp(InfoContainer.lastExp);
        int currentRemenantExp = progressionData.GetRemenantExp(InfoContainer.lastExp);

        int expForNextLevel = progressionData.GetReqExpForLevel(currentLevel + 1);

        fill = currentRemenantExp;
        totalFill = expForNextLevel;

        currentRank = progressionData.GetRankIndexAtLevel(currentLevel);

        Debug.Log(expEarned);

        // Each pass adds one point. With 98 of 100 and 5 earned, fill goes to 99, then reaches 100
        // and resets to 0 with the level raised, then goes to 1, 2 and 3, so the bar ends at 3 of
        // the next level's requirement.
        while (expEarned > 0)
        {
            expEarned -= 1;

            fill += 1;
            // On reaching the requirement the bar restarts at 0 for the next level; rank changes
            // are checked only at these level boundaries.
            if (fill >= expForNextLevel)
            {
                fill = 0;
                currentLevel += 1;
                expForNextLevel = progressionData.GetReqExpForLevel(currentLevel + 1);
                totalFill = expForNextLevel;
                expBarFiller.fillAmount = 0;

                // Compares the rank at the new level with the tracked rank, then shows the level
                // just left beside the new level; the count pauses below until the window is
                // dismissed.
                if (progressionData.GetRankIndexAtLevel(currentLevel) > currentRank)
                {
                    rankUpgradeWindow.SetData(currentLevel - 1, currentLevel);
                    rankUpgradeWindow.ShowWindow();
                    waitForRankViewed = true;
                    currentRank += 1;
                }
            }
            
            rankImage.sprite = progressionData.GetRankDetailsAtLevel(currentLevel).simple;
            levelAndRankName.text = "Level " + currentLevel + ", " + progressionData.GetRankDetailsAtLevel(currentLevel).rankName;
            currentExpVsTotalExp.text = "exp : " + fill + " / " + expForNextLevel;

            // Polls every 0.1 seconds while the rank window is open; RankUpgradeWindow._OkButton
            // is what clears the flag.
            while(waitForRankViewed)
            {
                yield return new WaitForSeconds(0.1f);
            }

            // expCountInterval sets the pace: at 0.1 seconds per point, 50 points take about 5
            // seconds.
            yield return new WaitForSeconds(expCountInterval);

        }

        

    }

    // Update is called once per frame
    void Update()
    {
        if(doingVisualCalc)
        {
            // Lerping by Time.deltaTime * 20 closes about a third of the remaining gap per frame
            // at 60 fps, so the bar trails the count slightly.
            shouldFillAmt = (float)fill / (float)totalFill;
            expBarFiller.fillAmount = Mathf.Lerp(expBarFiller.fillAmount, shouldFillAmt, Time.deltaTime * 20);
        }
    }
}
