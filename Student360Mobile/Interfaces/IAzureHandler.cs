using System.Threading.Tasks;

namespace Student360Mobile.Interfaces
{
    public interface IAzureHandler
    {
        /// <summary>
        /// Upload registration details to AZURE
        /// </summary>
        Task SaveRegistrationToAzure(int userId);
    }
}
