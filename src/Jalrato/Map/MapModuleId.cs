namespace Intuit.Jalrato.Map
{
    /// <summary>
    /// Identifies the MAP module an exception belongs to (MapArchitectureException.ModuleId).
    /// </summary>
    public enum MapModuleId
    {
        MapCore = 1,
        Reporter = 2,
        ShareableUIs = 3
    }
}
