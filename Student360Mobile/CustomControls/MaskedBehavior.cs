using System.Linq;
using Xamarin.Forms;

namespace Student360Mobile.CustomControls
{
    // Keeps an entry's text in the shape of Mask: each X takes the next digit typed, other characters are put in as they stand.
    public class MaskedBehavior : Behavior<Entry>
    {
        public string Mask { get; set; }

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(entry);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            if (string.IsNullOrEmpty(e.NewTextValue) || string.IsNullOrEmpty(Mask))
                return;

            var digits = new string(e.NewTextValue.Where(char.IsDigit).ToArray());
            var text = "";
            var next = 0;
            foreach (var c in Mask)
            {
                if (next == digits.Length)
                    break;
                text += c == 'X' ? digits[next++] : c;
            }
            if (entry.Text != text)
                entry.Text = text;
        }
    }
}
