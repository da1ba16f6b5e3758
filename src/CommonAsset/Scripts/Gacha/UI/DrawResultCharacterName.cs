/*
 * Shows a drawn character's name on a frame tinted by rarity. Each time the object is enabled, it
 * rotates the target around z from its starting angle by rotateZ over time seconds.
 */
namespace Gacha.UI
{
    using UnityEngine;

    public class DrawResultCharacterName : MonoBehaviour
    {
        [SerializeField] UISprite frame;
        [SerializeField] Color[] frameColor;
        [SerializeField] UILabel label;
        [SerializeField] float time;
        [SerializeField] float rotateZ;
        [SerializeField] Transform animationTarget;
        Vector3 startRotation = new Vector3();
        float timer = 0f;

        public void Set(string name, int rarity)
        {
            // rarity indexes frameColor directly, so it must lie within the array.
            frame.color = frameColor[rarity];
            label.text = name;       
        }

        void Animate(float t)
        {
            var r = this.startRotation;
            r.z += Mathf.Lerp(0f, this.rotateZ, t);
            animationTarget.localRotation = Quaternion.Euler(r);
        }

        void Awake()
        {
            // Captured once, so every enable restarts the rotation from the same angle.
            this.startRotation = this.animationTarget.localRotation.eulerAngles;
        }

        void Update()
        {
            if (this.timer < time)
            {
                this.timer += Time.deltaTime;
                // The clamp makes the last frame land exactly at rotateZ; a time of zero or less
                // leaves the target at its start angle.
                if (timer > time)
                    this.timer = time;
                Animate(this.timer / time);
            }
        }

        void OnEnable()
        {
            this.timer = 0f;
            Animate(0f);
        }
    }
}
