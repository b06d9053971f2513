using UnityEngine;

/// <summary>
/// This component does nothing; both methods are empty.
/// </summary>
public class InGameInfo : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


}
