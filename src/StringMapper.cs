/*
 * Maps keys to replacement strings held in a list; MapString returns the replacement, the key
 * itself when unmapped, or null for a null or empty key.
 */
using UnityEngine;

public class StringMapper
{
	public bool HasString( string key )
	{
		if( string.IsNullOrEmpty( key ) )
			return false;

		List.KeyElement item = list.FindElement( key );
		return ( item != null );
	}

	public string MapString( string key )
	{
		if( string.IsNullOrEmpty( key ) )
			return null;

		List.KeyElement item = list.FindElement( key );
		if( item == null )
			return key;

		return (string)item.Data;
	}

	public void InsertStringMap( string key, string replacement )
	{
		List.KeyElement item = new List.KeyElement( key, replacement );
		list.InsertTail( item );
	}

	List list = new List();
}
