/*
 * Destroys its own GameObject on wake unless isActive is cleared.
 */
using UnityEngine;

public class DestroyOnLoad : MonoBehaviour {
    public bool isActive = true;

    void Awake()
    {
        if(isActive)
            Destroy( gameObject );
    }
}
