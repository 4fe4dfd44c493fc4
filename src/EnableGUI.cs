/*
 * Copies the flag into the GUI manager each frame, when one exists.
 */
using UnityEngine;

public class EnableGUI : MonoBehaviour 
{
	public bool guiEnabledState = true;
	void Update () 
	{
		if(GuiManager.Instance)
		{
			GuiManager.Instance.GuiEnabled = guiEnabledState;
		}
	}
}
