/*
 * Profile of the signed-in user inside ApiSessionState: ids, names, language, group and permission
 * names. Its stored HasMultipleLocations flag is separate from the computed one on
 * LoginResultApiModel.
 */
using System.Collections.Generic;

namespace Common.Api.Models.Login
{
    public class SessionUser
    {
        public long CreatorLocationId { get; set; }
        public string Username { get; set; }
        public long UserId { get; set; }
        public string UserFirstName { get; set; }
        public string UserLastName { get; set; }
        public string UserFullName { get; set; }
        public string UserLanguage { get; set; }
        public int UserGroupId { get; set; }
        public bool HasMultipleLocations { get; set; }
        public IList<string> PermissionList { get; set; }
    }
}
