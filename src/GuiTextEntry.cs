/*
 * A single-line text field that keeps its contents in a StringBuilder, with an insertion cursor
 * `pos` into it. Typed characters arrive through KeyTyped and InputCharacter, which apply the
 * case, exclusion and length rules. KeyPressed handles editing keys, tab moves between linked
 * fields, and Enter or Escape fire their linked buttons. Update does work only while GuiManager's
 * TextFocus is this field. On device builds it also drives the touch keyboard, and it redraws the
 * CCText with FormattedText plus a blinking bar. Awake must run before any other member, since it
 * creates the builder.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;


public class GuiTextEntry : GuiObject
{	
	public bool forceLower = false;
	public bool forceUpper = false;

	public bool password = false;
	
	public bool hasInput = false;
	public int maxStringLength = 1024;
	public int maxStringVisible = 1024;

    /// <summary>
    /// Redraw request consumed by Update, separate from dirtyState, which InputCharacter sets and
    /// only outside callers clear through IsDirty.
    /// </summary>
    private bool dirty = true;

	public bool dirtyState = false;
	
	public bool promoCode = false;
	public int promoCodeDash = 4;

	System.Text.StringBuilder builder = null;	
	
	public string excludedCharacters = string.Empty;

	/// <summary>
	/// Cursor index into builder, kept within 0..builder.Length; new characters go in at this
	/// index.
	/// </summary>
	public int pos;
	
	public CCText text = null;
	
	
	public PushButton enterAutoPush;
	public PushButton escAutoPush;

	void Awake()
	{
		builder = new System.Text.StringBuilder( maxStringLength );
		
		if( promoCode )
		{
			// Promo mode replaces whatever excluded set was assigned with this fixed one.
			excludedCharacters = "01OI!@#$%^&*()_-+=[]{}<>,.\\|\"~`;:/?";
		}
		
		if( text == null )
            text = GetComponent<CCText>();
	}
	
	public void InputCharacter( char c )
	{
		
		if( forceLower )
			c = System.Char.ToLower(c);
		if( forceUpper ) 
			c = System.Char.ToUpper(c);
		
		// Excluded characters are checked after case forcing, so the comparison uses the forced
		// character.
		if( !string.IsNullOrEmpty( excludedCharacters ))
		{
			if( excludedCharacters.Contains( c.ToString() ) )
			{
				return;
			}
		}
		// Once full, further characters are dropped rather than replacing existing ones.
		if ( builder.Length >= maxStringLength )
		{
			return;
		}
		if( pos < builder.Length )
		{
		
			builder.Insert( pos, c );
		}
		else
		{
			builder.Append( c );
		}
		pos++;
		
		dirtyState = true;		
		
	}
	
	/// <summary>
	/// Forward delete removes the character at the cursor, so at the end of the text nothing is
	/// removed and the cursor stays put.
	/// </summary>
	public void DeleteCharacter()
	{
		if( builder.Length > 0 &&
			pos < builder.Length )
			builder.Remove( pos, 1 );
		
		pos = Mathf.Clamp( pos, 0, builder.Length );		
	}
	
	/// <summary>
	/// Example: text "abcd" with the cursor at 3 moves the cursor to 2, then removes 'c', leaving
	/// "abd".
	/// </summary>
	public void Backspace()
	{
		if( pos <= 0 )
			return;
		MoveCursor( -1 );
		DeleteCharacter();
	}
	
	public void MoveCursor( int dir )
	{
		pos = Mathf.Clamp( pos + dir, 0, builder.Length );
	}
	
	public bool IsDirty
	{
		get { return dirtyState; }
		set { dirtyState = value; }
	}
	
	public string Text
	{
		get { return builder.ToString(); }
		set { 	
			// Assigning Text replaces the whole contents and skips excludedCharacters, which is
			// why Update strips them from keyboard text before assigning.
			builder.Remove( 0, builder.Length );
			if ( forceLower )
				builder.Append( value.ToLower() );
			else if( forceUpper )
				builder.Append( value.ToUpper() );
			else
				builder.Append( value );
			// Over-long values are cut to maxStringLength, and the cursor is clamped so it can't
			// point past the new end.
			if( builder.Length > maxStringLength )
				builder.Length = maxStringLength;
			pos = Mathf.Clamp( pos, 0, builder.Length );
			if( text )
			    text.Text = builder.ToString();
		}
	}

	public string FormattedText
	{
		get 
		{				
			if( password )
			{	
				string masked = string.Empty;
				
				for( int i = 0; i < builder.Length; i++ )
				{
					masked += "*";
				}
				
				return masked;
			}
			else if( promoCode )
			{
				
				if( builder.Length == 0 )
					return string.Empty;
				
				int pos = 0;
				string s = string.Empty;
				
				// With promoCodeDash 4, "ABCDEFGHIJ" gives "ABCD-EFGH-IJ". An 8-character code
				// gives "ABCD-EFGH", because the loop test is strict, so no trailing dash appears.
				for(; pos + promoCodeDash < builder.Length; pos += promoCodeDash )
				{
					s += builder.ToString( pos, promoCodeDash );
					s += "-";
				}
				if( pos < builder.Length )
				{
					s += builder.ToString( pos, builder.Length - pos );
				}
				
				return s;				
			}
			else if ( builder.Length > maxStringVisible )
			{
				// Shows only the tail: 10 characters with maxStringVisible 6 returns the last 6.
				string crunched = builder.ToString();
				return crunched.Substring(builder.Length-maxStringVisible);
			}
			return builder.ToString();
		}
	}
	
	public string CursorBoundsText
	{
		get 
		{				
			if( password )
			{	
				string masked = string.Empty;
				
				for( int i = 0; i < pos; i++ )
				{
					masked += "*";
				}
				
				return masked;
			}
			
			// Returns the characters before the cursor, masked for passwords, without promo dashes
			// or tail truncation.
			return builder.ToString( 0, pos );
		}
	}

	public bool AcceptInput
	{
		get { return hasInput; }
		set { 
            hasInput = value;
            // Setting false does not release GuiManager's focus, so TabNext and TabPrev clear it
            // themselves.
            if ( hasInput )
                GuiManager.Instance.TextFocus = this;
        }
	}
	
	
	public override void OnInputRelease( bool releasedOverObject )
	{
		if ( releasedOverObject )
		{
			AcceptInput = true;
		}
		base.OnInputRelease( releasedOverObject );
	}
	
	TouchScreenKeyboard keyboard = null;	
	float blinkTime= 0.0f;
	bool blink = false;
	
	public GuiTextEntry tabNext;
	public GuiTextEntry tabPrev;
	
	void TabNext()
	{
		AcceptInput = false;
		
        GuiManager.Instance.TextFocus = null;
        
        // Redraws without the blink bar before focus moves away.
        text.Text = FormattedText;
		
		if( tabNext != null )
		{
			tabNext.AcceptInput = true;
		}
	}
	
	void TabPrev()
	{
		AcceptInput = false;
		GuiManager.Instance.TextFocus = null;	
		
		text.Text = FormattedText;
		if( tabPrev != null )
		{
			tabPrev.AcceptInput = true;
		}
	}	
	
	public override void KeyTyped( char c )
	{
		InputCharacter( c );
		// InputCharacter only sets dirtyState, so the redraw flag is raised here.
		dirty = true;
		base.KeyTyped( c );
	}
		
	public override void KeyPressed( KeyCode key, bool shift )
	{
		if( key == KeyCode.Tab )
		{
            if ( shift )
                TabPrev();
            else
                TabNext();
            dirty = true;
		}
		
		if( key == KeyCode.Delete )
		{
			DeleteCharacter();
            dirty = true;
		}
		
		if( key == KeyCode.Backspace )
		{
			Backspace();
            dirty = true;
		}
		if( key == KeyCode.Return ||
		   key == KeyCode.KeypadEnter )
		{
			if( enterAutoPush != null )
			{
				enterAutoPush.DoButtonAction();
			}
		}
		
		if( key == KeyCode.Escape )
		{
			if( escAutoPush != null )
			{
				escAutoPush.DoButtonAction();
			}
		}
		
		base.KeyPressed( key, shift );
	}
	
	void Update()
	{        
        if ( GuiManager.Instance.TextFocus != this )
            return;
        
        if ( !Utils.IsUnityEditor )
        {
		    // A finished touch keyboard commits its text, drops focus and fires the Enter button.
		    // The early return skips this frame's redraw.
		    if( keyboard != null && keyboard.done && !keyboard.wasCanceled )
		    {
                if (string.IsNullOrEmpty(excludedCharacters))
                {
                    Text = keyboard.text;
                }
                else
                {
                    string fixString = keyboard.text;
                    foreach( char c in excludedCharacters )
                    {
                        fixString = fixString.Replace(c.ToString(), string.Empty);
                    }
                    Text = fixString;
                }
                    
                hasInput = false;
                keyboard = null;
			    GuiManager.Instance.TextFocus = null;	
			    if( enterAutoPush != null )
			    {
				    enterAutoPush.DoButtonAction();
			    }
                return;
		    }
		    else if( keyboard != null && keyboard.wasCanceled )
		    {
                hasInput = false;
                keyboard = null;
			    GuiManager.Instance.TextFocus = null;
			    if( escAutoPush != null )
			    {
				    escAutoPush.DoButtonAction();
			    }
		    }
		    else if( Utils.IsMobileDevice && !TouchScreenKeyboard.visible )
		    {
			    // Reopens the keyboard whenever it is hidden on a mobile device while this field
			    // has focus, seeded with the current text.
			    keyboard = TouchScreenKeyboard.Open( Text, TouchScreenKeyboardType.ASCIICapable,
				    false, false, password, true );
		    }
        }

		// The blink flips every 0.75 seconds of level time, and each flip forces a redraw.
		if( Time.timeSinceLevelLoad > blinkTime )
		{
			blink = !blink;
			blinkTime = Time.timeSinceLevelLoad + 0.75f;
            dirty = true;
		}
		
		if ( dirty )
		{
			if( blink )
			{
				// The bar is appended after the whole formatted text, not at the cursor position.
				text.Text = FormattedText + "|";
			}
			else
			{
				text.Text = FormattedText;
			}	
            dirty = false;
		}
    }
}
