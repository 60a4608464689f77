public enum WeatherType
{
    LeiYun = 0,         //雷云
    HeiDong = 1,        //黑洞
    XuanFeng = 2,       //旋风
    
    num = 3,
}
