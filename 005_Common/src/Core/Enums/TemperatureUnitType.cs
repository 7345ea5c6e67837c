/*
 * Temperature units, with None as the default value 0.
 */
namespace Core.Enums
{
    public enum TemperatureUnitType
    {
        None,
        Celsius,
        Fahrenheit
    }
}
