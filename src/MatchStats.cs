/*
 * Per-match tally of kills, deaths, completion and win. Static helpers turn the tally into
 * experience points and add it to the stored lifetime totals through ZPlayerPrefs.
 * SaveMatchProgress also leaves the previous and new experience, plus the match stats, in
 * InfoContainer.
 */
using UnityEngine;
using UnityEngine.Networking;

[System.Serializable]
public class MatchStats
{
    public int kills;
    public int deaths;

    public bool completed;
    public bool winner;

    public const int killsExpMultiplier = 5;
    public const int scoreExpMultiplier = 10;

    public const int matchCompleteExp = 50;
    public const int matchWinExp = 100;

    public void Reset()
    {
        kills = 0;
        deaths = 0;
        completed = false;
        winner = false;
    }

    /// <summary>
    /// Example: 6 kills, 2 deaths, completed, not the winner: 6*5=30, plus (6-2)*10=40, plus 50,
    /// for 120. Deaths only shrink the kill-difference bonus, which never goes below zero.
    /// </summary>
    public static int CalculateExpGained(MatchStats matchStats)
    {
        int expGained = 0;
        expGained += matchStats.kills * killsExpMultiplier;
        if(matchStats.kills > matchStats.deaths)
            expGained += (matchStats.kills - matchStats.deaths) * scoreExpMultiplier;
        if(matchStats.completed)
            expGained += matchCompleteExp;
        if(matchStats.winner)
            expGained += matchWinExp;

        return expGained;
    }

    public static void SaveMatchProgress(MatchStats matchStats)
    {
        // Each total is read with a default of 0 and then increased, so the first save starts from
        // zero. Every call counts as one played match.
        ZPlayerPrefs.SetInt("totalKills", ZPlayerPrefs.GetInt("totalKills", 0, true) + matchStats.kills);
        ZPlayerPrefs.SetInt("totalDeaths", ZPlayerPrefs.GetInt("totalDeaths", 0, true) + matchStats.deaths);

        ZPlayerPrefs.SetInt("totalPlayed", ZPlayerPrefs.GetInt("totalPlayed", 0, true) + 1);
        ZPlayerPrefs.SetInt("totalWon", ZPlayerPrefs.GetInt("totalWon", 0, true) + (matchStats.winner ? 1 : 0));

        int currExp = ZPlayerPrefs.GetInt("currExp", 0, true);
        
        // lastExp keeps the value from before this match's gain is added.
        ZPlayerPrefs.SetInt("lastExp", currExp);

        // for animating last Vs new exp;
        InfoContainer.lastMatchStats = matchStats;
        InfoContainer.lastExp = currExp;

        int expGained = CalculateExpGained(matchStats);

        // New experience is the stored value plus this match's gain, e.g. 400 stored plus 120
        // gained gives 520.
        currExp += expGained;
        InfoContainer.currentExp = currExp;

        Debug.Log("Exp Gained : " + expGained);
        Debug.Log("Curr Exp : " + currExp);

        ZPlayerPrefs.SetInt("currExp", currExp);
        // A single Save follows all the Set calls.
        ZPlayerPrefs.Save();
    }
}
