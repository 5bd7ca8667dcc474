/*
 * Holds serializable references to the scoreboard's UI objects, plus a plain record of one
 * scoreboard row's player values.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ScoreBoard
{
    public GameObject mainContainerObject;
    public GameObject listItemPrefab;
    public Transform listHolder;
    public Text ScoreBoardHeading;
    public GameObject TeamNamesHolder;
    public Animator TeamNameAnimator;
    public GameObject tieIcon;
    public Text score_t0;
    public Text score_t1;
}

public class ScoreBoardEntry
{
    public Transform reference;
    public int UID;
    public string name;
    public int kills;
    public int deaths;
    public int lives;
    public int team;
}
