using UnityEngine;

/// <summary>
/// Component with empty Start and Update bodies, so attaching it adds no behaviour.
/// </summary>
public class TruckLoadStation : MonoBehaviour {

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
