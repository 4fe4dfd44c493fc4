/*
 * Holds four viewport rectangles and a material as inspector data, with no behavior of its own.
 */
using UnityEngine;

public class AutoOrientViewport : MonoBehaviour
{
    public Rect portraitHD;
    public Rect landscapeHD;
    public Rect portraitIPhone;
    public Rect landscapeIPhone;
    public Material renderTargetMaterial;
}
