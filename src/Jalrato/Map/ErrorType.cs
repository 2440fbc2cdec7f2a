namespace Intuit.Jalrato.Map
{
    /// <summary>
    /// Kind of error: the ErrorId of a user cancel, and the error type a problem report records.
    /// </summary>
    public enum ErrorType
    {
        ManagedException = 0,
        UnhandledUnmanagedException = 1,
        UserCancelled = 2,
        ProgrammaticError = 3
    }
}
