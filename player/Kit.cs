using UnityEngine;

// Builds scene objects as the editor holds them: named GameObjects with the game's components, blank art.
public static class Kit
{
    public const int GuiLayer = 8;

    // An empty object, placed at a local position under its parent.
    public static GameObject Obj(string name, GameObject parent, Vector3 localPos)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.parent = parent.transform;
        go.transform.localPosition = localPos;
        return go;
    }

    public static GameObject Obj(string name, GameObject parent = null)
    {
        return Obj(name, parent, Vector3.zero);
    }

    // A flat 1x1 quad mesh (blank art), scaled to size.
    public static Mesh QuadMesh()
    {
        Mesh mesh = new Mesh();
        mesh.vertices = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(0.5f, -0.5f, 0) };
        mesh.uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
        mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
        return mesh;
    }

    // A visible quad: MeshFilter, MeshRenderer with a blank material, optionally a box collider to be hit.
    public static GameObject Quad(string name, GameObject parent, Vector3 localPos, Vector2 size, int layer, bool collider)
    {
        GameObject go = Obj(name, parent, localPos);
        go.layer = layer;
        go.AddComponent<MeshFilter>().sharedMesh = QuadMesh();
        go.AddComponent<MeshRenderer>().sharedMaterial = new Material();
        go.transform.localScale = new Vector3(size.x, size.y, 1);
        if (collider)
            go.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0.1f);
        return go;
    }

    // A GUI button on the GUI layer with its PushButton class.
    public static T Button<T>(string name, GameObject parent, Vector3 localPos, Vector2 size) where T : PushButton
    {
        GameObject go = Quad(name, parent, localPos, size, GuiLayer, true);
        T button = go.AddComponent<T>();
        button.NormalMaterial = go.GetComponent<Renderer>().sharedMaterial;
        return button;
    }

    // A text object showing a localisation ID.
    public static LocalizeText Text(string name, GameObject parent, Vector3 localPos, string textID, int layer = GuiLayer)
    {
        GameObject go = Obj(name, parent, localPos);
        go.layer = layer;
        go.AddComponent<MeshFilter>();
        go.AddComponent<MeshRenderer>().sharedMaterial = new Material();
        // The ID is in place before the text wakes, as the editor's value is
        go.SetActive(false);
        LocalizeText text = go.AddComponent<LocalizeText>();
        text.textID = textID;
        go.SetActive(true);
        return text;
    }

    public static Camera Camera(string name, GameObject parent, Vector3 pos, bool orthographic, float size, int cullingMask, float depth)
    {
        GameObject go = Obj(name, parent, pos);
        Camera camera = go.AddComponent<Camera>();
        camera.orthographic = orthographic;
        camera.orthographicSize = size;
        camera.cullingMask = cullingMask;
        camera.depth = depth;
        return camera;
    }

    // A prefab: built once under its resource path and kept out of the scene, as Unity keeps prefab assets.
    public static GameObject Prefab(string path, System.Action<GameObject> build)
    {
        GameObject prefab = Resources.Load(path, typeof(GameObject)) as GameObject;
        if (prefab != null)
            return prefab;
        prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
        Engine.RegisterResource(path, prefab);
        build(prefab);
        return prefab;
    }
}
