// Stand-in for the OpenIAB billing SDK (OnePF) and the IAPDelegate over it: every purchase and restore answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
	public enum OptionsVerifyMode { VERIFY_EVERYTHING, VERIFY_SKIP, VERIFY_ONLY_KNOWN }

	public enum SearchStrategy { INSTALLER, BEST_FIT, INSTALLER_THEN_BEST_FIT }

	public class Options
	{
		public int discoveryTimeoutMs;
		public bool checkInventory;
		public int checkInventoryTimeoutMs;
		public OptionsVerifyMode verifyMode;
		public SearchStrategy storeSearchStrategy;
		public string[] availableStoreNames;
		public string[] prefferedStoreNames;
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
	}

	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}

	public class Purchase
	{
		public string Sku { get; private set; }

		public Purchase(string sku) { Sku = sku; }

		public override string ToString() { return "Purchase " + Sku; }
	}

	public class Inventory
	{
		private readonly Dictionary<string, Purchase> m_purchases = new Dictionary<string, Purchase>();

		public Inventory(IEnumerable<Purchase> purchases)
		{
			foreach (Purchase p in purchases) m_purchases[p.Sku] = p;
		}

		public bool HasPurchase(string sku) { return m_purchases.ContainsKey(sku); }

		public override string ToString() { return "Inventory of " + m_purchases.Count + " purchase(s)"; }
	}

	/// <summary>
	/// Answers as the store would for a user who has bought nothing: billing is supported, the
	/// inventory holds no purchase and every purchase fails. Only a test's own call
	/// (SimulatePurchaseForTest) makes a purchase succeed.
	/// </summary>
	public static class OpenIAB
	{
		private static readonly List<Purchase> s_owned = new List<Purchase>();

		public static bool IsInitialized { get; private set; }

		/// <summary>
		/// Ignores the options and reports billing supported at once, inside this call; the real
		/// SDK answers later, after looking for a store.
		/// </summary>
		public static void init(Options options)
		{
			IsInitialized = true;
			Debug.Log("OpenIAB: init");
			OpenIABEventManager.BillingSupported();
		}

		/// <summary>
		/// The sku list is ignored: the inventory holds only purchases that SimulatePurchaseForTest
		/// added, and before init the failure event fires instead.
		/// </summary>
		public static void queryInventory(string[] skus)
		{
			OpenIABEventManager.InventoryQueried(IsInitialized ? new Inventory(s_owned) : null);
		}

		/// <summary>
		/// No store dialog opens: the failure event fires within this call, whatever the sku or
		/// payload.
		/// </summary>
		public static void purchaseProduct(string sku, string developerPayload = "")
		{
			Debug.Log("OpenIAB: purchase of " + sku + " not paid");
			OpenIABEventManager.Purchased(null, "Purchase of " + sku + " not paid");
		}

		/// <summary>
		/// Replays each simulated purchase as a success, then reports the restore finished, all
		/// within this call rather than later as the store would.
		/// </summary>
		public static void restoreTransactions()
		{
			foreach (Purchase p in s_owned.ToArray()) OpenIABEventManager.Purchased(p, null);
			OpenIABEventManager.Restored();
		}

		/// <summary>For tests only: the store reports the product as bought.</summary>
		public static void SimulatePurchaseForTest(string sku)
		{
			Purchase purchase = new Purchase(sku);
			s_owned.Add(purchase);
			OpenIABEventManager.Purchased(purchase, null);
		}
	}
}

public enum TransactionType { ANY, PURCHASE, RESTORE }

public enum TransactionResult { SUCCEEDED, FAILED, CANCELED }

/// <summary>
/// Starts purchases and restores through OpenIAB and reports each result once through
/// onTransactionComplete; subclasses hook the store's answers.
/// </summary>
public class IAPDelegate : MonoBehaviourEx
{
	public event Action<TransactionType, TransactionResult> onTransactionComplete;

	public void PurchaseProduct(string productId)
	{
		OnePF.OpenIAB.purchaseProduct(productId);
	}

	public void RestoreTransactions()
	{
		OnePF.OpenIAB.restoreTransactions();
	}

	protected virtual void OnEnable()
	{
		OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceeded;
		OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailed;
		OpenIABEventManager.restoreSucceededEvent += restoreTransactionsFinished;
	}

	protected virtual void OnDisable()
	{
		OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceeded;
		OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailed;
		OpenIABEventManager.restoreSucceededEvent -= restoreTransactionsFinished;
	}

	private void OnPurchaseSucceeded(OnePF.Purchase purchase) { purchaseSucceded(purchase.Sku); }

	private void OnPurchaseFailed(int errorCode, string error) { purchaseFailed(error); }

	protected virtual void purchaseSucceded(string productId)
	{
		PostTransactionComplete(TransactionType.PURCHASE, TransactionResult.SUCCEEDED);
	}

	protected virtual void purchaseFailed(string error)
	{
		PostTransactionComplete(TransactionType.PURCHASE, TransactionResult.FAILED);
	}

	protected virtual void restoreTransactionsFinished()
	{
		Debug.Log("IAP: restore finished");
	}

	protected virtual void restoreFailed(string productId)
	{
		PostTransactionComplete(TransactionType.RESTORE, TransactionResult.FAILED);
	}

	protected void PostTransactionComplete(TransactionType type, TransactionResult result)
	{
		Debug.Log("IAP: " + type + " " + result);
		if (onTransactionComplete != null)
		{
			onTransactionComplete(type, result);
		}
	}
}

public static class OpenIABEventManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<OnePF.Inventory> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<OnePF.Purchase> purchaseSucceededEvent;
	public static event Action<int, string> purchaseFailedEvent;
	public static event Action restoreSucceededEvent;

	internal static void BillingSupported()
	{
		if (billingSupportedEvent != null) billingSupportedEvent();
	}
	internal static void InventoryQueried(OnePF.Inventory inventory)
	{
		if (inventory != null) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(inventory); }
		else if (queryInventoryFailedEvent != null) queryInventoryFailedEvent("Billing not initialized");
	}
	internal static void Purchased(OnePF.Purchase purchase, string error)
	{
		if (purchase != null) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
		else if (purchaseFailedEvent != null) purchaseFailedEvent(-1005, error);
	}
	internal static void Restored()
	{
		if (restoreSucceededEvent != null) restoreSucceededEvent();
	}
}
