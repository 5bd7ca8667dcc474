/*
 * Asset listing character appearance options: head and body transforms, skin materials, and team
 * entries that pair a team name with a color material.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TeamDefiner
{
    public string teamName;
    public Material teamColorMaterial;
}

[CreateAssetMenuAttribute(fileName = "CharacterPropData", menuName = "CharacterProperties_scriptableObject", order = 1)]
public class CharacterProperties_SO : ScriptableObject
{
    public List<Transform> heads;
    public List<Transform> bodies;
    public List<Material> skinColors;
    public List<TeamDefiner> teamColors;
}
