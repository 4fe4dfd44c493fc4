/*
 * Exposes the world positions of the power-area UI elements through a single scene instance
 * registered in Awake. Every position getter except TutorialPosition returns its element's
 * position moved one unit toward negative z. Anything placed there therefore sits in front of the
 * element. TutorialPosition returns the position unchanged.
 */
using UnityEngine;

public class PowerArea : MonoBehaviour
{
    public GameObject powerAreaObject;

    public GameObject hourglassObject;
	public GameObject fireObject;
	public GameObject bombObject;
	public GameObject lightningObject;
	public GameObject coinText;
	public GameObject scoreText;
    public GameObject provisionProgress;
    public GameObject tutorialPosition;

	/// <summary>
	/// Null until Awake runs.
	/// </summary>
	private static PowerArea s_PowerArea;

	public static PowerArea Instance
	{
		get
		{
			return s_PowerArea;
		}
	}

//-----------------------
	public Vector3 HourglassPosition
	{
		get
		{
			Vector3 pos = hourglassObject.transform.position;
			// The position is a struct copy, so lowering z does not move the element itself.
			pos.z--;
			return pos;
		}
	}

	public Vector3 FirePosition
	{
		get
		{
			Vector3 pos = fireObject.transform.position;
			pos.z--;
			return pos;
		}
	}

	public Vector3 LightningPosition
	{
		get
		{
			Vector3 pos = lightningObject.transform.position;
			pos.z--;
			return pos;
		}
	}

	public Vector3 BombPosition
	{
		get
		{
			Vector3 pos = bombObject.transform.position;
			pos.z--;
			return pos;
		}
	}

	public Vector3 PowerWheelPosition
	{
		get
		{
			Vector3 pos = powerAreaObject.transform.position;
			pos.z--;
			return pos;
		}
	}

	public Vector3 CoinTextPosition
	{
		get
		{
			Vector3 pos = coinText.transform.position;
			pos.z--;
			return pos;
		}
	}

	public Vector3 ScoreTextPosition
	{
		get
		{
			Vector3 pos = scoreText.transform.position;
			pos.z--;
			return pos;
		}
	}

    public Vector3 ProvisionProgressPosition
    {
        get
        {
            Vector3 pos = provisionProgress.transform.position;
            pos.z--;
            return pos;
        }
    }

    public Vector3 TutorialPosition
    {
        get
        {
            return tutorialPosition.transform.position;
        }
    }
    //-----------------------

    private void Awake()
    {
        // Awake runs before any Start, so other scripts can read Instance in their Start.
        s_PowerArea = this;
    }

}
