namespace Common.Attributes
{
    public sealed class SelectLocationAttribute : NavigationAttribute
    {
    }
}
