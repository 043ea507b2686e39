using UnityEngine;

public class iron_mace : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Throws if this object has no Animator component.
        gameObject.GetComponent<Animator>().SetBool("start", false);
    }
}
