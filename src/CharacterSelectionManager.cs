/*
 * Lets a player cycle through head, body and color choices for a character preview, and keeps each
 * choice in PlayerPrefs under the keys head, body and color. Start restores the saved indices and
 * applies them through the attributes manager. Each Next/Prev method wraps its index around the
 * matching list in the properties asset, applies it, then saves it. UpdateMyPlayerSkin reads the
 * local Photon player's custom properties instead, and applies team rather than color when teams
 * are enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelectionManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, not Awake, so it only points at this object once this component's Start
    /// has run.
    /// </summary>
    public static CharacterSelectionManager instance;

    public CharacterProperties_SO characterProperties_SO;

    public CharacterAttributesManager characterAttributesManager;

    /// <summary>
    /// Indices into the heads, bodies and skinColors lists of the properties asset; the Next/Prev
    /// methods keep each one within its list.
    /// </summary>
    int headIndex;
    int bodyIndex;
    int colorIndex;

    // Start is called before the first frame update
    void Start()
    {
        instance = this;

        // The default of 0 picks the first entry when nothing has been saved yet.
        headIndex = PlayerPrefs.GetInt("head", 0);
        bodyIndex = PlayerPrefs.GetInt("body", 0);
        colorIndex = PlayerPrefs.GetInt("color", 0);

        characterAttributesManager.SetHeadType(headIndex);
        characterAttributesManager.SetBodyType(bodyIndex);
        characterAttributesManager.SetCharacterColor(colorIndex);
    }

    public void _NextHead()
    {
        // Wraps forward: with 4 heads, index 3 goes back to 0.
        if(headIndex < characterProperties_SO.heads.Count - 1)
        {
            headIndex += 1;
        }
        else
        {
            headIndex = 0;
        }

        characterAttributesManager.SetHeadType(headIndex);

        PlayerPrefs.SetInt("head", headIndex);
    }

    public void _PrevHead()
    {
        if (headIndex > 0)
        {
            headIndex -= 1;
        }
        else
        {
            // Wraps backward: index 0 goes to the last index, which is 3 with 4 heads.
            headIndex = characterProperties_SO.heads.Count - 1;
        }

        characterAttributesManager.SetHeadType(headIndex);
        PlayerPrefs.SetInt("head", headIndex);
    }

    public void _NextBody()
    {
        if (bodyIndex < characterProperties_SO.bodies.Count - 1)
        {
            bodyIndex += 1;
        }
        else
        {
            bodyIndex = 0;
        }

        characterAttributesManager.SetBodyType(bodyIndex);
        PlayerPrefs.SetInt("body", bodyIndex);
    }

    public void _PrevBody()
    {
        if (bodyIndex > 0)
        {
            bodyIndex -= 1;
        }
        else
        {
            bodyIndex = characterProperties_SO.bodies.Count - 1;
        }

        characterAttributesManager.SetBodyType(bodyIndex);
        PlayerPrefs.SetInt("body", bodyIndex);
    }

    public void _NextColor()
    {
        if (colorIndex < characterProperties_SO.skinColors.Count - 1)
        {
            colorIndex += 1;
        }
        else
        {
            colorIndex = 0;
        }

        characterAttributesManager.SetCharacterColor(colorIndex);
        PlayerPrefs.SetInt("color", colorIndex);
    }

    public void _PrevColor()
    {
        if (colorIndex > 0)
        {
            colorIndex -= 1;
        }
        else
        {
            colorIndex = characterProperties_SO.skinColors.Count - 1;
        }

        characterAttributesManager.SetCharacterColor(colorIndex);
        PlayerPrefs.SetInt("color", colorIndex);
    }

    public void UpdateMyPlayerSkin()
    {
        // The local player's properties must already hold int values for these keys before this is
        // called, because each value is cast straight to int.
        characterAttributesManager.SetHeadType((int)Photon.Pun.PhotonNetwork.LocalPlayer.CustomProperties["head"]);
        characterAttributesManager.SetBodyType((int)Photon.Pun.PhotonNetwork.LocalPlayer.CustomProperties["body"]);

        // With teams enabled the team index is applied in place of the personal color, so color is
        // not applied in that case.
        if(TeamManager.teamsEnabled)
        {
            characterAttributesManager.SetCharacterTeam((int)Photon.Pun.PhotonNetwork.LocalPlayer.CustomProperties["team"]);
        }
        else
        {
            characterAttributesManager.SetCharacterColor((int)Photon.Pun.PhotonNetwork.LocalPlayer.CustomProperties["color"]);
        }
    }

    


}
