// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security) and its generated key holders GooglePlayTangle and AppleTangle.
using System;
using System.Text.Json;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        string transactionID { get; }
        DateTime purchaseDate { get; }
    }

    class PurchaseReceipt : IPurchaseReceipt
    {
        public string productID { get; set; }
        public string transactionID { get; set; }
        public DateTime purchaseDate { get; set; }
    }

    // The real classes are generated from the store keys, which can't be had: they hold nothing here.
    public static class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    public static class AppleTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    public class CrossPlatformValidator
    {
        readonly string bundleId;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            bundleId = appBundleId;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            try
            {
                using (JsonDocument receipt = JsonDocument.Parse(unityIAPReceipt))
                using (JsonDocument payload = JsonDocument.Parse(receipt.RootElement.GetProperty("Payload").GetString()))
                {
                    JsonElement p = payload.RootElement;
                    if (p.GetProperty("packageName").GetString() != bundleId)
                        throw new IAPSecurityException("Receipt is for another bundle: " + p.GetProperty("packageName").GetString());
                    return new IPurchaseReceipt[] { new PurchaseReceipt {
                        productID = p.GetProperty("productId").GetString(),
                        transactionID = receipt.RootElement.GetProperty("TransactionID").GetString(),
                        purchaseDate = DateTimeOffset.FromUnixTimeMilliseconds(p.GetProperty("purchaseTime").GetInt64()).UtcDateTime } };
                }
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is ArgumentNullException || e is System.Collections.Generic.KeyNotFoundException)
            {
                throw new IAPSecurityException("Invalid receipt: " + e.Message);
            }
        }
    }
}
