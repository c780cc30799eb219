/*
 * On Start, when IsActive is set, destroys target (this object if none is assigned), or else
 * optionally unparents it at its world position and keeps it across scene loads.
 */
using UnityEngine;

public class OnLoad : MonoBehaviour {

    public GameObject target;

    public bool DoNotDestroyOnLoad;

    public bool UnparentOnLoad;

    public bool DestroyOnLoad;

    public bool IsActive = true;

    // Use this for initialization
    void Start () {
        if (null == target)
        {
            target = this.gameObject;
        }

        if (IsActive)
        {
            if (this.DestroyOnLoad == true)
            {
                GameObject.Destroy(target);
                // Returning here skips the other flags, so DestroyOnLoad wins over them.
                return;
            }

            if (UnparentOnLoad == true)
            {
                target.transform.SetParent(null, true);
            }    

            if (DoNotDestroyOnLoad == true)
            {
                GameObject.DontDestroyOnLoad(target);
            }
        }     
    }
}
