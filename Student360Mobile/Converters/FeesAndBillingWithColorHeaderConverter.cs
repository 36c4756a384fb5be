/*
 * Turns a CardFeesAndBillingViewModel into header text: a no-fees message for a zero balance on
 * non-V10 logins, otherwise a dollar amount with an optional credit or due suffix, and an empty
 * string for any other value.
 */
using System;
using System.Globalization;
using Student360Mobile.ViewModels;
using Xamarin.Forms;

namespace Student360Mobile.Converters {
    public class FeesAndBillingWithColorHeaderConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            CardFeesAndBillingViewModel balanceVm = value as CardFeesAndBillingViewModel;
            if (balanceVm != null) {
                string balanceText = "";

                double data = 0;
                // Balance is converted to a string and parsed back, so a balance that does not
                // parse leaves balanceText empty.
                if (Double.TryParse(balanceVm.Balance.ToString(), out data)) {
                    if (data == 0 && !Globals.DistrictLogin.V10) {
                        balanceText = "No fees owed for this student.";
                    } else {
                        // Example: a balance of 12.5 with CreditOrDue "Due" gives "$12.50 Due"; a
                        // CreditOrDue of null or "NB" adds nothing, and a zero balance on a V10
                        // login shows "$0.00".
                        balanceText = "$" + data.ToString("F2");
                        balanceText += (balanceVm.CreditOrDue != null && balanceVm.CreditOrDue != "NB" ? " " + balanceVm.CreditOrDue : "");
                    }
                }

                return balanceText;
            } else {
                return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
