// Stand-in for the OpenIAB (OnePF) in-app billing plug-in (the plug-in is not here): a store that takes no payment.
// Every purchase answers "not paid" (purchaseFailedEvent) after the call has returned, at the next Update of the
// OpenIABEventManager object (this frame or the next), and nothing is granted, unless a test has
// paid for that SKU with OpenIAB.TestGrant. The answers come like the plug-in's messages from the phone.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}

	public class Options
	{
		/// <summary>Store name → the app's public key in that store.</summary>
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
	}

	public class Purchase
	{
		internal Purchase(string sku)
		{
			Sku = sku;
		}

		public string Sku { get; private set; }
	}

	public static class OpenIAB
	{
		static readonly Dictionary<string, string> storeSkus = new Dictionary<string, string>();
		static readonly HashSet<string> paidSkus = new HashSet<string>();
		static readonly List<Purchase> owned = new List<Purchase>();
		static Options options;

		public static void mapSku(string sku, string storeName, string storeSku)
		{
			storeSkus[sku] = storeName + ":" + storeSku;
		}

		public static void init(Options initOptions)
		{
			options = initOptions;
			OpenIABEventManager.Ensure();
		}

		/// <summary>Asks the store for sku; the answer (failed unless paid by TestGrant) comes at the manager's next Update.</summary>
		public static void purchaseProduct(string sku, string developerPayload = "")
		{
			OpenIABEventManager.Post(() => AnswerPurchase(sku));
		}

		/// <summary>Consumes a granted purchase; the answer comes at the manager's next Update.</summary>
		public static void consumeProduct(Purchase purchase)
		{
			OpenIABEventManager.Post(() => AnswerConsume(purchase));
		}

		/// <summary>
		/// Test hook (not called by the game or its start): the test pays for sku, so the pending or next purchase of
		/// sku succeeds (purchaseSucceededEvent with a Purchase for sku) instead of failing. One call pays for one purchase.
		/// </summary>
		public static void TestGrant(string sku)
		{
			paidSkus.Add(sku);
		}

		static void AnswerPurchase(string sku)
		{
			string storeSku;
			if (options == null || !storeSkus.TryGetValue(sku, out storeSku))
			{
				Console.WriteLine("OpenIAB: purchase of " + sku + " failed: billing is not set up for it");
				OpenIABEventManager.RaisePurchaseFailed(6, "Billing is not set up for " + sku);
				return;
			}
			if (!paidSkus.Remove(sku))
			{
				Console.WriteLine("OpenIAB: purchase of " + sku + " not paid");
				OpenIABEventManager.RaisePurchaseFailed(1, "Purchase of " + sku + " was not paid");
				return;
			}
			var purchase = new Purchase(sku);
			owned.Add(purchase);
			Console.WriteLine("OpenIAB: purchase of " + sku + " paid");
			OpenIABEventManager.RaisePurchaseSucceeded(purchase);
		}

		static void AnswerConsume(Purchase purchase)
		{
			if (purchase == null || !owned.Remove(purchase))
			{
				OpenIABEventManager.RaiseConsumeFailed("Item not owned: " + (purchase != null ? purchase.Sku : "null"));
				return;
			}
			OpenIABEventManager.RaiseConsumeSucceeded(purchase);
		}
	}

	/// <summary>The object that receives the store's answers and raises them as static events in its Update.</summary>
	public class OpenIABEventManager : MonoBehaviour
	{
		public static event Action<Purchase> purchaseSucceededEvent;
		public static event Action<int, string> purchaseFailedEvent;
		public static event Action<Purchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		static OpenIABEventManager instance;
		static readonly List<Action> pending = new List<Action>();

		internal static void Ensure()
		{
			if (instance == null)
			{
				var go = new GameObject("OpenIABEventManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<OpenIABEventManager>();
			}
		}

		internal static void Post(Action answer)
		{
			Ensure();
			pending.Add(answer);
		}

		void Update()
		{
			// Answers posted while these run (a consume from a purchase handler) wait for the next Update.
			Action[] due = pending.ToArray();
			pending.Clear();
			foreach (Action answer in due)
				answer();
		}

		internal static void RaisePurchaseSucceeded(Purchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
		internal static void RaisePurchaseFailed(int code, string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(code, error); }
		internal static void RaiseConsumeSucceeded(Purchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
		internal static void RaiseConsumeFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
	}
}
