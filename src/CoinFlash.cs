/// <summary>
/// Coin flash when the player gains Wallet points.
/// </summary>
using UnityEngine;

public class CoinFlash : MonoBehaviour
{
	public GameObject flashPrefab;
	public GameObject[] flashLocations;
	int coinCount = 0;
	
	void Start()
	{
		coinCount = GameState.Coins;
	}
	
	// Update is called once per frame
	void Update()
	{
		if( coinCount == GameState.Coins || flashPrefab == null )
			return;
		
		coinCount = GameState.Coins;
		
		int idx = UnityEngine.Random.Range( 0, flashLocations.Length );
		
		Instantiate( flashPrefab, flashLocations[ idx ].transform.position , Quaternion.identity );
	}
}
