// Stand-in for the platform's in-app billing plug-in (the app store's payment service): no payment
// can be made here, so every purchase is answered "not paid", at once.
using System;

namespace Billing
{
    public static class BillingService
    {
        // The code of the unpaid answer
        public const int NotPaid = 1;

        // Asks for the payment of quantity × productId. The store answers paid(transactionId, receipt)
        // or unpaid(code, message); this one always answers unpaid.
        public static void Purchase(string productId, int quantity, Action<string, string> paid, Action<int, string> unpaid)
        {
            unpaid(NotPaid, "not paid: " + quantity + " x " + productId);
        }
    }
}
