// Stand-in for the Android in-app billing plugin: no store, no key, no payment. It answers on the next frame,
// lists the products asked for that the host's listing holds, and answers every purchase unpaid unless a
// test's own call to MakeNextPurchasePaid says otherwise.
using System;
using System.Collections.Generic;
using UnityEngine;

public class BillingResult {
	public bool isSuccess;
	public int response;
	public string message;
	public GooglePurchaseTemplate purchase;
}

public class GooglePurchaseTemplate {
	public string OriginalJson;
}

public class BillingProduct {
	public string LocalizedPrice;
}

public class BillingInventory {
	public List<BillingProduct> Products = new List<BillingProduct>();
}

public class AndroidInAppPurchaseManager {
	public static AndroidInAppPurchaseManager Instance { get; } = new AndroidInAppPurchaseManager();
	public static AndroidInAppPurchaseManager Client => Instance;
	/// <summary>The store's listing, product id to localized price, filled by the host.</summary>
	public static Dictionary<string, string> Listing = new Dictionary<string, string>();
	public static event Action<BillingResult> ActionBillingSetupFinished, ActionRetrieveProducsFinished, ActionProductPurchased, ActionProductConsumed;

	public BillingInventory Inventory = new BillingInventory();
	List<string> requested = new List<string>();
	bool isNextPaid;

	public void AddProduct(string productId) {
		if(!requested.Contains(productId)) requested.Add(productId);
	}

	public void LoadStore(string base64PublicKey) {
		Host.Later(() => ActionBillingSetupFinished?.Invoke(Answer(true, "Billing set up")));
	}

	public void RetrieveProducDetails() {
		Host.Later(() => {
			Inventory.Products.Clear();
			foreach(var id in requested)
				if(Listing.TryGetValue(id, out var price)) Inventory.Products.Add(new BillingProduct { LocalizedPrice = price });
			ActionRetrieveProducsFinished?.Invoke(Answer(true, "Products retrieved"));
		});
	}

	public void Purchase(string productId) {
		bool paid = isNextPaid;
		isNextPaid = false;
		Host.Later(() => {
			var result = Answer(paid, paid ? "Purchased" : "Not paid");
			result.purchase = new GooglePurchaseTemplate { OriginalJson = "{\"productId\":\"" + productId + "\"}" };
			ActionProductPurchased?.Invoke(result);
		});
	}

	/// <summary>For a test only: the next purchase is answered paid.</summary>
	public void MakeNextPurchasePaid() { isNextPaid = true; }

	static BillingResult Answer(bool isSuccess, string message) =>
		new BillingResult { isSuccess = isSuccess, response = isSuccess ? 0 : 1, message = message };
}
