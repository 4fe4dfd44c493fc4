/*
 * Shows a marble set on the scoresheet by giving three image objects the a, b and c materials of
 * the chosen set. UnlockMarbles takes a zero-based set number from 0 to 7 and maps it to the
 * one-based material fields.
 */
using UnityEngine;

public class ScoresheetMarbles : MonoBehaviour
{
    public GameObject image1;
    public GameObject image2;
    public GameObject image3;
    
    /// <summary>
    /// Materials come in groups of three per set, numbered 1 to 8, and the letter selects which
    /// image shows each one.
    /// </summary>
    public Material marbles1a;
	public Material marbles1b;
	public Material marbles1c;
	public Material marbles2a;
	public Material marbles2b;
	public Material marbles2c;
	public Material marbles3a;
	public Material marbles3b;
	public Material marbles3c;
	public Material marbles4a;
	public Material marbles4b;
	public Material marbles4c;
	public Material marbles5a;
	public Material marbles5b;
	public Material marbles5c;
	public Material marbles6a;
	public Material marbles6b;
	public Material marbles6c;
	public Material marbles7a;
	public Material marbles7b;
	public Material marbles7c;
    public Material marbles8a;
    public Material marbles8b;
    public Material marbles8c;


    public void UnlockMarbles(int marbleSet)
    {
        // For example, marbleSet 3 assigns marbles4a, marbles4b and marbles4c to image1, image2
        // and image3. Any value outside 0 to 7 matches no case and leaves all three images as they
        // were.
        switch (marbleSet)
        {
			case 0: image1.GetComponent<Renderer>().material = marbles1a; image2.GetComponent<Renderer>().material = marbles1b; image3.GetComponent<Renderer>().material = marbles1c; break;
			case 1: image1.GetComponent<Renderer>().material = marbles2a; image2.GetComponent<Renderer>().material = marbles2b; image3.GetComponent<Renderer>().material = marbles2c; break;
			case 2: image1.GetComponent<Renderer>().material = marbles3a; image2.GetComponent<Renderer>().material = marbles3b; image3.GetComponent<Renderer>().material = marbles3c; break;
			case 3: image1.GetComponent<Renderer>().material = marbles4a; image2.GetComponent<Renderer>().material = marbles4b; image3.GetComponent<Renderer>().material = marbles4c; break;
			case 4: image1.GetComponent<Renderer>().material = marbles5a; image2.GetComponent<Renderer>().material = marbles5b; image3.GetComponent<Renderer>().material = marbles5c; break;
			case 5: image1.GetComponent<Renderer>().material = marbles6a; image2.GetComponent<Renderer>().material = marbles6b; image3.GetComponent<Renderer>().material = marbles6c; break;
			case 6: image1.GetComponent<Renderer>().material = marbles7a; image2.GetComponent<Renderer>().material = marbles7b; image3.GetComponent<Renderer>().material = marbles7c; break;
            case 7: image1.GetComponent<Renderer>().material = marbles8a; image2.GetComponent<Renderer>().material = marbles8b; image3.GetComponent<Renderer>().material = marbles8c; break;
        }

    }
}
