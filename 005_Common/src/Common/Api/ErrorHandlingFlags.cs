/*
 * Flags that choose which API failures are reported to the user. AllErrors sets every bit except
 * EmulateError.
 */
using System;

using Xamarin.Forms;

namespace Common.Api
{
    [Flags]
    public enum ErrorHandlingFlags
    {
        None = 0,
        EmulateError = 1 << 0,
        NetworkErrors = 1 << 1,
        MissingNetworkErrors = 1 << 2,
        AllErrors = ~EmulateError,
    }
}
