/*
 * Device permissions as bit values; Notifications takes the lowest bit.
 */
namespace Common.Enums
{
    public enum MobilePermission
    {
        Notifications = 1 << 0
    }
}
