// Stand-in for the CCText text-mesh add-on (the game's modified copy): holds the text and its vertices, draws nothing,
// and calls the hooks that src/LocalizeText overrides.
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer)), ExecuteInEditMode]
public class CCText : MonoBehaviour
{
    public Vector3[] vertices = new Vector3[0];

    private string text = string.Empty;

    public string Text
    {
        get { return text; }
        set
        {
            text = value ?? string.Empty;
        }
    }

    public virtual void Initialize()
    {
    }

    public virtual void OnMonoBehaviorEnable()
    {
    }

    public virtual void OnMonoBehaviorDisable()
    {
    }

    void Start()
    {
        Initialize();
    }

    void OnEnable()
    {
        Initialize();
        OnMonoBehaviorEnable();
    }

    void OnDisable()
    {
        OnMonoBehaviorDisable();
    }
}
