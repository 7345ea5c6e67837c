/*
 * Maps the ApplicationSetting table: one string value per setting type.
 */
using Common.Enums;
using SQLite;

namespace Common.DB.Models
{
    [Table("ApplicationSetting")]
    public class ApplicationSettingDBModel
    {
        [PrimaryKey]
        public SettingType Key { get; set; }

        public string Value { get; set; }
    }
}
