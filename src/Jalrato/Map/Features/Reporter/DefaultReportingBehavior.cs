namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// The choice preselected on the instructions page.
    /// </summary>
    public enum DefaultReportingBehavior
    {
        Empty,
        DoNotSend,
        SendAnonymous,
        SendWithUserInfo
    }
}
