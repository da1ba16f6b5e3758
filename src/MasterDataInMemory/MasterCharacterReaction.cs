/*
 * One character reaction row: character, type and emotion ids, a message script, body and face
 * states, and created and modified timestamps.
 */
using UnityEngine;
using System;

[Serializable]
public class MasterCharacterReactionData
{
    public int characterId;
    public int type;
    public int emotionId;
    public string message_script;
    public string body_state;
    public string face_state;
    public string created;
    public string modified;
}
