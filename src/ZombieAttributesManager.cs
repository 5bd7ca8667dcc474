/*
 * Builds a random zombie look by turning on one head, one body and one legs child under
 * skinTransform. The gender field picks the male or female set from ZombieSkinProperties_SO. Each
 * set lists transforms whose sibling index is used as a child index under skinTransform, so those
 * transforms and skinTransform's children must share one child order. Each Set method first turns
 * off every listed part of its kind, then turns on the chosen one. A look is picked at Awake and
 * again whenever N is pressed.
 */
using UnityEngine;
using Photon.Pun;

public class ZombieAttributesManager : MonoBehaviour
{
    public ZombieSkinProperties_SO zombieSkinProperties_SO;
    public Transform skinTransform;
    public int gender = 0;

    private void Update()
    {
        // Pressing N rerolls all three parts, not just one.
        if(Input.GetKeyDown(KeyCode.N))
        {
            SelectRandomAvatar();
        }
    }

    private void Awake()
    {
        // The look is chosen in Awake, using the gender value set in the inspector.
        SelectRandomAvatar();
    }

    void SelectRandomAvatar()
    {
        if (gender == 0)
        {
            // The integer Random.Range excludes the max, so each index is a valid list position;
            // an empty list gives 0, and the lookup in the Set method throws.
            SetHeadType(Random.Range(0, zombieSkinProperties_SO.zombieMale.GetHeadCount()));
            SetBodyType(Random.Range(0, zombieSkinProperties_SO.zombieMale.GetBodyCount()));
            SetLegsType(Random.Range(0, zombieSkinProperties_SO.zombieMale.GetLegsCount()));
        }
        else
        {
            SetHeadType(Random.Range(0, zombieSkinProperties_SO.zombieFemale.GetHeadCount()));
            SetBodyType(Random.Range(0, zombieSkinProperties_SO.zombieFemale.GetBodyCount()));
            SetLegsType(Random.Range(0, zombieSkinProperties_SO.zombieFemale.GetLegsCount()));
        }
    }

    /// <summary>
    /// index selects from the gender's heads list, and the chosen transform is used only for its
    /// sibling index. Example: if heads[2] is the fifth child of its parent, child 4 of
    /// skinTransform is turned on.
    /// </summary>
    public void SetHeadType(int index)
    {
        // Clearing first leaves the new head as the only active one among the listed heads.
        ClearHeads();
        int child = 0;

        // gender 0 means the male set; any other value uses the female set.
        if (gender == 0)
        {
            child = zombieSkinProperties_SO.zombieMale.heads[index].transform.GetSiblingIndex();
        }
        else
        {
            child = zombieSkinProperties_SO.zombieFemale.heads[index].transform.GetSiblingIndex();
        }

        skinTransform.GetChild(child).gameObject.SetActive(true);
    }

    /// <summary>
    /// Same steps as SetHeadType, applied to the bodies list.
    /// </summary>
    public void SetBodyType(int index)
    {
        ClearBodies();
        int child = 0;

        if (gender == 0)
        {
            child = zombieSkinProperties_SO.zombieMale.bodies[index].transform.GetSiblingIndex();
        }
        else
        {
            child = zombieSkinProperties_SO.zombieFemale.bodies[index].transform.GetSiblingIndex();
        }

        skinTransform.GetChild(child).gameObject.SetActive(true);
    }

    /// <summary>
    /// Same steps as SetHeadType, applied to the Legs list.
    /// </summary>
    public void SetLegsType(int index)
    {
        ClearLegs();

        int child = 0;

        if (gender == 0)
        {
            child = zombieSkinProperties_SO.zombieMale.Legs[index].transform.GetSiblingIndex();
        }
        else
        {
            child = zombieSkinProperties_SO.zombieFemale.Legs[index].transform.GetSiblingIndex();
        }

        skinTransform.GetChild(child).gameObject.SetActive(true);
    }

    /// <summary>
    /// Turns off the skinTransform child at each listed head's sibling index. Only the list for the
    /// current gender is cleared, so changing gender between calls leaves the other set's parts
    /// active.
    /// </summary>
    void ClearHeads()
    {
        if (gender == 0)
        {
            foreach (Transform t in zombieSkinProperties_SO.zombieMale.heads)
            {
                skinTransform.GetChild(t.GetSiblingIndex()).gameObject.SetActive(false);
            }
        }
        else
        {
            foreach (Transform t in zombieSkinProperties_SO.zombieFemale.heads)
            {
                skinTransform.GetChild(t.GetSiblingIndex()).gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Same clearing as ClearHeads, over the bodies list for the current gender.
    /// </summary>
    void ClearBodies()
    {
        if (gender == 0)
        {
            foreach (Transform t in zombieSkinProperties_SO.zombieMale.bodies)
            {
                skinTransform.GetChild(t.GetSiblingIndex()).gameObject.SetActive(false);
            }
        }
        else
        {
            foreach (Transform t in zombieSkinProperties_SO.zombieFemale.bodies)
            {
                skinTransform.GetChild(t.GetSiblingIndex()).gameObject.SetActive(false);
            }
        }   
    }
    /// <summary>
    /// Same clearing as ClearHeads, over the Legs list for the current gender.
    /// </summary>
    void ClearLegs()
    {
        if (gender == 0)
        {
            foreach (Transform t in zombieSkinProperties_SO.zombieMale.Legs)
            {
                skinTransform.GetChild(t.GetSiblingIndex()).gameObject.SetActive(false);
            }
        }
        else
        {
            foreach (Transform t in zombieSkinProperties_SO.zombieFemale.Legs)
            {
                skinTransform.GetChild(t.GetSiblingIndex()).gameObject.SetActive(false);
            }
        }
    }
}
