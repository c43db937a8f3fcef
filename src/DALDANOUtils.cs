/*
 * Static helpers: one fetches the current Android activity from UnityPlayer's static
 * currentActivity field, returning null when the class object is null.
 */
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.Networking;
public class DALDANOUtils
{
	static bool CheckValidationResult(System.Object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
	{
		// Accepts a certificate only when there are no SSL policy errors.
		return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
	}

	public static AndroidJavaObject GetAndroidJavaObject()
	{
		var unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		return unityClass != null ? unityClass.GetStatic<AndroidJavaObject>("currentActivity") : null;
	}
}
