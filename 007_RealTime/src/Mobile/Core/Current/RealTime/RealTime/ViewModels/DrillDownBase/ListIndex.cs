namespace RealTime.ViewModels.DrillDownBase
{
    /// <summary>
    /// The columns of the drill-down lists, by which they are sorted.
    /// </summary>
    public static class ListIndex
    {
        public const int LocationTime = 0;
        public const int Actual = 1;
        public const int Forecast = 2;
        public const int Delta = 3;
    }
}
