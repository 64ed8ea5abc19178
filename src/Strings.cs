/*
 * A non-generic shortcut to the FrozenFramework localization Strings, with the key type fixed to
 * StringsKeys.
 */
using UnityEngine;
using FrozenFramework.Localization;

public static class Strings {
	public static SystemLanguage? MyLanguage { 
		get { 
			return FrozenFramework.Localization.Strings<StringsKeys>.MyLanguage;
		} 
	}
	
	public static string Get(StringsKeys key) {
		return FrozenFramework.Localization.Strings<StringsKeys>.Get(key);
	}
}
