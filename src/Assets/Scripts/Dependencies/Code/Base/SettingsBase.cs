/*
 * Music and Sfx switches stored in PlayerPrefs as 1 or 0, both on until first set; Instance is one
 * shared object per settings type.
 */
using UnityEngine;

public class SettingsBase<T> where T : SettingsBase<T>, new() {

	public static readonly T Instance = new T();

	public bool Music {
		get {
			return PlayerPrefs.GetInt("Music", 1) == 1;
		}
		set {
			PlayerPrefs.SetInt("Music", value ? 1 : 0);
		}
	}

	public bool Sfx {
		get {
			return PlayerPrefs.GetInt("Sfx", 1) == 1;
		}
		set {
			PlayerPrefs.SetInt("Sfx", value ? 1 : 0);
		}
	}
}
