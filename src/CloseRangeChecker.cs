using UnityEngine;
using UnityEngine.Events;
public class CloseRangeChecker : MonoBehaviour 
{
    Transform myParent;
    public UnityEvent playerIsCloseEvent; 

  private void Awake()
    {
        myParent = transform.parent;
        
        transform.SetParent(null, true);
        gameObject.layer = 15; // change layer to trigger only;

    }

    private void Update()
    {
        if(myParent == null)
        {
            Destroy(gameObject);
        }
        else
        {
            transform.position = myParent.position;// keep parents position if parre becomes null, destroy this all component;
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 10) // on playerview layer
        {
            CharacterNetworkManager c = other.transform.root.GetComponent<CharacterNetworkManager>();
            
            if( c != null &&  !c.isMine && c.characterMovement.jetpackSettings.HasJetpack)// check only if the target has jetpack and is not your player;
            {
                playerIsCloseEvent.Invoke();
                Destroy(gameObject);
            }
        }
    }
}
