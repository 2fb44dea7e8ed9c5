/*
 * Serializable localized text row with type, id, language, key and message text.
 */
using System;

[Serializable]
public class Message{
	public string type;
	public string id;
	public string lang;
	public string key;
	public string message;
}
