/*
 * Demo shop manager that seeds five test diamond products keyed by product ID. It builds order and
 * receipt-check actions for its base manager through their Create factories. It also mirrors step
 * states into a loading-mask flag. A button click goes through OnIAPItemClick to the inherited
 * IAPBuyItem, and the state changes that follow arrive in RefreshUIByState. That method shows the
 * mask only while a step is Executed and hides it for Idled, TimeOuted, Failed and Completed.
 */
using System.Collections.Generic;
using Common;
using IAP;

public class IAPManagerSample : IAPManagerBase<UIIAPItemElement>
{
    protected override bool initProducts()
    {
        // Dictionary.Add throws on a key that is already present, so running this twice on the
        // same map fails at the first product.
        if (_IAPItems == null) _IAPItems = new Dictionary<string, UIIAPItemElement>();

        // 测试数据
        _IAPItems.Add("com.zy.nff.dollar1", new UIIAPItemElement() { ProductId = "com.zy.nff.dollar1", Price = 0.0m, CurrencySymbol = null, IAPItemID = 1, DisplayNo = 1, Title = "钻石X10", Description = "钻石一小撮", Quantity = 20, Enable = true, });
        _IAPItems.Add("com.zy.nff.dollar2", new UIIAPItemElement() { ProductId = "com.zy.nff.dollar2", Price = 0.0m, CurrencySymbol = null, IAPItemID = 2, DisplayNo = 2, Title = "钻石X20", Description = "钻石一小桶", Quantity = 10, Enable = true, });
        _IAPItems.Add("com.zy.nff.dollar3", new UIIAPItemElement() { ProductId = "com.zy.nff.dollar3", Price = 0.0m, CurrencySymbol = null, IAPItemID = 3, DisplayNo = 3, Title = "钻石X30", Description = "钻石一小箱", Quantity = 40, Enable = true, });
        _IAPItems.Add("com.zy.nff.dollar4", new UIIAPItemElement() { ProductId = "com.zy.nff.dollar4", Price = 0.0m, CurrencySymbol = null, IAPItemID = 4, DisplayNo = 4, Title = "钻石X40", Description = "钻石一小筐", Quantity = 20, Enable = true, });
        _IAPItems.Add("com.zy.nff.dollar5", new UIIAPItemElement() { ProductId = "com.zy.nff.dollar5", Price = 0.0m, CurrencySymbol = null, IAPItemID = 5, DisplayNo = 5, Title = "钻石X50", Description = "钻石一大筐", Quantity = 20, Enable = true, });

        return true;
    }

    protected override IIAPAction CreateOrderAction(int iIAPItemID, string iProductID, OrderResponseCallBack iResponseCallback, int iQuantity = 1)
    {
        // Create returns null when init fails, and that null is handed back as is. The callback is
        // attached only to a real action.
        IAPOrderAction aOrderAction = IAPOrderAction.Create(iIAPItemID, iProductID, iQuantity);
        if (aOrderAction != null && iResponseCallback != null)
            aOrderAction.OnActionOrdered = iResponseCallback;
        return aOrderAction;
    }

    protected override IIAPAction CreateReceiptVerifyAction(bool iIsProductVerify, string iKeyID, string iTranscationID, string iReceipt, ReceiptVerifyResponseCallBack iResponseCallback)
    {
        // The verify flag, key ID, transaction ID and receipt pass straight into init, and a null
        // result is returned unchanged.
        IAPReceiptVerifyAction aOrderAction = IAPReceiptVerifyAction.Create(iIsProductVerify, iKeyID, iTranscationID, iReceipt);
        if (aOrderAction != null && iResponseCallback != null)
            aOrderAction.OnActionResponsed = iResponseCallback;
        return aOrderAction;
    }

    protected override void RefreshUIByState(IAPState iState, params object[] iParams)
    {
        UtilsLog.Info("RefreshUIByState", "State::{0}", iState);
        // Canceled has no case here, so a cancelled step leaves the mask flag as it was.
        switch (iState)
        {
            case IAPState.Idled:
                ShowLoadingMask(false);
                break;
            case IAPState.TimeOuted:
                ShowLoadingMask(false);
                System.Action aActionRetry = () => { this.OnTimeoutRetry(); };
                break;
            case IAPState.Executed:
                ShowLoadingMask(true);
                break;
            case IAPState.Failed:
                ShowLoadingMask(false);
                break;
            case IAPState.Completed:
                ShowLoadingMask(false);
                break;
        }
    }

    protected override void ShowLoadingMask(bool iVisible)
    {
        UtilsLog.Info("ShowLoadingMask", "Visible::{0}/{1}", iVisible, isLoadingMaskShowing);
        if (iVisible)
        {
            // Repeated show requests are ignored while the mask is up, so only the first one
            // counts. Hiding always clears the flag.
            if (this.isLoadingMaskShowing) return;
            this.isLoadingMaskShowing = true;
        }
        else
        {
            this.isLoadingMaskShowing = false;
        }
    }

    protected override void OnIAPItemClick(int iIAPItemID, string iProductID, int iQuantity)
    {
        UtilsLog.Info("OnIAPItemClick", "IAPItemID::{0} ProductID:{1} Quantity::{2}", iIAPItemID, iProductID, iQuantity);
        IAPBuyItem(iIAPItemID, iProductID, iQuantity);
    }

    public void OnBuyItem6Click()
    {
        // The item ID, product and quantity are fixed here; nothing comes from the caller.
        OnIAPItemClick(1, "com.zy.nff.dollar1", 1);
    }

    public void OnBuyItem12Click()
    {
        OnIAPItemClick(2, "com.zy.nff.dollar2", 1);
    }
}
