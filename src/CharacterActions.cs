/*
 * Turns the melee button into an attack for the owning player. The attack animates locally, is
 * announced through the network manager, and is then locked out for meleeInterval seconds. The
 * button is ignored while a throw is engaged or the player is dead.
 */
using CnControls;
using UnityEngine;

public class CharacterActions : MonoBehaviour
{

    public GameObject meleeWeaponPrefab;
    public float meleeInterval;

    private bool meleeWait;
    private ThrowItemManager throwItemManager;
    private CharacterNetworkManager characterNetworkManager;
    private CharacterAnimationManager characterAnimationManager;

    private void Update()
    {
        if (CnInputManager.GetButtonDown("melee"))
            _meeleAttackButton();
    }
    void Start()
    {
        throwItemManager = GetComponent<ThrowItemManager>();
        characterNetworkManager = GetComponent<CharacterNetworkManager>();
        characterAnimationManager = GetComponent<CharacterAnimationManager>();
    }

    public void _meeleAttackButton()
    {
        if (characterNetworkManager.isMine && !meleeWait && !throwItemManager.engaged && !characterNetworkManager.isDead)
            DoMeleeAttack();
    }

    void DoMeleeAttack()
    {
        characterAnimationManager.AnimateMeleeAttack(meleeWeaponPrefab);
        characterNetworkManager.CallMeleeAnimationRpc();
        meleeWait = true;
        // Invoke finds the method by its name string, so renaming EndMeleeWait would leave
        // meleeWait stuck at true.
        Invoke("EndMeleeWait", meleeInterval);
    }
    void EndMeleeWait()
    {
        meleeWait = false;
    }
}
