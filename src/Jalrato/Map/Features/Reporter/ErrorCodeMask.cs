using System;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// High bits OR'ed into a hashed error code (the hash fills the low 32 bits), telling
    /// managed from unmanaged errors.
    /// </summary>
    [Flags]
    public enum ErrorCodeMask : long
    {
        MANAGEDMASK = 0x100000000,
        UNMANAGEDMASK = 0x200000000
    }
}
