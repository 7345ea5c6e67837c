/*
 * Numbers the local database scheme versions in ascending order, with Unassigned as zero and Last
 * carrying the same value as the newest version.
 */
namespace RealTime.Enums
{
    public enum DBSchemeVersion
    {
        Unassigned = 0,
        Version_1_0_0 = 1,
        Version_2_0_0 = 2,
        Version_2_1_0 = 3,
        Version_2_1_2 = 4,
        Version_2_2_0 = 5,
        Version_2_3_0 = 6,
        Version_2_5_0 = 7,
        Version_2_6_0 = 7,
        Version_2_6_1 = 8,
        Version_2_7_0 = 9,
        Version_2_8_0 = 10,
        Last = 10
    }
}
