using SQLite;

namespace Common.DB.Models
{
    /// <summary>
    ///  A user who logged in on this device; the one last logged in has <see cref="IsLoggedIn"/>.
    /// </summary>
    [Table("User")]
    public class UserDBModel
    {
        [PrimaryKey]
        public string Login { get; set; }

        public long UserId { get; set; }

        public long LocationId { get; set; }

        public string FullName { get; set; }

        public bool RememberMe { get; set; }

        public bool IsLoggedIn { get; set; }
    }
}
