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
		IABAndroidManager.SupportBilling();
	}

	public static void purchaseProduct(string productId)
	{
		Debug.Log("IAB: purchase " + productId);
		IABAndroidManager.FailPurchase(productId);
	}
}

public class IABAndroidManager : MonoBehaviour
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	private static readonly Queue<Action> _pending = new Queue<Action>();

	internal static void SupportBilling()
	{
		_pending.Enqueue(() => billingSupportedEvent?.Invoke(true));
	}

	internal static void FailPurchase(string productId)
	{
		_pending.Enqueue(() => purchaseFailedEvent?.Invoke("unpaid: " + productId));
	}

	/// <summary>
	/// For tests only: the store reports this product as bought.
	/// </summary>
	public static void Succeed(string productId)
	{
		_pending.Enqueue(() => purchaseSucceededEvent?.Invoke(productId));
	}

	private void Awake() { DontDestroyOnLoad(gameObject); }

	private void Update()
	{
		while (_pending.Count > 0) _pending.Dequeue()();
	}
}
