/*
 * Biometric prompt contract: awaitable bool Authenticate, an availability check, and a read-write
 * IsAuthenticated flag.
 */
using System.Threading.Tasks;

namespace Student360Mobile.Interfaces
{
    public interface IBiometricPopupInterface
    {
        Task<bool> Authenticate(string Title="",string SubTitle="",string Description="", string CancelText = "Cancel");
        bool IsAuthenticated { set; get; }
        bool BiometricAvailable();
    }
}
