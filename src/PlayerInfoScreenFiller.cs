/*
 * Fills the player-info screen from stored totals. Start first loads experience and the counters
 * from ZPlayerPrefs, writing the experience into the shared InfoContainer.currentExp. It then
 * derives level, rank and bar progress from that value. The order matters because
 * SetLevelAndExpBar reads only the static value.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfoScreenFiller : MonoBehaviour
{
    public ProgressionInfo_SO progressionData;

    [Space]
    public Image rankImage;
    public Text levelAndRankName;
    public Text currentExpVsTotalExp;
    public Image expBarFiller;

    [Space]
    public Text kills;
    public Text deaths;
    public Text matchesPlayed;
    public Text nailedIt;

    // Start is called before the first frame update
    void Start()
    {
        LoadExp();
        SetLevelAndExpBar();
    }

    void LoadExp()
    {
        InfoContainer.currentExp = ZPlayerPrefs.GetInt("currExp", 0);
        kills.text = ZPlayerPrefs.GetInt("totalKills", 0).ToString();
        deaths.text = ZPlayerPrefs.GetInt("totalDeaths", 0).ToString();
        matchesPlayed.text = ZPlayerPrefs.GetInt("totalPlayed", 0).ToString();
        nailedIt.text = ZPlayerPrefs.GetInt("totalWon", 0).ToString();
    }

    void SetLevelAndExpBar()
    {
        int level = progressionData.GetLevelByExp(InfoContainer.currentExp);
        int remenantExp = progressionData.GetRemenantExp(InfoContainer.currentExp);
        int requiredExp = progressionData.GetReqExpForLevel(level + 1);

        rankImage.sprite = progressionData.GetRankDetailsAtLevel(level).simple;
        levelAndRankName.text = "Level " + level + ", " + progressionData.GetRankDetailsAtLevel(level).rankName;
        currentExpVsTotalExp.text = "exp : " + remenantExp + " / " + requiredExp;
        // The fill is the ratio of the two exp figures: for example, 30 of 120 gives 0.25; if
        // requiredExp were zero, the float division would give infinity or NaN.
        expBarFiller.fillAmount = (float)remenantExp/(float)requiredExp;
    }
}
