/*
 * Reveals a puzzle image piece by piece. Start makes the image fully transparent, tints the frame
 * image under every piece mask and makes finished pieces opaque, then uploads the result to a new
 * texture on the shared material. BeginPuzzleAnimation tints a piece's area of the image by its
 * mask and marks the piece as animating. RebuildTexture then raises that piece's alpha by
 * animateRate per second until it reaches one. Update rebuilds only while numAnimations is above
 * zero.
 */
using UnityEngine;

public class PuzzlePieceTexture : MonoBehaviour
{
	private static PuzzlePieceTexture s_PuzzleTex;

	public Texture2D imageTexture;
	public Texture2D[] texturePieces;
	public Texture2D frameImage;
	public float animateRate = 0.5f;

	private Color32[] imageBits;
	private Texture2D texture;
	private PuzzleAnimateState[] puzzleStates;
	private int numAnimations;

	public static PuzzlePieceTexture Instance
	{
		get
		{
			return s_PuzzleTex;
		}
	}

	/// <summary>
	/// Per-piece reveal state; pieceMask is read from the piece texture on first use and kept
	/// afterwards.
	/// </summary>
	private class PuzzleAnimateState
	{
		public int pieceIndex = 0;
		public bool isAnimating = false;
		public float alpha = 0;

		public Color32[] pieceMask;

		public PuzzleAnimateState(int index)
		{
			pieceIndex = index;
			isAnimating = false;
			alpha = 0;
		}
	}

	private void BuildFrameImage()
	{
		Color32[] fBits = frameImage.GetPixels32();
		
		for (int texIndex = 0; texIndex < texturePieces.Length; texIndex++)
		{
			if (texturePieces[texIndex] == null) continue;
			
			Color32[] bits = texturePieces[texIndex].GetPixels32();
			bool isDone = GameDB.Instance.IsPuzzlePieceDone(texIndex);
			for (int index = 0; index < fBits.Length; index++)
			{
				// Only pixels covered by the piece mask are changed.
				if (bits[index].a == 0) continue;
				if (isDone)
				{
					imageBits[index].a = 255;
				}
				
				// Multiplying two channels and shifting right by 8 divides the product by 256. For
				// example, 200 and 128 give 100.
				fBits[index].r = (byte)((fBits[index].r * bits[index].r) >> 8);
				fBits[index].g = (byte)((fBits[index].g * bits[index].g) >> 8);
				fBits[index].b = (byte)((fBits[index].b * bits[index].b) >> 8);
				
			}
		}
		
		frameImage.SetPixels32(fBits);
		frameImage.Apply();
	}

	public void BeginPuzzleAnimation(int index)
	{
		Utils.Log("Begin Puzzle animation: " + index);
		if (puzzleStates[index].pieceMask == null)
		{
			puzzleStates[index].pieceMask = texturePieces[index].GetPixels32();
		}
		puzzleStates[index].isAnimating = true;
		numAnimations++;
		Utils.Log("Filling bits: " + imageBits.Length);
		for (int i = 0; i < imageBits.Length; i++)
		{
			if (puzzleStates[index].pieceMask[i].a == 0) continue;

			imageBits[i].r = (byte)((imageBits[i].r * puzzleStates[index].pieceMask[i].r) >> 8);
			imageBits[i].g = (byte)((imageBits[i].g * puzzleStates[index].pieceMask[i].g) >> 8);
			imageBits[i].b = (byte)((imageBits[i].b * puzzleStates[index].pieceMask[i].b) >> 8);
		}
	}

	private void RebuildTexture()
	{
		for (int puzzle = 0; puzzle < puzzleStates.Length; puzzle++)
		{
			if (puzzleStates[puzzle].isAnimating == false) continue;
	
			// Alpha grows linearly; with animateRate 0.5, a piece fades in over two seconds.
			puzzleStates[puzzle].alpha += animateRate * Time.deltaTime;
			if (puzzleStates[puzzle].alpha >= 1.0f)
			{
				puzzleStates[puzzle].alpha = 1.0f;
				puzzleStates[puzzle].isAnimating = false;
				numAnimations--;
			}

			float a = puzzleStates[puzzle].alpha;
			for (int i = 0; i < imageBits.Length; i++)
			{
				if (puzzleStates[puzzle].pieceMask[i].a == 0) continue;

				// Alpha is scaled by the mask's own alpha, so soft mask edges stay soft.
				imageBits[i].a = (byte)(a * puzzleStates[puzzle].pieceMask[i].a);
			}
		}

		texture.SetPixels32(imageBits);
		texture.Apply();
	}

	void Start()
	{
		s_PuzzleTex = this;

		// There are twelve states, so any index passed to BeginPuzzleAnimation must be below
		// twelve and must have a piece texture.
		puzzleStates = new PuzzleAnimateState[12];
		for (int i = 0; i < puzzleStates.Length; i++)
		{
			puzzleStates[i] = new PuzzleAnimateState(i);
		}

		imageBits = imageTexture.GetPixels32();
		for (int i = 0; i < imageBits.Length; i++)
		{
			imageBits[i].a = 0;
		}

		// now populate this texture
		texture = new Texture2D(imageTexture.width, imageTexture.height, TextureFormat.ARGB32, false);	
		BuildFrameImage();
		// Uploads once so the texture is filled before any animation starts.
		RebuildTexture();

		GetComponent<Renderer>().sharedMaterial.mainTexture = texture;
		
		numAnimations = 0;
	}

	void Update()
	{
		if (numAnimations == 0) return;
		
		RebuildTexture();
	}
}
