using UnityEngine;


public class JarTopper : MonoBehaviour
{
	public float Y = 2.0f;// Default height for the plus, may be passed as a parameter from other scripts.
	
	/// <summary>
	/// Tops up the jar by releasing any ball in the jar higher than the provided height
	/// </summary>
	public static void TopTheJar(float Y)
	{
		BallDescriptor[] balls = GameObject.FindObjectsOfType<BallDescriptor>();

		BallRenderer br = GameObject.FindObjectOfType<BallRenderer>();

		foreach( BallDescriptor ball in balls)
		{
			// Only balls on layer 0, Unity's Default layer, are released; balls on other layers
			// stay whatever their height.
			if (ball.gameObject.layer == 0 )
			{
				if (ball.transform.position.y > Y)
				{
					br.FreeBall(ball);
				}
			}
		}
	}

	void Update()
	{
		TopTheJar(Y);
	}
}
