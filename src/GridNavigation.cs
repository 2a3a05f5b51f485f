using UnityEngine;

/// <summary>
/// Empty component; it holds no navigation logic.
/// </summary>
public class GridNavigation : MonoBehaviour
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
