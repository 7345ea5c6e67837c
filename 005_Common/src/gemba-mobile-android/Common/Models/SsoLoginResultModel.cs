/*
 * Mutable SSO login result: a login flag, the user name, a location id and the location records.
 */
using System.Collections.Generic;
using Common.DB.Models;

namespace Common.Models
{
    public class SsoLoginResultModel
    {
        public bool UserLoggedIn { get; set; }
        public string UserName { get; set; }
        public long LocationId { get; set; }
        public IList<LocationDBModel> Locations { get; set; }
    }
}
