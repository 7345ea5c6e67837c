/*
 * Reports that no release notes exist and returns null instead of a list.
 */
using System.Collections.Generic;
using Common.UI.Interfaces;
using Xamarin.Forms;

namespace Common.UI.Providers
{
    internal class ReleaseNotesProvider : IReleaseNotesProvider
    {
        public bool ReleaseNotesExist => false;

        public IList<(string Title, string Description, string Version, ImageSource Image)> GetReleaseNotes()
        {
            return null;
        }
    }
}
