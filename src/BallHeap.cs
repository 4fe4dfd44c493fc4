/*
 * Pools ball objects through the Heap base class. CreateItem makes each pooled item: it copies the
 * ball prefab, numbers it and deactivates it, then returns its BallDescriptor. The used balls can
 * be read as an array or visited through a callback.
 */
using UnityEngine;

public class BallHeap : Heap {
    public GameObject ballObject;
    public GameObject editorBallParent;
    /// <summary>
    /// Shared counter; each created ball takes its current value, starting at 0.
    /// </summary>
    private int index = 0;

    public delegate void EnumBalls(BallDescriptor desc);

    public override object CreateItem()
    {
        GameObject newObject = (GameObject)MonoBehaviour.Instantiate(ballObject, Vector3.zero, Quaternion.identity);
        if (!newObject)
            return null;
		
		// Nesting under the parent happens only in the editor and only when a parent is assigned.
		if (Application.isEditor && editorBallParent)
		{
			newObject.transform.parent = editorBallParent.transform;
		}
        BallDescriptor desc = newObject.GetComponent(typeof(BallDescriptor)) as BallDescriptor;
        desc.BallIndex = index;
        ++index;
        // The name uses the already incremented counter, so BallIndex 0 is named "Inactive ball:
        // 1".
        newObject.name = "Inactive ball: " + index;

        newObject.SetActive(false);

        return desc;
    }

    public BallDescriptor Alloc()
    {
        return base.Alloc() as BallDescriptor;
    }

    public int GetNumUsedBalls()
    {
        return this.UsedList.Count;
    }

    public BallDescriptor[] UsedBallList
    {
        get
        {
            List.Element[] allElements = UsedList.GetElementArray();
            BallDescriptor[] retval = new BallDescriptor[allElements.Length];
            for (int i = 0; i < allElements.Length; ++i)
            {
                Heap.HeapElement elem = allElements[i] as Heap.HeapElement;
                // Non-HeapElement entries leave null slots, so the array matches the used count
                // but may hold nulls.
                if (elem != null)
                    retval[i] = elem.data as BallDescriptor;
            }
            return retval;
        }
    }

    public void EnumerateUsedBalls(EnumBalls callback)
    {
        // If the reset fails, the callback is never called.
        if (!UsedList.ResetEnumeration())
            return;
        while (UsedList.NextEnumeration())
        {
            Heap.HeapElement elem = UsedList.GetCurrentEnumeration() as Heap.HeapElement;
            if (elem == null)
                continue;
            BallDescriptor desc = elem.data as BallDescriptor;
            // Unity's bool check skips null or destroyed descriptors.
            if (desc)
            {
                callback(desc);
            }
        }
    }
}
