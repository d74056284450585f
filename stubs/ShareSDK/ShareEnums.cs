// Stand-in for ShareSDK's ContentType, ResponseState and PlatformType.
namespace cn.sharesdk.unity3d
{
    public enum ContentType
    {
        Auto = 0,
        Text = 1,
        Image = 2,
        Webpage = 4,
    }

    public enum ResponseState
    {
        Begin = 0,
        Success = 1,
        Fail = 2,
        Cancel = 3,
    }

    public enum PlatformType
    {
        Unknown = 0,
        WeChat = 22,
        WeChatMoments = 23,
    }
}
