namespace Intuit.Jalrato.Esd.Core.Portable.DeliveryInfo
{
    /// <summary>
    /// The state of a delivery target.
    /// </summary>
    public enum DeliveryTargetState
    {
    }

    /// <summary>
    /// The state of a delivery package.
    /// </summary>
    public enum DeliveryPackageState
    {
    }
}
