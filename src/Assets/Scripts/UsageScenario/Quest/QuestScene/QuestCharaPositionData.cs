/*
 * Per-character layout asset: each PositionData holds a single-view camera position plus center,
 * left and right pivot positions, and QuestCharaModelLoder reads the list by character id minus
 * one.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestCharaPositionData : ScriptableObject
{
    [System.Serializable]
    public class PositionData
    {
        [Tooltip("ひとりの時のカメラ座標")]
        public Vector3 cameraPos = Vector3.zero;
        [Tooltip("中心座標")]
        public Vector3 centerPos = Vector3.zero;
        [Tooltip("左座標")]
        public Vector3 leftPos = Vector3.zero;
        [Tooltip("右座標")]
        public Vector3 rightPos = Vector3.zero;
    }
    public List<PositionData> data = new List<PositionData>();
}
