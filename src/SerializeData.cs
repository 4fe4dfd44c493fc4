/*
 * Writes values into one flat text record, each followed by a '|' separator, and reads them back
 * with a cursor in the same order. Strings escape backslash and separator with a backslash;
 * numbers use the default formatting of the builder and Convert. Numeric reads that fail to parse
 * return 0 but still move past the field.
 */
using UnityEngine;
using System.Text;

public class SerializeData 
{
	int index = 0;
	char separator = '|';
	char escape = '\\';
	StringBuilder sb = new StringBuilder( 1024 );

	public SerializeData() { }

	public SerializeData( string s )
	{ sb.Append( s ); } 

	public override string ToString()
	{
		return sb.ToString();
	}

	/// <summary>
	/// Counts separators while skipping escaped characters: raw "a\|b|c|" holds 2 items.
	/// </summary>
	public int GetNumItems()
	{
		int count = 0;
		for( int j = 0; j < sb.Length; j++ )
			if( sb[j] == escape )
				j++;
			else if( sb[j] == separator )
				count++;
		return count;
	}

	/// <summary>
	/// Raw length of the field at index, up to the next unescaped separator; an escape and its
	/// following character count as 2, so "a\|b|" gives 4.
	/// </summary>
	public int len()
	{
		int rv = 0;
		int left = sb.Length;
		int i = index;
		while( i < left )
		{
			if( sb[i] == separator )
				break;
			if( sb[i] == escape && i + 1 < left )
			{
				rv++;
				i++;
			}
			rv++;
			i++;
		}

		return rv;
	}

	public int GetInt()
	{
		int length = len();
		int start = index;
		index += length;
		// Steps over the separator so index lands on the next field.
		index++;
		
		try
		{
			return System.Convert.ToInt32( sb.ToString( start, length ) );
		}
		catch { }
		return 0;
	}

	public float GetFloat()
	{
		int length = len();
		int start = index;
		index += length;
		index++;

		try
		{
			return (float)System.Convert.ToDouble(  sb.ToString( start, length ) );
		}
		catch { }
		return 0;
	}

	public bool GetBool()
	{
		// A bool is one character plus its separator, hence the step of 2.
		bool res = sb[index] == 't';
		index += 2;
		return res;
	}

	public string GetString()
	{
		int length = len();
		int start = index;
		index += length;
		index++;

		// Undoes the escaping done by SetString.
		return sb.ToString( start, length ).Replace( escape.ToString() + separator, separator.ToString() ).Replace( escape.ToString() + escape, escape.ToString() );
	}

	public bool HasData
	{
		get
		{
			return ( index < sb.Length );
		}
	}

	public Vector3 GetVector3()
	{
		// Arguments are evaluated left to right, matching the x, y, z order written by SetVector3.
		return new Vector3( GetFloat(), GetFloat(), GetFloat() );
	}

	public Quaternion GetQuaternion()
	{
		return new Quaternion( GetFloat(), GetFloat(), GetFloat(), GetFloat() );
	}

	public Vector2 GetVector2()
	{
		return new Vector2( GetFloat(), GetFloat() );
	}

	public Color GetColor()
	{
		return new Color( GetFloat(), GetFloat(), GetFloat(), GetFloat() );
	}

	public void ResetIndex()
	{ index = 0; }

	public void ResetString()
	{
		// Clears the text but leaves the read cursor; call ResetIndex to read from the start.
		sb.Length = 0;
	}

	public void SetInt( int value )
	{
		sb.Append( value );
		sb.Append( separator );
	}

	public void SetBool( bool b )
	{
		if( b ) sb.Append( "t" );
		else sb.Append( "f" );
		sb.Append( separator );
	}

	public void SetString( string s )
	{
		if( s != null )
			sb.Append( s.Replace( escape.ToString(), escape.ToString() + escape ).Replace( separator.ToString(), escape.ToString() + separator ) );
		sb.Append( separator );
	}

	public void SetFloat( float f )
	{
		sb.Append( f );
		sb.Append( separator );
	}

	public void SetVector3( Vector3 v )
	{
		SetFloat( v.x );
		SetFloat( v.y );
		SetFloat( v.z );
	}

	public void SetQuaternion( Quaternion q )
	{
		SetFloat( q.x );
		SetFloat( q.y );
		SetFloat( q.z );
		SetFloat( q.w );
	}

	public void SetVector2( Vector3 v )
	{
		SetFloat( v.x );
		SetFloat( v.y );
	}

	public void SetColor( Color c )
	{
		SetFloat( c.r );
		SetFloat( c.g );
		SetFloat( c.b );
		SetFloat( c.a );
	}
};
