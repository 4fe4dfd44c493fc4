using UnityEngine;

/** Sits at the centre of the screen and opens dialogs there. */
public class CenterDialogController : MonoBehaviour
{
    static private CenterDialogController s_Instance;

    static public CenterDialogController Instance
    {
        get
        {
            return s_Instance;
        }
    }

    /** Creates the dialog prefab as a child of this object, at its centre. */
    public GameObject Instantiate(GameObject prefab)
    {
        return Utils.InstantiateAsChild(prefab, Vector3.zero, gameObject);
    }

    void OnEnable()
    {
        s_Instance = this;
    }

    void OnDisable()
    {
        if (s_Instance == this)
        {
            s_Instance = null;
        }
    }
}
