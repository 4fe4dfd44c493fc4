/*
 * Declares an enum naming the supported platform and storefront targets; the class has no other
 * members.
 */
using UnityEngine;

public class PlatformAPI : MonoBehaviour 
{
	public enum PlatformDescription
	{
		iOS, 
		GoogleAndroid,
		KindleFire,
		BigFishPC,
		BigFishiOS,
		BigFishAndroid,
		BigFishOSX,
		WildTangetAndroid,
		GameHousePC,
		GameHouseOSX,
		ZylomPC,
		ZylomOSX,
		OberonPC,
		OberonOSX,
		WebFacebook,
		WebKongregate,
		WebSCG
	}
}
