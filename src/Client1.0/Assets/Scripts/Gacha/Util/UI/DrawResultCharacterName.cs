/*
 * Shows the name plate for a drawn character. Set picks the name text and a frame colour indexed
 * by rarity. Each time the object is enabled, the target swings rotateZ degrees on z from the
 * rotation captured in Awake, over time seconds.
 */
using UnityEngine;

namespace Gacha2.UI
{
    public class DrawResultCharacterName : MonoBehaviour
    {
        [SerializeField]
        private UISprite frame;

        [SerializeField]
        private Color[] frameColor;

        [SerializeField]
        private UILabel label;

        [SerializeField]
        private float time;

        [SerializeField]
        private float rotateZ;

        [SerializeField]
        private Transform animationTarget;

        private Vector3 startRotation;
        private float timer;

        /// <summary>
        /// frameColor needs an entry for every rarity passed in.
        /// </summary>
        public void Set(string name, int rarity)
        {
            frame.color = frameColor[rarity];
            label.text = name;
        }

        private void Animate(float t)
        {
            Vector3 rotation = startRotation;
            rotation.z += Mathf.Lerp(0f, rotateZ, t);

            animationTarget.localRotation = Quaternion.Euler(rotation);
        }

        private void Awake()
        {
            startRotation = animationTarget.localRotation.eulerAngles;
        }

        /// <summary>
        /// The timer is clamped to time, so the last frame lands exactly on rotateZ. For example,
        /// time 0.5 and rotateZ 10 give +5 degrees after 0.25 s. With time 0 the swing never runs.
        /// </summary>
        private void Update()
        {
            if (timer < time)
            {
                timer += Time.deltaTime;
                if (timer > time)
                {
                    timer = time;
                }

                Animate(timer / time);
            }
        }

        private void OnEnable()
        {
            timer = 0f;
            Animate(0f);
        }
    }
}
