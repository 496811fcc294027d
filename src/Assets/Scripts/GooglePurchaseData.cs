/*
 * Reads a store receipt in three JSON steps: the outer object's Payload string, then that
 * payload's json string, then the purchase fields. An exception at any step replaces json with a
 * new purchasejson whose fields are empty strings.
 */
using System;
using UnityEngine;

// the purchase data of a Unity IAP Google Play receipt: {"Store", "TransactionID", "Payload": {"json", "signature"}}
public class GooglePurchaseData {

	public purchasejson json = new purchasejson();

	[Serializable]
	public class purchasejson
	{
		public string autoRenewing = string.Empty;
		public string orderId = string.Empty;
		public string packageName = string.Empty;
		public string productId = string.Empty;
		public string purchaseTime = string.Empty;
		public string purchaseState = string.Empty;
		public string purchaseToken = string.Empty;
	}

	[Serializable]
	class receiptjson
	{
		public string Payload;
	}

	[Serializable]
	class payloadjson
	{
		public string json;
	}

	public GooglePurchaseData(string receipt)
	{
		try
		{
			receiptjson rec = JsonUtility.FromJson<receiptjson>(receipt);
			payloadjson payload = JsonUtility.FromJson<payloadjson>(rec.Payload);
			json = JsonUtility.FromJson<purchasejson>(payload.json);
		}
		catch (Exception)
		{
			json = new purchasejson();
		}
	}
}
