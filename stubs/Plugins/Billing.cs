// Stand-in for the Android in-app billing SDK. It answers unpaid: billing is supported and every
// purchase fails. The events come in the manager's next Update, never inside the call.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class IABAndroid
{
	public static void init(string publicKey)
	{
		Debug.Log("IAB: init");
		IABAndroidManager.Pending.Enqueue(() => IABAndroidManager.billingSupportedEvent?.Invoke(true));
	}

	public static void purchaseProduct(string productId)
	{
		Debug.Log("IAB: purchase " + productId);
		IABAndroidManager.Pending.Enqueue(() => IABAndroidManager.purchaseFailedEvent?.Invoke("unpaid: " + productId));
	}
}

public class IABAndroidManager : MonoBehaviour
{
	public static Action<bool> billingSupportedEvent;
	public static Action<string> purchaseSucceededEvent;
	public static Action<string> purchaseFailedEvent;
	internal static readonly Queue<Action> Pending = new Queue<Action>();

	/// <summary>
	/// For tests only: the store reports this product as bought.
	/// </summary>
	public static void Succeed(string productId)
	{
		Pending.Enqueue(() => purchaseSucceededEvent?.Invoke(productId));
	}

	private void Awake() { DontDestroyOnLoad(gameObject); }

	private void Update()
	{
		while (Pending.Count > 0) Pending.Dequeue()();
	}
}
