/*
 * Holds a settable minimal server Version and reports compatibility with it.
 */
using System;

namespace Common.Infrastructure.Interfaces
{
    public interface IServerVersionCompatibility
    {
        bool IsCompatibleWithMinimal { get; }

        Version MinimalCompatibleVersion { get; set; }
    }
}
