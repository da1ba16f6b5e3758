/*
 * Parsed character message: owning character, message type code, text and string timestamps.
 */
using System;

[Serializable]
public class MasterCharacterMessageData
{
	public int messageId;
	public int characterId;
	public int msgType;
	public string message;
	public string registerDatetime;
	public string modifiedDatetime;
}
