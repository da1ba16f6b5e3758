/*
 * Stores a rotation and a scale, each paired with its inverse, in a script environment dictionary
 * under fixed position_ keys. The Character and Party overloads derive the values and forward them
 * to the Quaternion and Vector3 versions. For a Character the rotation is its current local
 * rotation; for a Party it is the facing toward the opponent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle
{
    /// <summary>
    /// UniLuaを使ったスクリプトのenv_dictionary向けの
    /// 静的ユーティリティクラス
    /// </summary>
	public static class ScriptEnvDictionaryUtility
	{
        public static void SetPositionConversion(Dictionary<string, object> env_dictionary, Character character)
        {
            SetPositionRotation(env_dictionary, character);
            SetPositionScale(env_dictionary, character);
        }

        public static void SetPositionRotation(Dictionary<string, object> env_dictionary, Character character)
        {
            SetPositionRotation(env_dictionary, character.transform.localRotation);
        }

        public static void SetPositionScale(Dictionary<string, object> env_dictionary, Character character)
        {
            // Party index 0 keeps an x scale of 1 and every other party gets -1, mirroring x for
            // the second side.
            SetPositionScale(env_dictionary, new Vector3((character.party.index == 0 ? 1.0f : -1.0f), 1.0f, 1.0f));
        }

        public static void SetPositionConversion(Dictionary<string, object> env_dictionary, Party party)
        {
            SetPositionRotation(env_dictionary, party);
            SetPositionScale(env_dictionary, party);
        }

        public static void SetPositionRotation(Dictionary<string, object> env_dictionary, Party party)
        {
            SetPositionRotation(env_dictionary, party.GetRotationLookAtOpponent());
        }

        public static void SetPositionScale(Dictionary<string, object> env_dictionary, Party party)
        {
            SetPositionScale(env_dictionary, new Vector3((party.index == 0 ? 1.0f : -1.0f), 1.0f, 1.0f));
        }

        public static void SetPositionRotation(Dictionary<string, object> env_dictionary, Quaternion rotation)
        {
            env_dictionary["position_rotation"] = rotation;
            env_dictionary["position_rotation_inv"] = Quaternion.Inverse(rotation);
        }

        public static void SetPositionScale(Dictionary<string, object> env_dictionary, Vector3 scale)
        {
            env_dictionary["position_scale"] = scale;
            // Vector3 is a struct, so the stored value is a boxed copy and changing the local
            // afterwards leaves it intact. For (-1, 1, 1) the inverse equals the scale, and a zero
            // component would give infinity.
            scale.x = 1.0f / scale.x;
            scale.y = 1.0f / scale.y;
            scale.z = 1.0f / scale.z;
            env_dictionary["position_scale_inv"] = scale;
        }
    }
}
