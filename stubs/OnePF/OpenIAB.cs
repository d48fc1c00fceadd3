// Stand-in for the OpenIAB (OnePF) in-app billing plug-in (the plug-in is not here): a store that takes no payment.
// Every purchase answers "not paid" (purchaseFailedEvent) after the call has returned, at the next Update of the
// OpenIABEventManager object (this frame or the next), and nothing is granted; nothing is owned, so a consume fails.
// The answers come like the plug-in's messages from the phone.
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
		public string Sku { get; private set; }
	}

	public static class OpenIAB
	{
		static readonly Dictionary<string, string> storeSkus = new Dictionary<string, string>();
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

		/// <summary>Asks the store for sku; the answer (not paid) comes at the manager's next Update.</summary>
		public static void purchaseProduct(string sku, string developerPayload = "")
		{
			OpenIABEventManager.Post(() => AnswerPurchase(sku));
		}

		/// <summary>Consumes a purchase; nothing is owned, so the answer (failed) comes at the manager's next Update.</summary>
		public static void consumeProduct(Purchase purchase)
		{
			OpenIABEventManager.Post(() => OpenIABEventManager.RaiseConsumeFailed("Item not owned: " + (purchase != null ? purchase.Sku : "null")));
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
			Console.WriteLine("OpenIAB: purchase of " + sku + " not paid");
			OpenIABEventManager.RaisePurchaseFailed(1, "Purchase of " + sku + " was not paid");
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

		internal static void RaisePurchaseFailed(int code, string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(code, error); }
		internal static void RaiseConsumeFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
	}
}
