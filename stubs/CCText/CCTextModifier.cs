// Stand-in for the CCText add-on's modifier base: changes a text's vertices after it is built.
using UnityEngine;

public abstract class CCTextModifier : ScriptableObject
{
    public abstract void Modify(CCText text);
}
