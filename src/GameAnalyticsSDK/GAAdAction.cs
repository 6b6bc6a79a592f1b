/*
 * Ad event kinds with explicit values 0 to 6, Undefined being 0.
 */
namespace GameAnalyticsSDK
{
    public enum GAAdAction
    {
        Undefined = 0,
        Clicked = 1,
        Show = 2,
        FailedShow = 3,
        RewardReceived = 4,
        Request = 5,
        Loaded = 6
    }
}
