/*
 * Posts a form to url + method that holds apiKey, gameId and the caller's name-value pairs, then
 * passes success, reply text and error to the callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class ScoreoidManager : SingletonMonoBehaviour<ScoreoidManager> {

	[SerializeField] private string url;
	[SerializeField] private string apiKey;
	[SerializeField] private string gameId;

	public void SendRequest(string method, Action<bool, string, string> callback, params string[] namesAndValues) {
		StartCoroutine(Request(method, callback, namesAndValues));
	}

	private IEnumerator Request(string method, Action<bool, string, string> callback, string[] namesAndValues) {
		WWWForm form = new WWWForm();
		form.AddField("api_key", apiKey);
		form.AddField("game_id", gameId);
		// Reads the array in pairs, so an odd last name is dropped.
		for (int i = 0; i + 1 < namesAndValues.Length; i += 2) {
			form.AddField(namesAndValues[i], namesAndValues[i + 1]);
		}
		WWW www = new WWW(url + method, form);
		yield return www;
		// A reply that begins with "<error" counts as a failure even when the transfer worked.
		callback(string.IsNullOrEmpty(www.error) && !www.text.StartsWith("<error"), www.text, www.error);
	}
}
