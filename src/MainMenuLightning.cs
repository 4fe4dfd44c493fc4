/*
 * Plays random lightning on the main menu by swapping the renderer's texture through a short flash
 * pattern and then playing a thunder sound. ChooseAnimationSequence clears the
 * MultiStateAnimation, picks one of four timed patterns that start after a random delay, queues
 * the texture-swap callbacks and the sound, and begins playback. Update picks a new pattern
 * whenever msa reports completion, so the flashes repeat for as long as the object lives.
 */
using UnityEngine;

public class MainMenuLightning : MonoBehaviour {
	
	public Texture mainTexture;
	public Texture flash1;
	public Texture flash2;
	public Texture flash3;
	public Texture flash4;
	public Texture flash5;
	public MultiStateAnimation msa;
	
	void SwapTexture( object o )
	{
		// The state arrives boxed as an object and must be an int. 0 restores mainTexture, 1 to 4
		// select flash2 to flash5, 5 selects flash1, and any other value leaves the texture
		// unchanged.
		int state = (int)o;
		switch( state )
		{
		case 0:
			GetComponent<Renderer>().material.mainTexture = mainTexture;
			break;
		case 1:
			GetComponent<Renderer>().material.mainTexture = flash2;
			break;
		case 2:
			GetComponent<Renderer>().material.mainTexture = flash3;
			break;
		case 3:
			GetComponent<Renderer>().material.mainTexture = flash4;
			break;
		case 4:
			GetComponent<Renderer>().material.mainTexture = flash5;
			break;
		case 5:
			GetComponent<Renderer>().material.mainTexture = flash1;
			break;
		}
	}
	
	void ChooseAnimationSequence()
	{
		float timeStep = 0.0f;
		msa.ResetAnimations();
		
		// The integer overload of Random.Range excludes its upper bound, so choice runs from 0 to
		// 3, one value for each case below.
		int choice = UnityEngine.Random.Range( 0, 4 );
		switch( choice )
		{
		case 0:
			// Example: a timeStep of 4.2 swaps textures at 4.2, 4.3 and 4.4, returns to
			// mainTexture at 4.5, and plays the thunder at 6.2.
			timeStep = UnityEngine.Random.Range( 3.0f, 7.0f );
			msa.AddAnimation( timeStep, new MSA_Callback( new EventCallback( SwapTexture ), 1 ) ); 
			msa.AddAnimation( timeStep + 0.1f, new MSA_Callback( new EventCallback( SwapTexture ), 2 ) ); 
			msa.AddAnimation( timeStep + 0.2f, new MSA_Callback( new EventCallback( SwapTexture ), 1 ) ); 
			msa.AddAnimation( timeStep + 0.3f, new MSA_Callback( new EventCallback( SwapTexture ), 0 ) ); 
			msa.AddAnimation( timeStep + 2.0f, new MSA_PlayAudio( GameAudio.SoundEffect.Lightning, 1.0f, AudioManager.AudioPriority.High ) ); 
			break;
		case 1:
			timeStep = UnityEngine.Random.Range( 5.0f, 9.0f );
			msa.AddAnimation( timeStep, new MSA_Callback( new EventCallback( SwapTexture ), 1 ) ); 
			msa.AddAnimation( timeStep + 0.2f, new MSA_Callback( new EventCallback( SwapTexture ), 2 ) ); 
			msa.AddAnimation( timeStep + 0.3f, new MSA_Callback( new EventCallback( SwapTexture ), 1 ) ); 
			msa.AddAnimation( timeStep + 0.4f, new MSA_Callback( new EventCallback( SwapTexture ), 2 ) ); 
			msa.AddAnimation( timeStep + 0.6f, new MSA_Callback( new EventCallback( SwapTexture ), 0 ) ); 
			msa.AddAnimation( timeStep + 1.0f, new MSA_PlayAudio( GameAudio.SoundEffect.Lightning, 1.0f, AudioManager.AudioPriority.High ) ); 
			break;
		case 2:
			timeStep = UnityEngine.Random.Range( 5.0f, 15.0f );
			msa.AddAnimation( timeStep, new MSA_Callback( new EventCallback( SwapTexture ), 1 ) ); 
			msa.AddAnimation( timeStep + 0.2f, new MSA_Callback( new EventCallback( SwapTexture ), 2 ) ); 
			msa.AddAnimation( timeStep + 0.3f, new MSA_Callback( new EventCallback( SwapTexture ), 5 ) ); 
			msa.AddAnimation( timeStep + 0.5f, new MSA_Callback( new EventCallback( SwapTexture ), 1 ) ); 
			msa.AddAnimation( timeStep + 0.6f, new MSA_Callback( new EventCallback( SwapTexture ), 2 ) ); 
			msa.AddAnimation( timeStep + 0.8f, new MSA_Callback( new EventCallback( SwapTexture ), 1 ) ); 
			msa.AddAnimation( timeStep + 1.0f, new MSA_Callback( new EventCallback( SwapTexture ), 0 ) ); 
			// Here the sound is queued at the same time as the return to mainTexture, rather than
			// after it.
			msa.AddAnimation( timeStep + 1.0f, new MSA_PlayAudio( GameAudio.SoundEffect.Lightning, 1.0f, AudioManager.AudioPriority.High ) ); 
			break;
		case 3:
			timeStep = UnityEngine.Random.Range( 5.0f, 15.0f );
			msa.AddAnimation( timeStep, new MSA_Callback( new EventCallback( SwapTexture ), 1 ) ); 
			msa.AddAnimation( timeStep + 0.2f, new MSA_Callback( new EventCallback( SwapTexture ), 2 ) ); 
			msa.AddAnimation( timeStep + 0.3f, new MSA_Callback( new EventCallback( SwapTexture ), 3 ) ); 
			msa.AddAnimation( timeStep + 0.5f, new MSA_Callback( new EventCallback( SwapTexture ), 4 ) ); 
			msa.AddAnimation( timeStep + 0.8f, new MSA_Callback( new EventCallback( SwapTexture ), 3 ) ); 
			msa.AddAnimation( timeStep + 1.0f, new MSA_Callback( new EventCallback( SwapTexture ), 2 ) ); 
			msa.AddAnimation( timeStep + 1.1f, new MSA_Callback( new EventCallback( SwapTexture ), 1 ) ); 
			msa.AddAnimation( timeStep + 1.2f, new MSA_Callback( new EventCallback( SwapTexture ), 0 ) ); 
			msa.AddAnimation( timeStep + 2.0f, new MSA_PlayAudio( GameAudio.SoundEffect.Lightning, 1.0f, AudioManager.AudioPriority.High ) ); 
			break;
		}
		
		msa.BeginAnimation();
	}
	
	// Use this for initialization
	void Start () {
		// Overwrites any value set in the inspector, so the MultiStateAnimation must sit on this
		// same GameObject.
		msa = GetComponent<MultiStateAnimation>();
		ChooseAnimationSequence();
	}
	
	// Update is called once per frame
	void Update () {
		// Polls every frame; a new sequence is chosen only after msa reports that the current one
		// is complete.
		if( msa.IsAnimationComplete )
		{
			ChooseAnimationSequence();
		}
	}
}
