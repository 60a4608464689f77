/*
 * The store (IIAP) over the platform's billing plug-in (Billing.BillingService). It offers the
 * purchase only: StartTransaction raises OnTransactionStarted, then the plug-in's answer as
 * OnTransactionCompleted(product, quantity, transaction id, receipt) or OnTransactionFailed(product,
 * code, message). It validates and restores nothing, so those events never come.
 */
using System;
using System.Collections.Generic;
using Billing;

namespace IAP
{
    public class BillingIAP : IIAP
    {
        public event Action<string, int, string, string> OnTransactionCompleted;
        public event Action<string, int, string> OnTransactionFailed;
        public event Action<string> OnTransactionCancelled;
        public event Action<string, int, string, string> OnTransactionRestored;
        public event Action<string> OnTransactionStarted;
        public event Action<string> onTransactionDeferred;
        public event Action<bool, Dictionary<string, IIAPProduct>> OnProductsValidationCompleted;
        public event Action<string, int> OnProductsValidationFailed;
        public event Action onFinishedRestoring;
        public event Action<string, int> onFinishedRestoringWithError;
        public event Action<string[]> onStartedProductsValidation;
        public event Action onStartedRestoring;

        public void StartProcessing() { }

        public void StopProcessing() { }

        public void ValidateProducts(string[] products) { throw new NotSupportedException(); }

        public IEnumerable<IIAPProduct> GetValidatedProducts() { return new IIAPProduct[0]; }

        public int GetValidatedProductsCount() { return 0; }

        public IIAPProduct GetValidatedProduct(string productId) { return null; }

        public void StartTransaction(string product)
        {
            StartTransaction(product, 1);
        }

        public void StartTransaction(string product, int quantity)
        {
            if (OnTransactionStarted != null) OnTransactionStarted(product);
            BillingService.Purchase(product, quantity,
                (transactionID, receipt) => { if (OnTransactionCompleted != null) OnTransactionCompleted(product, quantity, transactionID, receipt); },
                (code, message) => { if (OnTransactionFailed != null) OnTransactionFailed(product, code, message); });
        }

        public void RestoreCompletedTransactions() { throw new NotSupportedException(); }

        // Nothing is kept open by the plug-in
        public void FinalizeTransaction(string transactionID) { }

        public bool IsEnabled() { return true; }
    }
}
