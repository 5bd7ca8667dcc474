/*
 * Turns experience into levels and ranks. Each level's cost is an animation curve sampled at
 * level/maxRankedLevels and scaled by lastMaxExp, and it stays at the curve's end value from
 * maxRankedLevels onward. Level and leftover experience come from paying these costs one by one.
 * Rank entries are chosen by their starting level.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RankAssigner
{
    public Sprite line;
    public Sprite original;
    public Sprite simple;
    public string rankName;
    public int atLevel;
}

[CreateAssetMenuAttribute(fileName = "ProgressInfoData", menuName = "ProgressInfo_scriptableObject", order = 1)]
public class ProgressionInfo_SO : ScriptableObject
{
    public int maxRankedLevels;
    public AnimationCurve expCurve;
    [Space]
    public List<RankAssigner> rankAssignerList;

    [Header("Warning : do not change this once released !")]
    public int lastMaxExp = 1000;

    /// <summary>
    /// Example: with maxRankedLevels 50, level 10 gives a ratio of 0.2; if the curve reads 0.3
    /// there and lastMaxExp is 1000, the cost is 300. The result is truncated to int.
    /// </summary>
    public int GetReqExpForLevel(int level)
    {
        float raio = 0;
        if (level >= maxRankedLevels)
        {
            raio = 1;
        }
        else
        {
            raio = (float)level / (float)maxRankedLevels;
        }

        float exp = expCurve.Evaluate(raio) * lastMaxExp;
        return (int)exp;
    }

    public int GetLevelByExp(int exp)
    {
        int level = 0;
        // Walks up from level 0, paying each next level's cost while it can. Example: with costs
        // 100 and 150 and 300 exp, the walk pays 100 (200 left, level 1), then 150 (50 left, level
        // 2), and stops. Every cost must be above zero, or the loop never ends.
        while(exp >= GetReqExpForLevel(level + 1))
        {
            exp -= GetReqExpForLevel(level + 1);
            level++;
        }

        return level;
    }

    public int GetRemenantExp(int exp)
    {
        int level = 0;
        // Same walk as GetLevelByExp, but it returns the experience left toward the next level: 50
        // in that example.
        while (exp >= GetReqExpForLevel(level + 1))
        {
            exp -= GetReqExpForLevel(level + 1);
            level++;
        }

        return exp;
    }

    public RankAssigner GetRankDetailsAtLevel(int level)
    {
        // Expects entries sorted by atLevel ascending and returns the last entry whose atLevel is
        // at or below level. If the first entry starts above level, i-1 is -1 and the indexer
        // throws.
        for (int i = 0; i < rankAssignerList.Count; i++)
        {
            if (rankAssignerList[i].atLevel > level)
            {
                return rankAssignerList[i - 1];
            }
        }

        return rankAssignerList[rankAssignerList.Count - 1];
    }

    public int GetRankIndexAtLevel(int level)
    {
        // Same search, but it returns the index; a level below the first entry's start gives -1
        // instead of throwing.
        for (int i = 0; i < rankAssignerList.Count; i++)
        {
            if (rankAssignerList[i].atLevel > level)
            {
                return i-1;
            }
        }

        return rankAssignerList.Count - 1;
    }
}
