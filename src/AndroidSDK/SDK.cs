namespace AndroidSDK
{
    public enum TAndroidSDKType
    {
        None = 0,
        Huawei = 1
    }

    public enum SDKResultStatus
    {
        OK = 0,// 无错误
        ErrSign = 1,// 签名错误
        ErrComm = 2,// 调用方法出错
        ErrUnSupport = 3,// 不支持该操作
        ErrParam = 4,// 参数错误
        ErrNetWork = 5,// 连接网络错误
        ErrAuth = 6,//鉴权错误
        ErrCancel = 7,//用户取消
        ErrNotInit = 8,//未初始化
        ErrCancelLogin = 9,//取消登陆
        ErrBindHigame = 10,//帐号没有绑定华为账号
        UnKnown = 11   
    }
}
