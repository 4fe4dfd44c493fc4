using UnityEngine;

public class SpeakerImage : MonoBehaviour
{
    public Texture2D mrsVanTassel;
    public Texture2D writerBoy;

    // Use this for initialization
    void Start()
    {
    }
}
