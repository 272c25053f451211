using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Client of the game's prefs server: fetches a user's values, and posts them back. The server
/// address is set by the scene. values stays null until a fetch succeeds.
/// </summary>
public class phpPrefs : MonoBehaviour {

	public delegate void phpPrefsUpdated();
	public static phpPrefsUpdated updated;

	public static phpPrefs istance;
	public static Dictionary<string, object> values;
	public static bool INSYNC;

	public string url;
	private uint uid;

	void Awake () {
		istance = this;
		DontDestroyOnLoad(gameObject);
	}

	public static bool ContainsKey (string key) {
		return values != null && values.ContainsKey(key);
	}

	public static T Get<T> (string key) {
		return (T)Convert.ChangeType(values[key], typeof(T));
	}

	public static void Increment (string key) {
		if(values == null) return;
		values[key] = (ContainsKey(key) ? Get<int>(key) : 0) + 1;
	}

	public void RetrieveData (uint uid) {
		this.uid = uid;
		StartCoroutine("Fetch");
	}

	/// <summary>
	/// The server answers the pairs form-encoded. INSYNC tells whether the fetch succeeded, and
	/// updated is called either way.
	/// </summary>
	IEnumerator Fetch () {
		WWW www = new WWW(url + "?uid=" + uid);
		yield return www;
		INSYNC = string.IsNullOrEmpty(www.error);
		if(INSYNC)
		{
			values = new Dictionary<string, object>();
			foreach(string pair in www.text.Split(new char[]{'&'}, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] kv = pair.Split('=');
				values[Uri.UnescapeDataString(kv[0])] = Uri.UnescapeDataString(kv[1]);
			}
		}
		Debug.Log("phpPrefs fetch for uid " + uid + ": " + (INSYNC ? "[" + www.text + "]" : www.error));
		if(updated != null) updated();
	}

	public static void doPost () {
		if(values == null) return;
		WWWForm form = new WWWForm();
		form.AddField("uid", istance.uid.ToString());
		foreach(KeyValuePair<string, object> kv in values)
			form.AddField(kv.Key, kv.Value.ToString());
		new WWW(istance.url, form);
	}
}
