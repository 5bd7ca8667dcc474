/*
 * Sets the character's look from integer choices. For head and body, it hides every listed option
 * and shows the child of skinTransform whose sibling index matches the chosen template in
 * characterProperties_SO. Colour and team replace the material on every skinned mesh child. The
 * templates' sibling indices must therefore line up with skinTransform's children.
 */
using UnityEngine;

public class CharacterAttributesManager : MonoBehaviour
{
    public CharacterProperties_SO characterProperties_SO;

    public Transform skinTransform;
    public void SetHeadType(int index)
    {
        ClearHeads();
        // index must be within heads, or the lookup throws. Only the template's position is used,
        // never the template itself.
        int headIndex = characterProperties_SO.heads[index].transform.GetSiblingIndex();
        skinTransform.GetChild(headIndex).gameObject.SetActive(true);

    }

    public void SetBodyType(int index)
    {
        ClearBodies();
        int bodyIndex = characterProperties_SO.bodies[index].transform.GetSiblingIndex();
        skinTransform.GetChild(bodyIndex).gameObject.SetActive(true);
    }

    public void SetCharacterColor(int index)
    {
        // Starts at 1, so the first child is never recoloured, even if it has a
        // SkinnedMeshRenderer.
        for (int i = 1; i < skinTransform.childCount; i++)
        {
            SkinnedMeshRenderer skinnedMesh = skinTransform.GetChild(i).GetComponent<SkinnedMeshRenderer>();
            if (skinnedMesh != null)
                skinnedMesh.material = characterProperties_SO.skinColors[index];
        }
    }

    public void SetCharacterTeam(int index)
    {
        for (int i = 1; i < skinTransform.childCount; i++)
        {
            SkinnedMeshRenderer skinnedMesh = skinTransform.GetChild(i).GetComponent<SkinnedMeshRenderer>();
            if (skinnedMesh != null)
                skinnedMesh.material = characterProperties_SO.teamColors[index].teamColorMaterial;
        }
    }

    private void ClearHeads()
    {
        foreach (Transform head in characterProperties_SO.heads)
        {
            skinTransform.GetChild(head.GetSiblingIndex()).gameObject.SetActive(false);
        }
    }

    private void ClearBodies()
    {
        foreach (Transform body in characterProperties_SO.bodies)
        {
            skinTransform.GetChild(body.GetSiblingIndex()).gameObject.SetActive(false);
        }
    }
}
