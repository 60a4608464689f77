/*
 * The receipt check of a paid purchase: init takes (bool product verify, string key id, string
 * transaction id, string receipt); Run sends the subclass's request, whose answer (code, product
 * verify, key id) goes to OnActionResponsed. A code other than 0 fails the step when it enters Executed.
 */
using System;

namespace IAP
{
    public delegate void ReceiptVerifyResponseCallBack(int iCode, bool iIsProductVerify, string iKeyID);

    public abstract class IAPReceiptVerifyActionBase : IAPActionBase
    {
        public bool IsProductVerify { get; private set; }
        public string KeyID { get; private set; }
        public ReceiptVerifyResponseCallBack OnActionResponsed { get; set; }

        public override bool init(params object[] iParams)
        {
            if (iParams == null || iParams.Length != 4 || !(iParams[0] is bool) || !(iParams[2] is string) || !(iParams[3] is string)) return false;
            IsProductVerify = (bool)iParams[0];
            KeyID = iParams[1] as string;
            return true;
        }

        protected abstract void SendRequest(Action<int, bool, string> iOnResponsedCallback);

        protected override void RunExecute()
        {
            SendRequest(OnResponsed);
        }

        private void OnResponsed(int iCode, bool iIsProductVerify, string iKeyID)
        {
            ErrorCode = iCode;
            if (OnActionResponsed != null) OnActionResponsed(iCode, iIsProductVerify, iKeyID);
        }

        protected override bool OnExecuted(params object[] iParams) { return ErrorCode == 0; }

        protected override void OnFailed(params object[] iParams) { }

        protected override void Release() { OnActionResponsed = null; }
    }
}
