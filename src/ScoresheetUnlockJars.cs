/*
 * Keeps only the chosen jar by destroying every other jarList entry, so an out-of-range index
 * destroys all of them.
 */
using UnityEngine;

public class ScoresheetUnlockJars : MonoBehaviour
{
    public GameObject[] jarList;

    public void SelectJar( int index )
    {
        Utils.Log("Unlock jar: " + index);
        for (int i = 0; i < jarList.Length; ++i)
        {
            if (index != i)
            {
                Utils.DestroyObject(ref jarList[i]);
            }
        }
    }
}
