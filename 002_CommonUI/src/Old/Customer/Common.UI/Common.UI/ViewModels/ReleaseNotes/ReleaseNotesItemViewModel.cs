/*
 * Plain data for one release-notes entry; its warning is shown only when the warning text is
 * non-empty.
 */
using Xamarin.Forms;
using Common.Enums;
using Common.ViewModels;

namespace Common.UI.ViewModels.ReleaseNotes
{
	public class ReleaseNotesItemViewModel : BaseViewModel
	{
		public string Title { get; set; }
		public string Description { get; set; }
		public ImageSource Image { get; set; }
		public string Warning { get; set; }
		public bool IsWarningVisible => !string.IsNullOrEmpty(Warning);
	}
}
