using System.Runtime.Serialization;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Common.Enums
{
    /// <summary>
    /// Company Type
    /// </summary>
    // ReSharper disable once InconsistentNaming
    [JsonConverter(typeof(StringEnumConverter))]
    public enum CompanyType
    {
        /// <summary>
        /// Restaurant
        /// </summary>
        [EnumMember(Value = "R")]
        Restaurant,

        /// <summary>
        /// Warehouse
        /// </summary>
        [EnumMember(Value = "W")]
        Warehouse,

        /// <summary>
        /// Cruise line
        /// </summary>
        [EnumMember(Value = "C")]
        CruiseLine,

        /// <summary>
        /// Single hotel
        /// </summary>
        [EnumMember(Value = "S")]
        HotelSingle,

        /// <summary>
        /// Multi hotel
        /// </summary>
        [EnumMember(Value = "M")]
        HotelMulti,

        /// <summary>
        /// Vendor
        /// </summary>
        [EnumMember(Value = "V")]
        Vendor
    }
}
