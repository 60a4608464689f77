/*
 * Demo order step: Create builds and inits the action, or logs an error and returns null.
 * SendRequest answers at once with code 0 and a fixed order ID, without contacting a server.
 */
using Common;
using System;

public class IAPOrderAction : IAP.IAPOrderActionBase
{
    public static IAPOrderAction Create(int iIAPItemID, string iProductID, int iQuantity = 1)
    {
        IAPOrderAction aAction = new IAPOrderAction();
        if (aAction != null && aAction.init(iIAPItemID, iProductID, iQuantity)) return aAction;
        UtilsLog.Error("Create", "IAPOrderAction Created Failed!!!");
        return null;
    }

    protected override void SendRequest(System.Action<int, string> iOnResponsedCallback)
    {
        if (iOnResponsedCallback != null)
        {
            OrderID = "DemoOrderID0001";
            iOnResponsedCallback(0, OrderID);
        }
    }
}
