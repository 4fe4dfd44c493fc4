/*
 * Swaps one material slot on this object's renderer as a linked GuiObject reports hover and press
 * changes, using the normal, hover and pressed materials. Start subscribes all four handlers, so
 * nothing changes unless obj is assigned. A release goes back to the hover material, not the
 * normal one.
 */
using UnityEngine;


public class GuiObjUpdater : MonoBehaviour
{
	public Material normal;
	public Material hover;
	public Material pressed;
	public GuiObject obj;
	/// <summary>
	/// Slot to replace. Any nonzero value must be below the renderer's material count, or the array
	/// write throws.
	/// </summary>
	public int materialID = 0;	

	void HoverStart()
	{		
		if( hover != null )
		{
			// Slot 0 is set through sharedMaterial, which fills the first slot without making a
			// per-renderer material copy.
			if( materialID == 0 )
				gameObject.GetComponent<Renderer>().sharedMaterial = hover;
			else
			{
	            // Renderer.materials returns an array copy, so the edited array must be assigned
	            // back before the change shows.
	            Material[] materials = gameObject.GetComponent<Renderer>().materials;
	            materials[materialID] = hover;
	            gameObject.GetComponent<Renderer>().materials = materials;
			}
		}
	}

	
	void HoverEnd()
	{
		if( normal != null )
		{
			if( materialID == 0 )
				gameObject.GetComponent<Renderer>().sharedMaterial = normal;
			else
			{
	            Material[] materials = gameObject.GetComponent<Renderer>().materials;
	            materials[materialID] = normal;
	            gameObject.GetComponent<Renderer>().materials = materials;				
			}
		}
	}

	
	void PressedEvent()
	{
		if( pressed != null )
		{
			if( materialID == 0 )
				gameObject.GetComponent<Renderer>().sharedMaterial = pressed;
			else
			{
	            Material[] materials = gameObject.GetComponent<Renderer>().materials;
	            materials[materialID] = pressed;
	            gameObject.GetComponent<Renderer>().materials = materials;				
			}
		}
	}
	
	
	void ReleasedEvent()
	{
		if( hover != null )
		{
			if( materialID == 0 )
				gameObject.GetComponent<Renderer>().sharedMaterial = hover;
			else
			{
	            Material[] materials = gameObject.GetComponent<Renderer>().materials;
	            materials[materialID] = hover;
	            gameObject.GetComponent<Renderer>().materials = materials;				
			}
		}
	}	
	
	void Start()
	{
		if( obj == null )
		{
			Debug.LogError("GuiObjUpdader " + Utils.GameObjectPath(gameObject) + " not configured properly");
			return;
		}
		
		obj.HoverEndEvent 		+= HoverEnd;
		obj.HoverStartEvent 	+= HoverStart;
		obj.PressedEvent 		+= PressedEvent;
		obj.ReleasedEvent		+= ReleasedEvent;
	}


}
