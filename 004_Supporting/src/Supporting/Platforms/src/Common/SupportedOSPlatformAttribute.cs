using System.Diagnostics;

namespace System.Runtime.Versioning;

/// <summary>
/// Indicates the earliest OS version with which the API or platform is still supported.
/// </summary>
/// <remarks>
/// <para>
/// An operating system version based availability check, for example
/// <c>if (OperatingSystem.IsOSPlatformVersionAtLeast("windows", "8.1")) apicall();</c>, makes sure
/// that application won't call <c>apicall</c> when running on earlier OS versions that
/// do not have the required OS support. If the application is built with the <c>SupportedOSPlatformGuard</c>
/// diagnostic ID as non-error, the platform analyzer
/// may warn that the <c>apicall</c> makes use of APIs that are not available on all operating systems or versions.
/// When the <c>IsOSPlatformVersionAtLeast</c> health check is present,
/// the analyzer will recognize this and won't warn.
/// </para>
/// <para>
/// The order of positional arguments does not imply a precedence. When multiple attributes apply,
/// the union of all support is assumed. For example,
/// <c>[SupportedOSPlatform("windows8.1")] [SupportedOSPlatform("ios8.2")]</c>
/// tells that the attributed API is supported on ios version 8.2 onward, as well as windows version
/// 8.1 onward.
/// </para>
/// </remarks>
[Conditional("NEVER")]
[AttributeUsage(AttributeTargets.Assembly |
                AttributeTargets.Module |
                AttributeTargets.Class |
                AttributeTargets.Constructor |
                AttributeTargets.Event |
                AttributeTargets.Method |
                AttributeTargets.Property |
                AttributeTargets.Struct,
                AllowMultiple = true, Inherited = false)]
sealed class SupportedOSPlatformAttribute : Attribute
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SupportedOSPlatformAttribute"/> class.
    /// </summary>
    public SupportedOSPlatformAttribute(string platformName) { }
}
