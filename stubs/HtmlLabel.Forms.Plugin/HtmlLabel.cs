// Stand-in for the HtmlLabel.Forms.Plugin library: HtmlLabel is a Label whose Text is HTML,
// which Forms' own Label shows when its TextType is Html.
using Xamarin.Forms;

namespace LabelHtml.Forms.Plugin.Abstractions
{
    public class HtmlLabel : Label
    {
        public HtmlLabel()
        {
            TextType = TextType.Html;
        }
    }
}
