/*
 * Routing effect resolved by the name Common.BounceDisabledEffect to each platform's registered
 * implementation.
 */
using Xamarin.Forms;

namespace Common.UI.Effects
{
    public class BounceDisabledEffect : RoutingEffect
    {
        public BounceDisabledEffect() : base(FullName) { }

        public static readonly string FullName = "Common.BounceDisabledEffect";
    }
}
