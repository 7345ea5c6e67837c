namespace Common.Infrastructure.Interfaces
{
    /// <summary>
    ///  Registers the platform's own services; the platform hands it to DependencyService.
    /// </summary>
    public interface IPlatformDependencyRegistrar
    {
        void Register(IDependencyContainer container);
    }
}
