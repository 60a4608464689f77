/*
 * Base of a shop: Awake lists the products (initProducts) and opens the store (BillingIAP). A purchase
 * (IAPBuyItem) first runs the order step; when it is Executed the store is asked for the transaction,
 * and the store's answer drives RefreshUIByState: not paid → Failed; paid → the receipt check step,
 * then Completed (the transaction finalized) or Failed; cancelled → Canceled.
 */
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace IAP
{
    public abstract class IAPManagerBase<T> : MonoBehaviour
    {
        protected Dictionary<string, T> _IAPItems;
        protected bool isLoadingMaskShowing;
        private IIAP store;
        private string orderID;
        // The last purchase, for OnTimeoutRetry
        private System.Action lastBuy;

        private void Awake()
        {
            if (!initProducts()) UtilsLog.Error("IAPManager", "initProducts Failed!!!");
            store = new BillingIAP();
            store.OnTransactionCompleted += OnTransactionCompleted;
            store.OnTransactionFailed += OnTransactionFailed;
            store.OnTransactionCancelled += iProductID => RefreshUIByState(IAPState.Canceled, iProductID);
        }

        protected abstract bool initProducts();

        protected abstract IIAPAction CreateOrderAction(int iIAPItemID, string iProductID, OrderResponseCallBack iResponseCallback, int iQuantity = 1);

        protected abstract IIAPAction CreateReceiptVerifyAction(bool iIsProductVerify, string iKeyID, string iTranscationID, string iReceipt, ReceiptVerifyResponseCallBack iResponseCallback);

        protected abstract void RefreshUIByState(IAPState iState, params object[] iParams);

        protected abstract void ShowLoadingMask(bool iVisible);

        protected abstract void OnIAPItemClick(int iIAPItemID, string iProductID, int iQuantity);

        protected void IAPBuyItem(int iIAPItemID, string iProductID, int iQuantity)
        {
            lastBuy = () => IAPBuyItem(iIAPItemID, iProductID, iQuantity);
            orderID = null;
            IIAPAction aOrder = CreateOrderAction(iIAPItemID, iProductID, (iCode, iOrderID) => orderID = iOrderID, iQuantity);
            if (aOrder == null)
            {
                RefreshUIByState(IAPState.Failed);
                return;
            }
            aOrder.Run();
            RefreshUIByState(aOrder.State);
            if (aOrder.IsRuning) store.StartTransaction(iProductID, iQuantity);
        }

        protected void OnTimeoutRetry()
        {
            if (lastBuy != null) lastBuy();
        }

        private void OnTransactionFailed(string iProductID, int iCode, string iMessage)
        {
            UtilsLog.Info("OnTransactionFailed", "ProductID::{0} Code::{1} {2}", iProductID, iCode, iMessage);
            RefreshUIByState(IAPState.Failed, iProductID, iCode, iMessage);
        }

        // Paid: the receipt is checked against the order before the purchase counts
        private void OnTransactionCompleted(string iProductID, int iQuantity, string iTransactionID, string iReceipt)
        {
            IIAPAction aVerify = CreateReceiptVerifyAction(true, orderID, iTransactionID, iReceipt, null);
            if (aVerify != null) aVerify.Run();
            if (aVerify == null || !aVerify.IsRuning)
            {
                RefreshUIByState(IAPState.Failed, iProductID);
                return;
            }
            store.FinalizeTransaction(iTransactionID);
            RefreshUIByState(IAPState.Completed, iProductID, iQuantity);
        }
    }
}
