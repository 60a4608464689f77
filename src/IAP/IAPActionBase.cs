/*
 * Base for one purchase step run as a state machine. It starts Idled; Run calls the subclass's
 * RunExecute and then moves to Executed. Every SwitchState first logs the current info, then
 * updates LastState and State and calls the matching On hook. If the Idled or Executed hook
 * returns false, the action switches again straight to Failed, so a subclass reports failure by
 * returning false. The error fields feed GetActionInfo for log output, and Dispose only forwards
 * to the subclass's Release.
 */
using Common;
using System;

namespace IAP
{
    public abstract class IAPActionBase : IIAPAction, System.IDisposable
    {
        // 处理遇到的异常
        public int ErrorCode { get; set; }
        public string ErrorDetail { get; set; }
        public string ErrorMessageID { get; set; }

        // 内部状态
        public IAPState State { get; set; }
        public IAPState LastState { get; set; }

        // 执行中
        public bool IsRuning { get { return IAPState.Executed == State; } }
        // 已取消
        public bool IsCanceled { get { return IAPState.Canceled == State; } }
        // 是否失败了
        public bool IsFailed { get { return IAPState.Failed == State; } }
        // 是否已结束
        public bool IsCompleted { get { return IAPState.Completed == State; } }

        public IAPActionBase()
        {
            State = IAPState.Idled;
            LastState = State;
        }

        // 变更状态
        public void SwitchState(IAPState iState, params object[] iParams)
        {
            // Logging happens before the update, so the message shows the state being left, not
            // the one being entered.
            ShowInfo();
            // 更新旧状态和当前状态
            LastState = State;
            State = iState;
            // 处理状态事件
            switch (iState)
            {
                case IAPState.Idled:
                    // This is a nested switch: on false, LastState becomes Idled and OnFailed runs
                    // inside it, and the outer call then has nothing left to do.
                    if (!OnIdled(iParams)) SwitchState(IAPState.Failed);
                    break;
                case IAPState.TimeOuted:
                    // The bool from OnTimeouted is discarded here, so a timeout never moves to
                    // Failed by itself.
                    OnTimeouted(iParams);
                    break;
                case IAPState.Executed:
                    if (!OnExecuted(iParams)) SwitchState(IAPState.Failed);
                    break;
                case IAPState.Canceled:
                    OnCanceled(iParams);
                    break;
                case IAPState.Failed:
                    OnFailed(iParams);
                    break;
                case IAPState.Completed:
                    OnCompleted(iParams);
                    break;
            }
        }

        // 输出调试信息
        public string ShowInfo(bool isAutoOutput = true)
        {
            var aInfo = GetActionInfo();
            // When the info is empty, nothing is logged but the empty string is still returned.
            if (isAutoOutput && !string.IsNullOrEmpty(aInfo))
                Common.UtilsLog.Info("ShowInfo", aInfo);
            return aInfo;
        }

        // 释放
        public void Dispose()
        {
            Release();
        }

        public abstract bool init(params System.Object[] iParams);
        public void Run()
        {
            // Executed is entered only after RunExecute returns, and every hook then sees Executed
            // as the current State.
            RunExecute();
            SwitchState(IAPState.Executed);
        }

        protected abstract void RunExecute();

        protected virtual bool OnIdled(params object[] iParams) { return true; }

        protected virtual bool OnExecuted(params object[] iParams) { return true; }

        protected virtual bool OnTimeouted(params object[] iParams) { return false; }

        protected virtual void OnCanceled(params object[] iParams) { }

        protected abstract void OnFailed(params object[] iParams);

        protected virtual void OnCompleted(params object[] iParams) { }

        // 取得运行信息
        protected virtual string GetActionInfo()
        {
            // For example, LastState Idled, State Failed, ErrorCode 0 with no detail or message ID
            // gives "LastState:Idled State:Failed Error:(0 - - : -)".
            return string.Format("LastState:{0} State:{1} Error:({2} - {3} : {4})",
                LastState, State, ErrorCode, (string.IsNullOrEmpty(ErrorDetail) ? "-" : ErrorDetail), (string.IsNullOrEmpty(ErrorMessageID) ? "-" : ErrorMessageID));
        }

        protected abstract void Release();
    }
}
