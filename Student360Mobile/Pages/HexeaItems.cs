/*
 * Declares two plain data types whose properties are all public and settable: a line item holding
 * codes, payee details and price, tax and fee amounts, and a payment response pairing an
 * identifier with an amount.
 */
using Acr.UserDialogs;
using Newtonsoft.Json.Linq;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace Student360Mobile.Pages
{
    public class HexeaItems
    {
        public string orderReferenceID { get; set; }
        public string productCode { get; set; }
        public string accountCode { get; set; }
        public string description { get; set; }
        /// <summary>
        /// Price, tax and fee are doubles, unlike the response amount.
        /// </summary>
        public double extendedPrice { get; set; }
        public double extendedTax { get; set; }
        public string payeeID { get; set; }
        public string payeeName { get; set; }
        public double serviceFee { get; set; }
    }

    public class HexeaPaymentResponse
    {
        public string HexeaPaymentID { get; set; }
        /// <summary>
        /// This amount is a string, so it must be parsed before any arithmetic with the line item
        /// doubles.
        /// </summary>
        public string amount { get; set; }
    }

}
