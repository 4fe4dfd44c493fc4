using UnityEngine;

/** Base of a MonoBehaviour that exists once: Instance is the one in the scene, or a new object made to hold it. */
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T m_Instance = null;

    public static T Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType(typeof(T)) as T;
                if (m_Instance == null)
                {
                    m_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return m_Instance;
        }
    }

    void Awake()
    {
        if (m_Instance == null)
        {
            m_Instance = this as T;
        }
    }
}
