/*
 * One parameterless Get method supplies a base URL string.
 */
namespace Student360Mobile.Interfaces
{
    public interface IBaseUrl
    {
        string Get();
    }
}
