/*
 * Maps version strings or numbers to EAppVersion and tests whether a version lies between
 * _minVersion and _maxVersion inclusive. Unknown strings and out-of-range numbers become NEW_VER;
 * the build string "2.0.3" is not in the table, so the current version is NEW_VER.
 */
using UnityEngine;
using System.Collections.Generic;
public class DOAgarVersion : MonoBehaviour
{
	public static Dictionary<string, EAppVersion> _string2ver = new Dictionary<string, EAppVersion> ()
	{
		{ "1.0.0", EAppVersion.V1_0_0 },
		{ "1.0.1", EAppVersion.V1_0_1 },
		{ "1.1.0", EAppVersion.V1_1_0 },
		{ "1.1.1", EAppVersion.V1_1_1 },
		{ "1.1.1.1", EAppVersion.V1_1_1_1 },
		{ "2.0.0", EAppVersion.V2_0_0 },
	};


	public static EAppVersion curVersion
	{ get { return GetCurVersion(); } }
	

	[SerializeField]
	EAppVersion _minVersion;
	[SerializeField]
	EAppVersion _curVersion;
	[SerializeField]
	EAppVersion _maxVersion = EAppVersion.NEW_VER;


	public static EAppVersion ToVersion( int ver )
	{
		// NEW_VER acts as the top of the range, and negative numbers map to it as well.
		if( ver >= (int)EAppVersion.NEW_VER || ver < 0 ){
			return EAppVersion.NEW_VER;
		}
		return (EAppVersion)ver;
	}
	
	public static EAppVersion ToVersion( string ver )
	{
		if( !_string2ver.ContainsKey(ver) ){
			return EAppVersion.NEW_VER;
		}
		return _string2ver[ver];
	}

	public static EAppVersion GetCurVersion()
	{
		return ToVersion( DOCurrentBundleVersion.version );
	}



	void Awake()
	{
		_curVersion = ToVersion( DOCurrentBundleVersion.version );
	}

	public bool CheckVersion( EAppVersion version )
	{
		return ( version <= _maxVersion && version >= _minVersion );
	}
	
	public bool CheckVersion( string version )
	{
		return CheckVersion( ToVersion(version) );
	}
	
	public bool CheckVersion( int version )
	{
		// Casts straight to the enum, without the range mapping that ToVersion(int) applies.
		return CheckVersion( (EAppVersion)version );
	}
}
