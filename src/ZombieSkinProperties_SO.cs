/*
 * Asset holding the male and female zombie part sets. Each set lists head, body and legs
 * transforms, and its count getters give the range ZombieAttributesManager draws random indexes
 * from.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ZombieGender
{
    public List<Transform> heads;
    public List<Transform> bodies;
    public List<Transform> Legs;

    /// <summary>
    /// Each count getter returns its list's size; an unassigned list throws here.
    /// </summary>
    public int GetHeadCount()
    {
        return heads.Count;
    }
    public int GetBodyCount()
    {
        return bodies.Count;
    }
    public int GetLegsCount()
    {
        return Legs.Count;
    }
}

[CreateAssetMenuAttribute(fileName = "ZombieSkinPropData", menuName = "ZombieSkinProperties_scriptableObject", order = 1)]
public class ZombieSkinProperties_SO : ScriptableObject
{
    public ZombieGender zombieMale;
    public ZombieGender zombieFemale;
}
