using System;
using UnityEngine;

// The purchase data inside a store receipt: the receipt's Payload is a JSON string whose json
// field is another JSON string, the one that holds purchaseToken.
public class GooglePurchaseData
{
    public PurchaseJson json;

    public GooglePurchaseData(string receipt)
    {
        Receipt receiptData = JsonUtility.FromJson<Receipt>(receipt);
        Payload payload = JsonUtility.FromJson<Payload>(receiptData.Payload);
        json = JsonUtility.FromJson<PurchaseJson>(payload.json);
    }

    [Serializable]
    public class Receipt
    {
        public string Payload;
    }

    [Serializable]
    public class Payload
    {
        public string json;
    }

    [Serializable]
    public class PurchaseJson
    {
        public string purchaseToken;
    }
}
