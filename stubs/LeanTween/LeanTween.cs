// Stand-in for LeanTween (old 2.x API): tweens of values and transforms run over the frames of the player loop by a hidden driver object.
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween
{
	/// <summary>
	/// The list has no size limit here, unlike LeanTween, which keeps a fixed pool of tween slots
	/// (400 unless init sets another size) and logs an error when they run out.
	/// </summary>
	private static List<LTDescr> tweens_ = new List<LTDescr>();
	private static int last_id_;
	private static LeanTweenDriver driver_;

	public static LTDescr value(GameObject target, System.Action<float> on_value, float from, float to, float time)
	{
		LTDescr descr = Add(LTDescr.Kind.Value, target, time);
		descr.on_float_ = on_value;
		descr.from_ = new Vector3(from, 0f, 0f);
		descr.to_ = new Vector3(to, 0f, 0f);
		descr.from_set_ = true;
		return descr;
	}

	public static LTDescr value(GameObject target, System.Action<Color> on_value, Color from, Color to, float time)
	{
		LTDescr descr = Add(LTDescr.Kind.ValueColor, target, time);
		descr.on_color_ = on_value;
		descr.from_color_ = from;
		descr.to_color_ = to;
		return descr;
	}

	public static LTDescr value(GameObject target, float from, float to, float time)
	{
		return value(target, (System.Action<float>)null, from, to, time);
	}

	public static LTDescr move(GameObject target, Vector3 to, float time)
	{
		return AddTransform(LTDescr.Kind.Move, target, to, time);
	}

	public static LTDescr moveLocal(GameObject target, Vector3 to, float time)
	{
		return AddTransform(LTDescr.Kind.MoveLocal, target, to, time);
	}

	public static LTDescr moveLocalY(GameObject target, float to, float time)
	{
		return AddTransform(LTDescr.Kind.MoveLocalY, target, new Vector3(0f, to, 0f), time);
	}

	public static LTDescr scale(GameObject target, Vector3 to, float time)
	{
		return AddTransform(LTDescr.Kind.Scale, target, to, time);
	}

	public static LTDescr rotateLocal(GameObject target, Vector3 to, float time)
	{
		return AddTransform(LTDescr.Kind.RotateLocal, target, to, time);
	}

	public static LTDescr delayedCall(float delay_time, System.Action callback)
	{
		LTDescr descr = Add(LTDescr.Kind.DelayedCall, null, delay_time);
		descr.onComplete = callback;
		return descr;
	}

	public static bool isTweening(int unique_id)
	{
		return tweens_.Exists(descr => descr.uniqueId == unique_id);
	}

	/// <summary>
	/// そのIDのトゥイーンを止める。onCompleteは呼ばない
	/// </summary>
	public static void cancel(int unique_id)
	{
		tweens_.RemoveAll(descr => descr.uniqueId == unique_id);
	}

	/// <summary>
	/// そのオブジェクトのトゥイーンを全て止める
	/// </summary>
	public static void cancel(GameObject target)
	{
		tweens_.RemoveAll(descr => descr.has_target_ && descr.target_ == target);
	}

	public static void cancelAll()
	{
		tweens_.Clear();
	}

	/// <summary>
	/// 1フレーム分、全てのトゥイーンを進める
	/// </summary>
	internal static void Update(float delta_time)
	{
		foreach (LTDescr descr in tweens_.ToArray())
		{
			if (!tweens_.Contains(descr))
			{
				continue;
			}
			if (descr.has_target_ && descr.target_ == null)
			{
				tweens_.Remove(descr);
				continue;
			}
			if (descr.Step(delta_time))
			{
				tweens_.Remove(descr);
				if (descr.onComplete != null)
				{
					descr.onComplete();
				}
			}
		}
	}

	private static LTDescr AddTransform(LTDescr.Kind kind, GameObject target, Vector3 to, float time)
	{
		LTDescr descr = Add(kind, target, time);
		descr.to_ = to;
		return descr;
	}

	private static LTDescr Add(LTDescr.Kind kind, GameObject target, float time)
	{
		if (driver_ == null)
		{
			tweens_.Clear();
			GameObject driver_object = new GameObject("~LeanTween");
			Object.DontDestroyOnLoad(driver_object);
			driver_ = driver_object.AddComponent<LeanTweenDriver>();
		}
		LTDescr descr = new LTDescr();
		descr.kind_ = kind;
		descr.target_ = target;
		descr.has_target_ = target != null;
		descr.time = time;
		// Here id and uniqueId get the same rising count, unlike LeanTween, where id is the pool
		// slot and uniqueId adds a reuse counter above it, so an id there can come back for a
		// later tween.
		descr.id = descr.uniqueId = ++last_id_;
		tweens_.Add(descr);
		return descr;
	}
}

/// <summary>
/// LeanTweenを毎フレーム進める隠れたオブジェクト
/// </summary>
internal class LeanTweenDriver : MonoBehaviour
{
	private void Update()
	{
		LeanTween.Update(Time.deltaTime);
	}
}
