/*
 * Holds one translated text entry: the English source, its translation, the language by name and
 * id, a RichText flag and a status.
 */
namespace Student360Mobile.Models
{
    public class TranslationsDTO
    {
        public int ID { get; set; }
        public string English { get; set; }
        public string Translation { get; set; }
        public string Language { get; set; }
        public int Language_ID { get; set; }
        public bool RichText { get; set; }
        public string Status { get; set; }
    }
}
