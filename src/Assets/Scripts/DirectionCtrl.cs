/*
 * Shakes the scene cameras that AdventureSystem passes in. ShakeCamera starts a coroutine that
 * saves each camera's local position, moves every camera by one shared random offset each frame
 * for the given number of frames, then puts them back and calls the end callback.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Adventure
{
    //演出系全般のクラス
    public class DirectionCtrl : MonoBehaviour
    {
        /// <summary>
        /// Must be set before ShakeCamera is called; null entries are skipped.
        /// </summary>
        private Camera[]    camera_list_;
        private Transform   ui_root_;

        public Camera[] camera_list { set { camera_list_ = value; } }
        public Transform ui_root { set { ui_root_ = value; } }

        //カメラを揺らす
        //in_frame     : 長さ
        //in_vec       : 揺らす係数
        //end_action   : 終了コールバック
        public void ShakeCamera( int in_frame, Vector3 in_vec, Action end_action )
        {
            StartCoroutine( ShakeCameraCoroutine( in_frame, in_vec, end_action ) );
        }

        /// <summary>
        /// With in_frame 3 there are three shaken frames; on the fourth pass the counter reaches
        /// -1, positions are restored and end_action runs. With in_frame 0 the restore and the
        /// callback happen inside the ShakeCamera call, since a coroutine runs synchronously up to
        /// its first yield.
        /// </summary>
        IEnumerator ShakeCameraCoroutine( int in_frame, Vector3 in_vec, Action end_action )
        {
            //元の座標の保存
            Vector3[] temp_pos = new Vector3[camera_list_.Length];
            for ( int i = 0; i < camera_list_.Length; i++) {
                if (camera_list_[i] != null) {
                    temp_pos[i] = camera_list_[i].transform.localPosition;
                }
            }

            //揺らす
            while( true ){
                in_frame--;

                if ( in_frame < 0){
                    for ( int i = 0; i < camera_list_.Length; i++) {
                        if ( camera_list_[i] != null) {
                            camera_list_[i].transform.localPosition = temp_pos[i];
                        }
                    }

                    if ( end_action != null ) {
                        end_action();
                    }

                    yield break;
                }
                
                // Each axis is drawn between -in_vec and in_vec, so a zero component leaves that
                // axis still.
                float shakeX = UnityEngine.Random.Range( -in_vec.x, in_vec.x );
                float shakeY = UnityEngine.Random.Range( -in_vec.y, in_vec.y );
                float shakeZ = UnityEngine.Random.Range( -in_vec.z, in_vec.z );
                Vector3 shake_vec = new Vector3( shakeX, shakeY, shakeZ );

                for ( int i = 0; i < camera_list_.Length; i++) {
                    if (camera_list_[i] != null) {

                        //UIカメラだけスケールがあたるので、スケールを整える
                        if( i == 0 ) {
                            // Element 0 gets the offset multiplied per axis by ui_root_'s local
                            // scale, so ui_root must be set too; the other cameras get it
                            // unscaled.
                            camera_list_[i].transform.localPosition = 
                                temp_pos[i] + new Vector3(
                                    shake_vec.x * ui_root_.transform.localScale.x,
                                    shake_vec.y * ui_root_.transform.localScale.y,
                                    shake_vec.z * ui_root_.transform.localScale.z
                                );
                        } else {
                            camera_list_[i].transform.localPosition = temp_pos[i] + shake_vec;
                        }
                    }
                }

                yield return null;
            }
        }
    }
}
