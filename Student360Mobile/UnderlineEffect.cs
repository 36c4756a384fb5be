/*
 * Routing effect that the platform resolves by the ID "Student360Mobile.UnderlineEffect".
 */
using Xamarin.Forms;

namespace Student360Mobile
{
    public class UnderlineEffect : RoutingEffect
    {
        public const string EffectNamespace = "Student360Mobile";

        public UnderlineEffect()
            : base($"{EffectNamespace}.UnderlineEffect")
        {
        }
    }
}
