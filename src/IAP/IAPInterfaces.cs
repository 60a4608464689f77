/*
 * Declares the purchase contracts: a transaction state enum, the IIAP store interface and the
 * IIAPAction step interface. IIAP pairs calls with like-named events. For example,
 * ValidateProducts pairs with OnProductsValidationCompleted and OnProductsValidationFailed, and
 * RestoreCompletedTransactions pairs with onStartedRestoring and onFinishedRestoring. IIAPAction
 * keeps an error code, an error detail and a message id, together with a current and a previous
 * IAPState. It moves between states through SwitchState.
 */
using System;
using System.Collections.Generic;

namespace IAP
{
    public enum TransactionState
    {
        /// <summary>
        /// Purchasing is 0, so a default TransactionState reads as Purchasing, not Unknown.
        /// </summary>
        Purchasing, Purchased, Failed, Restored, Deferred, Unknown
    }

#region IIAP
    public interface IIAP
    {
        /// <summary>
        /// The completed and restored events share the same four-argument shape, so one handler
        /// method can subscribe to both.
        /// </summary>
        event Action<string, int, string, string> OnTransactionCompleted;
        event Action<string, int, string>         OnTransactionFailed;
        event Action<string>                      OnTransactionCancelled;   
        event Action<string, int, string, string> OnTransactionRestored;     
        event Action<string>                      OnTransactionStarted;      
        event Action<string>                      onTransactionDeferred;     

        void StartProcessing();
        void StopProcessing();

        //Validated product
        event Action<bool, Dictionary<string, IIAPProduct>> OnProductsValidationCompleted;
        event Action<string, int>                           OnProductsValidationFailed;
        event Action                                        onFinishedRestoring;
        event Action<string, int>                           onFinishedRestoringWithError;
        event Action<string[]>                              onStartedProductsValidation;
        event Action                                        onStartedRestoring;

        void                      ValidateProducts(string[] products);
        IEnumerable<IIAPProduct>  GetValidatedProducts();
        int                       GetValidatedProductsCount();
        /// <summary>
        /// Looks a product up by string id, which matches the string keys of the dictionary passed
        /// by OnProductsValidationCompleted.
        /// </summary>
        IIAPProduct               GetValidatedProduct(string productId);

        //Pay
        void                      StartTransaction(string product);
        void                      StartTransaction(string product, int quantity);
        void                      RestoreCompletedTransactions();
        void                      FinalizeTransaction(string transactionID);
        bool                      IsEnabled();         
    }
#endregion //IIAP

#region IIAPAction
    public interface IIAPAction
    {
        int    ErrorCode     { set; get; }
        string ErrorDetail   { get; set; }
        string ErrorMessageID{ get; set; }
        IAPState State { get; set; }
        IAPState LastState{ get; set; }
        bool IsRuning     { get; }
        bool IsCanceled   { get; }
        bool IsFailed     { get; }
        bool IsCompleted  { get; }

        /// <summary>
        /// Because of params, callers can pass no extra arguments; C# then supplies an empty array,
        /// not null.
        /// </summary>
        void SwitchState(IAPState iState, params object[] iParams);
        void Run();
        string ShowInfo(bool isAutoOutput = true);
    }
#endregion //IIAPAction
}
