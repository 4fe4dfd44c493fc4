/*
 * Runs one pending touch-targeted effect at a time. BeginCurrentEffect spawns the notify object
 * for the chosen effect, stores the callback and enables the component so that Update runs. Each
 * frame Update raycasts from the pointer onto the play field, maps the hit's texture coordinates
 * into ball space, draws a highlight there, and raycasts again to find a ball. When the press ends
 * over the play field, the callback fires on the ball under the pointer; if there is no ball, the
 * effect is cancelled. CancelEffect disables the component, so Update runs only while an effect is
 * pending.
 */
using UnityEngine;

public class MultiTouchEffect : MonoBehaviour 
{
	public enum TouchEffect
	{
		Bomb,
		Fire,
		Lightning
	}

	public delegate void BeginEffectCallback(BallDescriptor ball);

	/// <summary>
	/// Set in Start; until then Instance logs an error and returns null.
	/// </summary>
	private static MultiTouchEffect s_mteffect;

	public GameObject playField;
	public GameObject bombNotifyPrefab;
	public GameObject fireNotifyPrefab;
	public GameObject lightningNotifyPrefab;
	public GameObject currentNotify;
	public BeginEffectCallback currentEffectCallback;

	private bool lastMouseDownState;
	private bool activateAction;

	public static MultiTouchEffect Instance
	{
		get
		{
			if (!s_mteffect)
			{
				Utils.LogError("Drop Controller is null. It's not valid to call Instance yet.");
			}
			return s_mteffect;
		}
	}

	public bool IsEffectActive
	{
		get
		{
			if (this.enabled == false)
				return false;
			if (currentEffectCallback == null)
				return false;
			return true;
		}
	}

	void Start()
	{
		s_mteffect = this;
		// The component starts disabled with no effect pending.
		CancelEffect();
	}

	public void BeginCurrentEffect(TouchEffect fx, BeginEffectCallback effect)
	{
		// Any earlier notify object is destroyed first, so at most one exists at a time.
		CancelEffect();

		switch (fx)
		{
		case TouchEffect.Bomb :
			currentNotify = Instantiate(bombNotifyPrefab) as GameObject;
			break;
		case TouchEffect.Fire :
			currentNotify = Instantiate(fireNotifyPrefab) as GameObject;
			break;
		case TouchEffect.Lightning :
			currentNotify = Instantiate(lightningNotifyPrefab) as GameObject;
			break;
		}
		this.enabled = true;
		currentEffectCallback = effect;
		lastMouseDownState = Utils.IsMousePressed();
		// Cleared so a release needs at least one pressed frame over the play field first.
		activateAction = false;
	}

	public void CancelEffect()
	{
		if (currentNotify)
		{
			DestroyObject(currentNotify);
		}
		currentNotify = null;
		this.enabled = false;
		currentEffectCallback = null;
	}

	void Update()
	{
		Vector3 mPos = Utils.MouseWorldPos;
		mPos.z = -20.0f;
		Ray mRay = new Ray(mPos, Vector3.forward);

		RaycastHit[] hits = Physics.RaycastAll(mRay);
		bool inPlayfield = false;

		BallDescriptor desc = null;

		foreach (RaycastHit hit in hits)
		{
			if (hit.collider.gameObject == playField)
			{
				inPlayfield = true;
				// Texture coordinates are mapped linearly. For example, x of 0.5 gives 0 and x of
				// 0 gives -playAreaWidth, while y of 0.75 gives -18 + 36 * 0.75 = 9. Both results
				// are then divided by the renderer's scale.
				mPos.x = Mathf.Lerp(-DropController.Instance.playAreaWidth, DropController.Instance.playAreaWidth, hit.textureCoord.x);
				mPos.y = Mathf.Lerp(-18.0f, 18.0f, hit.textureCoord.y);
				Vector3 scaleVec = BallRenderer.Instance.gameObject.transform.localScale;
				mPos.x *= 1.0f / scaleVec.x;
				mPos.y *= 1.0f / scaleVec.y;

				mRay = new Ray(mPos, Vector3.forward);
				BallRenderer.Instance.DrawSprite(MarbleAtlas.ID.MARBLEHIGHLIGHT64, 
					mPos.x - 1.0f, mPos.y - 1.0f, 
					mPos.x + 1.0f, mPos.y + 1.0f);
			}
		}
		if (!inPlayfield)
		{
			// Leaving the play field drops the pressed state, so a release outside does nothing.
			activateAction = false;
			return;
		}

		hits = Physics.RaycastAll(mRay);
		foreach (RaycastHit hit in hits)
		{
			GameObject g = hit.collider.gameObject;
			desc = g.GetComponent(typeof(BallDescriptor)) as BallDescriptor;
			if (desc != null)
				break;
		}

		// This fires only on the frame the press ends, after a pressed frame over the play field;
		// the callback itself does not cancel the effect.
		if (activateAction && !Utils.IsMousePressed())
		{
			// if we let go.. then destroy
			if (desc == null)
			{
				CancelEffect();
			}
			else
			{
				if (currentEffectCallback != null)
					currentEffectCallback(desc);
			}
		}
		if (Utils.IsMousePressed())
		{
			activateAction = true;
		}
		else
		{
			activateAction = false;
		}
	}
}
