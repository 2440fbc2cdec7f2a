namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// The registry hive a RegistryContentsInfo reads from.
    /// </summary>
    public enum RootKey
    {
        CurrentUser,
        LocalMachine,
        Users,
        CurrentConfig,
        ClassesRoot
    }
}
