namespace Core.Models
{
    /// <summary>
    ///  Versions of the back-office server, written with leading zeros ("08.00.00.00").
    /// </summary>
    public static class Version
    {
        public static System.Version Parse(string version) => System.Version.Parse(version);
    }
}
