// Stand-in for ShareSDK's ContentType, ResponseState and PlatformType.
namespace cn.sharesdk.unity3d
{
    public enum ContentType
    {
        Webpage = 4,
    }

    public enum ResponseState
    {
        Success = 1,
        Fail = 2,
        Cancel = 3,
    }

    public enum PlatformType
    {
        WeChat = 22,
    }
}
