using UnityEngine;

/// <summary>
/// Empty component; attaching it adds no behaviour, since both Unity callbacks have no body.
/// </summary>
public class NewBehaviourScript : MonoBehaviour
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
