/*
 * Adds registrations to the dependency container it is given.
 */
namespace Common.Infrastructure.Interfaces
{
    public interface IDependenciesRegistrar
    {
        void Register(IDependencyContainer container);
    }
}
