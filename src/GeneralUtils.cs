/*
 * Reads a loose text flag: "on", "1" or "true", in any case and with surrounding whitespace, give
 * true, and anything else gives false.
 */
using UnityEngine;
using System;

public static class GeneralUtils {
	public const float DEVELOPMENT_BUILD_TEXT_WIDTH = 115f;
		
	public static bool ForceBool( string strVal )
	{
		if( strVal.ToLowerInvariant().Trim() == "on" ||
		    strVal.ToLowerInvariant().Trim() == "1" ||
		    strVal.ToLowerInvariant().Trim() == "true" )
			return true;
		
		return false;
	}
}
