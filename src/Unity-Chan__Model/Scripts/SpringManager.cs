/*
 * Simulates secondary motion for hanging bones such as skirts and hair, using Verlet-style
 * integration of each bone's tip. SpringManager keeps two lists of SpringBone, split by
 * use_root_move. On each SpringUpdate it moves the target transform, steps every bone whose
 * threshold is below dynamicRatio, then puts the target back where it was. Each SpringBone tracks
 * its child tip's current and previous world positions and applies stiffness, drag and gravity. It
 * then clamps the tip to the spring length, pushes it out of SpringCollider spheres and rotates
 * the bone to aim at it. Init must run before UpdateSpring, which returns at once while trs is
 * null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityChan
{
	public class SpringBone : MonoBehaviour
	{
		/// <summary>
		/// Chooses the manager list this bone joins: the move list, stepped first with the target
		/// offset by springForce, or the no-move list.
		/// </summary>
		public bool use_root_move = true;
		public float gravityScale = 0.25f;
		public SetColliderKind kind;
		/// <summary>
		/// Bone-local axis pointing toward the child at rest; rotated into world space it gives the
		/// stiffness force direction, and it is the axis aimed at the tip.
		/// </summary>
		public Vector3 boneAxis = new Vector3(-1.0f, 0.0f, 0.0f);
		/// <summary>
		/// Tip sphere radius; it is added to each collider's radius and scaled by the bone's
		/// lossyScale.x to give the push-out distance.
		/// </summary>
		public float radius = 0.05f;
		public float stiffnessForce = 0.01f;
		public float dragForce = 0.4f;
		public Transform child;
		public bool isUseEachBoneForceSettings = false;
		/// <summary>
		/// The bone is stepped only when the manager's dynamicRatio is strictly greater than this
		/// value.
		/// </summary>
		public float threshold = 0.05f;

		/// <summary>
		/// When set, Init records the resting vertical drop from bone to tip, and each step pulls
		/// the tip down in proportion to how far that drop has changed; addGravity shifts the
		/// measured drop.
		/// </summary>
		public bool set_gravity = false;
		public float addGravity = 0.0f;

		/// <summary>
		/// Distance from bone to child, taken in Init; the tip is forced back to this distance on
		/// every step.
		/// </summary>
		float springLength;
		/// <summary>
		/// Rest local rotation, taken in Init and restored before each step, so forces are computed
		/// from the rest pose.
		/// </summary>
		Quaternion localRotation;
		Transform trs;

		Vector3 chilPos;
		/// <summary>
		/// World-space tip positions of this step and the last one; their difference is the
		/// velocity the integration carries forward.
		/// </summary>
		Vector3 currTipPos;
		Vector3 prevTipPos;
		/// <summary>
		/// Downward offset computed at the end of one step and added to the tip on the next.
		/// </summary>
		Vector3 gravityVector = Vector3.zero;

		float initHeight = new float();
		/// <summary>
		/// Large stiffness boost, used while initForceTime is positive, so the tip snaps back to
		/// the rest axis after enable or reset.
		/// </summary>
		const float kInitForce = 10000000.0f;
		/// <summary>
		/// Seconds left in the boost window; OnEnable and PositionReset set it to 0.5, and a zero
		/// time scale sets it to 1.
		/// </summary>
		float initForceTime = 1.0f;
		float initAddForce = 0.0f;
		/// <summary>
		/// Ramps from 0 to 1 over 0.15 s after a pause; it scales the forces only while
		/// Time.timeScale is not 1.
		/// </summary>
		float forceScale = 1.0f;

        Transform org;

		/// <summary>
		/// Blend weight from the rest rotation (0) to the fully sprung rotation (1).
		/// </summary>
		float dynamic_ratio_;
		/// <summary>
		/// Makes Init capture lengths and rest rotation only once; later Init calls only update
		/// dynamic_ratio_.
		/// </summary>
		bool is_init_ = false;
		List<SpringCollider> collider_list_ = new List<SpringCollider>();

		void OnEnable()
        {
			initForceTime = 0.5f;
        }

		/// <summary>
		/// Stores the caller's list by reference, so later changes to that list are seen by this
		/// bone.
		/// </summary>
		public void SetCollider(List<SpringCollider> collider_list)
		{
			collider_list_ = collider_list;
		}

		public void Init(float dynamicRatio)
		{
			dynamic_ratio_ = dynamicRatio;

			// dynamic_ratio_ is set before this guard, so a repeated Init can still change the
			// blend.
			if (is_init_ == true)
            {
				return;
            }

			is_init_ = true;
			trs = transform;
			localRotation = trs.localRotation;

			// child must be assigned before Init, since its position defines both the spring
			// length and the starting tip.
			springLength = Vector3.Distance(trs.position, child.position);

			currTipPos = child.position;
			prevTipPos = child.position;

			if (set_gravity)
			{
				// Positive when the tip hangs below the bone; for example, a bone at y 1.0 with
				// its tip at 0.8 gives 0.2.
				initHeight = trs.position.y - currTipPos.y;
			}
		}

		/// <summary>
		/// Setting both tip positions to the child's position zeroes the carried velocity; the 0.5
		/// s boost then pulls the chain back to its rest axis.
		/// </summary>
		public void PositionReset()
		{
			initForceTime = 0.5f;

			currTipPos = child.position;
			prevTipPos = child.position;

			trs.localRotation = Quaternion.identity * localRotation;
		}

		public void UpdateSpring(bool is_spring)
        {
            if (trs == null)
            {
                return;
            }

			// Counts down the boost window; while time remains, stiffness is raised by kInitForce,
			// and afterwards the boost adds nothing.
			initForceTime -= Time.deltaTime;
			initAddForce = kInitForce;
			if ( initForceTime < 0 ) {
				initForceTime = 0;
				initAddForce = 0;
			}

			// Example: after a pause forceScale is 0, and it reaches 1 after 0.15 s of deltaTime,
			// about nine frames at 60 fps.
			forceScale += Time.deltaTime / 0.15f;
			if ( forceScale > 1 ) {
				forceScale = 1;
			}

			float time_scale = Time.timeScale;
			if ( time_scale > 0 ) {

                // org is the same Transform as trs, so org.rotation read later is the rest
                // rotation set on the next line.
                org = trs;
                trs.localRotation = Quaternion.identity * localRotation;

				float timeDeltaSq = Time.deltaTime * Time.deltaTime; //Actual time is too small, so cancel it to make force 1-based value.
				// Dividing by deltaTime squared here and multiplying by it in the update means
				// each step moves the tip by stiffnessForce along the axis, whatever the frame
				// time.
				Vector3 sFVec3 = (trs.rotation * boneAxis) * (stiffnessForce + initAddForce) / timeDeltaSq; // Stiffness force.
				// prevTipPos - currTipPos is minus the last step's motion, so drag removes that
				// fraction of it each step, for example 0.4.
				Vector3 dragVec3 = (prevTipPos - currTipPos) * dragForce / timeDeltaSq; // Drag force(Deceleration).

				// Keeps the pre-step position so it can become prevTipPos.
				Vector3 temp = currTipPos;

				// forceScale only damps forces when time is slowed or sped up; at time scale 1 it
				// is ignored.
				if ( time_scale != 1 ) {
					sFVec3 *= forceScale;
					dragVec3 *= forceScale;
				}

				// Verlet step: new tip = current + (current - previous) + force displacement +
				// last step's gravity offset.
				currTipPos = currTipPos - prevTipPos + currTipPos
										+ (sFVec3 + dragVec3) * timeDeltaSq
										+ gravityVector; // forces should be canceled by multiply squared delta time.
				prevTipPos = temp;

			} else {
				// A zero time scale skips the step and restarts both the force ramp and the boost
				// window, so motion eases back in after the pause.
				forceScale = 0;
				initForceTime = 1.0f;
				return;
			}

			// adjust length.
			currTipPos = ((currTipPos - trs.position).normalized) * springLength + trs.position;

			// curTipPosがコライダーに重なった場合の位置補正
			foreach(SpringCollider collider in collider_list_)
			{
				float cRadius = (radius + collider.radius) * trs.lossyScale.x; // 球体の半径 + コライダーの半径を作る
				// Overlap uses the collider's current world position; the tip moves to the sphere
				// surface along the line from its centre and is then re-clamped, and colliders are
				// handled in list order, each seeing earlier corrections.
				if (Vector3.Distance (currTipPos, collider.tf_.position) <= cRadius) {
					Vector3 normal = (currTipPos - collider.tf_.position).normalized;
					Vector3 posFromCenter = collider.tf_.position + normal * cRadius;

					currTipPos = posFromCenter;

					currTipPos = ((currTipPos - trs.position).normalized) * springLength + trs.position;
				}
			}

            // With is_spring false the tip is still simulated, but the bone keeps the rest
            // rotation set at the start of the step.
            if (is_spring == true)
            {
                //Calc spring-rotation.
                Vector3 aimVector = trs.TransformDirection(boneAxis);
                // Turns the current bone axis toward the tip; applied on top of the rest rotation,
                // it gives the fully sprung pose.
                Quaternion aimRotation = Quaternion.FromToRotation(aimVector, currTipPos - trs.position);
                Quaternion secondaryRotation = aimRotation * trs.rotation;
                // Example: dynamic_ratio_ 0.5 rotates the bone halfway from rest toward the tip.
                trs.rotation = Quaternion.Lerp(org.rotation, secondaryRotation, dynamic_ratio_);
            }

			// The gravity offset is recomputed only when time is not sped up; above 1 the previous
			// offset is kept.
			if ( time_scale <= 1 )
			{
				gravityVector = Vector3.zero;
				if (set_gravity)
				{
					// Example: initHeight 0.2, a current drop of 0.15, addGravity 0 and
					// gravityScale 0.25 give 0.0125; because of Abs the push is downward whether
					// the tip is higher or lower than at rest.
					float gravityHeight = trs.position.y - currTipPos.y + addGravity;
					float heightMaintainRate = (initHeight-gravityHeight) * gravityScale;

					gravityVector = Vector3.down * Mathf.Abs(heightMaintainRate);
				}
			}
        }
    }

    /// <summary>
    /// Sphere for spring tips, centred on its own transform; its radius is scaled by the bone's
    /// lossyScale.x, not by its own scale.
    /// </summary>
    public class SpringCollider : MonoBehaviour 
    {
        public Transform tf_;
        public SetColliderKind kind = SetColliderKind.Body;
        public float radius = 0.5f;

        void Awake ()
        {
            // tf_ is set in Awake, so bones can read a position only after this object has awoken.
            tf_ = transform;
        }
    }

    public class SpringManager : MonoBehaviour
    {
		/// <summary>
		/// Zero skips every bone update; otherwise only bones whose threshold is below it are
		/// stepped.
		/// </summary>
		public float dynamicRatio = 1.0f;
		/// <summary>
		/// Offset added to the target position while move-list bones are stepped; springForceAdd
		/// adds to it.
		/// </summary>
		public Vector3 springForce = new Vector3(0, -0.0001f, 0.0f);
        public SkirtColliderSetter skirtCollider { get; set; }
        public bool spring_flag { get; set; }	// スカートなどを動かす(Trueで動く, False は動かさない)

		Transform target_ = null;
		List<SpringBone> move_spring_bone_list_ = new List<SpringBone>();
        List<SpringBone> no_move_spring_bone_list_ = new List<SpringBone>();

        public void springForceAdd(Vector3 force)
        {
            springForce += force;
        } 

        public void PositionReset()
        {
			foreach (SpringBone spring_bone in move_spring_bone_list_)
			{
				spring_bone.PositionReset();
			}

			foreach (SpringBone spring_bone in no_move_spring_bone_list_)
			{
                spring_bone.PositionReset();
            }
        }

		/// <summary>
		/// Clears both lists, so bones must be added again after each Init.
		/// </summary>
		public void Init(Transform target)
        {
			target_ = target;

			move_spring_bone_list_.Clear();
			no_move_spring_bone_list_.Clear();
        }

		/// <summary>
		/// Adding the same bone twice puts it in a list twice, and it is then stepped twice per
		/// update.
		/// </summary>
		public void AddSpringBone(List<SpringBone> spring_bone_list)
        {
			foreach(SpringBone spring_bone in spring_bone_list)
			{
				if (spring_bone.use_root_move == true)
				{
					move_spring_bone_list_.Add(spring_bone);
				}
				else
				{
					no_move_spring_bone_list_.Add(spring_bone);
				}
			}
        }

		/// <summary>
		/// The bone's use_root_move must match its value when it was added, or Remove searches the
		/// other list and the bone stays.
		/// </summary>
		public void RemoveSpringBone(List<SpringBone> spring_bone_list)
		{
			foreach (SpringBone spring_bone in spring_bone_list)
			{
				if (spring_bone.use_root_move == true)
				{
					move_spring_bone_list_.Remove(spring_bone);
				}
				else
				{
					no_move_spring_bone_list_.Remove(spring_bone);
				}
			}
		}

		/// <summary>
		/// Order: skirt update, then bone simulation with the target offset, then skirt rotation.
		/// </summary>
		public void SpringUpdate()
        {
            if (skirtCollider != null)
            {
                skirtCollider.UpdateSkirt();
            }

			if (dynamicRatio != 0 && target_ != null)
			{
				// The target's position is restored after both passes, so the offsets affect only
				// the bone simulation.
				Vector3 defaultPosition = target_.position;

				target_.position += springForce; //Bounce springy bones.
				UpdateSpringBone(move_spring_bone_list_);

				target_.position = springForce;
				UpdateSpringBone(no_move_spring_bone_list_);

				target_.position = defaultPosition;
			}

            if (skirtCollider != null)
            {
                skirtCollider.UpdateSkirtRotate();
            }

        }

		private void UpdateSpringBone(List<SpringBone> spring_bone_list)
        {
			// Example: dynamicRatio 0.05 with the default threshold of 0.05 steps no bone, because
			// the test is strictly greater.
			for (int i = 0; i < spring_bone_list.Count; ++i)
			{
				if (dynamicRatio > spring_bone_list[i].threshold)
				{
					spring_bone_list[i].UpdateSpring(spring_flag);
				}
			}
        }
    }	
}
