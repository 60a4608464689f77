/*
 * The order step of a purchase: init takes (int item id, string product id, int quantity); Run sends
 * the subclass's request, whose answer (code, order id) goes to OnActionOrdered. A code other than 0
 * fails the step when it enters Executed.
 */
using System;

namespace IAP
{
    public delegate void OrderResponseCallBack(int iCode, string iOrderID);

    public abstract class IAPOrderActionBase : IAPActionBase
    {
        public string OrderID { get; set; }
        public OrderResponseCallBack OnActionOrdered { get; set; }

        public override bool init(params object[] iParams)
        {
            if (iParams == null || iParams.Length != 3 || !(iParams[0] is int) || !(iParams[1] is string) || !(iParams[2] is int)) return false;
            return !string.IsNullOrEmpty((string)iParams[1]) && (int)iParams[2] > 0;
        }

        protected abstract void SendRequest(Action<int, string> iOnResponsedCallback);

        protected override void RunExecute()
        {
            SendRequest(OnResponsed);
        }

        private void OnResponsed(int iCode, string iOrderID)
        {
            ErrorCode = iCode;
            if (OnActionOrdered != null) OnActionOrdered(iCode, iOrderID);
        }

        protected override bool OnExecuted(params object[] iParams) { return ErrorCode == 0; }

        protected override void OnFailed(params object[] iParams) { }

        protected override void Release() { OnActionOrdered = null; }
    }
}
