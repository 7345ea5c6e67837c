namespace Common.Infrastructure.Interfaces
{
    public interface IRalbeTiaService
    {
        void Initialize(string appId, string appSecretKey);

        void Start(string userId);

        void StopService();
    }
}
