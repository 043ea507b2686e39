using UnityEngine;

public class on_exit : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Unity calls this before the application quits.
    /// </summary>
    private void OnApplicationQuit()
    {

    }
}
