using UnityEngine;

public class InitialScene : MonoBehaviour
{
    public string nextLevelName;

    // Start is called before the first frame update
    void Start()
    {
        Application.LoadLevel(nextLevelName);
    }
}
