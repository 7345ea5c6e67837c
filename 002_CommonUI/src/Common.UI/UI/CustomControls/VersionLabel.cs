/*
 * Label that shows "Version 1.2 (34)" from SetVersionAndBuild or "Version 1.2" from SetVersion.
 */
namespace Common.UI.CustomControls
{
	/// <summary>
	/// Version text label
	/// </summary>
	public class VersionLabel : ExtendedLabel
	{
		public void SetVersionAndBuild(string version, string build)
		{
			Text = $"Version {version} ({build})";
		}
		public void SetVersion(string version)
		{
			Text = $"Version {version}";
		}
	}
}
