/*
 * Demo receipt check: Create builds and inits the action, or logs and returns null. SendRequest
 * replies at once with code 0, echoing the product-verify flag and key ID back without contacting
 * a server.
 */
using Common;
using System;

public class IAPReceiptVerifyAction : IAP.IAPReceiptVerifyActionBase
{
    public static IAPReceiptVerifyAction Create(bool iIsProductVerify, string iKeyID, string iTranscationID, string iReceipt)
    {
        IAPReceiptVerifyAction aAction = new IAPReceiptVerifyAction();
        if (aAction != null && aAction.init(iIsProductVerify, iKeyID, iTranscationID, iReceipt)) return aAction;
        UtilsLog.Error("Create", "IAPReceiptVerifyAction Created Failed!!!");
        return null;
    }

    protected override void SendRequest(System.Action<int, bool, string> iOnResponsedCallback)
    {
        if (iOnResponsedCallback != null)
        {
            iOnResponsedCallback(0, IsProductVerify, KeyID);
        }
    }
}
