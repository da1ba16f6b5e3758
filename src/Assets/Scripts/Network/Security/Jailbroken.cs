using UnityEngine;

public class Jailbroken {
	public static bool IsJailbroken () {
		#if UNITY_EDITOR
		return false;
		#else
		#if !UNITY_ANDROID
		return false;
		#else
		bool jailbroken = false;
		AndroidJavaClass runtime = new AndroidJavaClass("java.lang.Runtime");
		AndroidJavaObject runtimeInstance = runtime.CallStatic<AndroidJavaObject>("getRuntime");
		try {
			AndroidJavaObject process = runtimeInstance.Call<AndroidJavaObject>("exec", new object[] { "su" });
			process.Call("destroy");
			process.Dispose();
			jailbroken = true;
		} catch (System.Exception ex) {
			Debug.LogError(ex.Message);
		}
		runtimeInstance.Dispose();
		runtime.Dispose();
		Debug.Log("IsJailbroken : " + jailbroken);
		return jailbroken;
		#endif
		#endif
	}
}
