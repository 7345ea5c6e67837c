/*
 * Supplies release notes as tuples of title, description, version and image.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Common.UI.Interfaces
{
    public interface IReleaseNotesProvider
    {
        bool ReleaseNotesExist { get; }

        IList<(string Title, string Description, string Version, ImageSource Image)> GetReleaseNotes();
    }
}
