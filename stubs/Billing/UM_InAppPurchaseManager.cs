// Stand-in for the in-app billing plugin (UnionAssets.FLE, UM_*): products from Resources/InAppProducts.txt; Connect succeeds; purchases answer unpaid.
// Test switch: only a test sets UM_InAppPurchaseManager.testPurchasesSucceed = true, making Purchase succeed (and IsProductPurchased true for it while the switch is on); nothing else in the program may.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnionAssets.FLE
{
	public class UM_InAppProduct
	{
		public string id;
		public string LocalizedPrice;
	}

	public class UM_BillingConnectionResult { public bool isSuccess; }
	public class UM_PurchaseResult { public bool isSuccess; public UM_InAppProduct product; }

	public class UM_InAppPurchaseManager
	{
		public static bool testPurchasesSucceed;
		public static readonly UM_InAppPurchaseManager Client = new UM_InAppPurchaseManager();
		public static UM_InAppPurchaseManager instance { get { return Client; } }

		static List<UM_InAppProduct> products;
		// One product a line in the billing product list: id, then the price after a space or tab.
		public static List<UM_InAppProduct> InAppProducts
		{
			get
			{
				if (products != null) return products;
				products = new List<UM_InAppProduct>();
				string path = Path.Combine(AppContext.BaseDirectory, "Resources", "InAppProducts.txt");
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path))
					{
						string[] p = line.Trim().Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
						if (p.Length > 0) products.Add(new UM_InAppProduct { id = p[0], LocalizedPrice = p.Length > 1 ? p[1].Trim() : "" });
					}
				return products;
			}
		}

		public event Action<UM_BillingConnectionResult> OnServiceConnected;
		public event Action<UM_PurchaseResult> OnPurchaseFinished;
		readonly HashSet<string> purchased = new HashSet<string>();

		public void Connect()
		{
			if (OnServiceConnected != null) OnServiceConnected(new UM_BillingConnectionResult { isSuccess = true });
		}

		public bool IsProductPurchased(string id) { return testPurchasesSucceed && purchased.Contains(id); }

		public void Purchase(string id)
		{
			UM_InAppProduct product = InAppProducts.Find(p => p.id == id) ?? new UM_InAppProduct { id = id, LocalizedPrice = "" };
			UnityEngine.Debug.Log("Billing purchase " + id + (testPurchasesSucceed ? ": paid" : ": unpaid"));
			if (testPurchasesSucceed) purchased.Add(id);
			if (OnPurchaseFinished != null) OnPurchaseFinished(new UM_PurchaseResult { isSuccess = testPurchasesSucceed, product = product });
		}
	}
}
