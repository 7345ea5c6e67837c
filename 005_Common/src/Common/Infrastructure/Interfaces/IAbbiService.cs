namespace Common.Infrastructure.Interfaces
{
    /// <summary>
    /// Contract with three calls: Initialize with app credentials, Start for a user, and
    /// StopService.
    /// </summary>
    public interface IAbbiService
    {
        void Initialize(string appId, string appSecretKey);

        void Start(string userId);

        void StopService();
    }
}
