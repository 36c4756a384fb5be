/*
 * Drives the fee, meal-service and online-payment screens through Phone, which starts a fresh app
 * for each test and waits for each text before acting on it. Open signs a parent in, closes the
 * pop-up and taps a menu row. Deposit builds on Open: it types amounts into the payment page's
 * entries and asks for verification. History then reads the result back from the page's second
 * tab. Expected amounts, dates and states come from the seeded server data.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace Student360Mobile.Tests
{
    /// <summary>Fees and billing, meal service and online payments (parent1: Sofia Lopez is shown first).</summary>
    public class MoneyTests
    {
        /// <summary>
        /// Signs the parent in, closes the pop-up with the toolbar's Done, opens the menu and taps
        /// the row; menu rows render with a leading "| ".
        /// </summary>
        static Phone Open(string menuRow)
        {
            var phone = new Phone();
            phone.SignIn("parent1", "Parent#2026");
            phone.Tap("toolbar: Done");
            phone.Screen.Menu();
            phone.Tap("| " + menuRow);
            return phone;
        }

        static Phone Deposit(params string[] amounts)
        {
            var phone = Open("Online Payment");
            phone.Expect("Sofia Lopez");
            for (var i = 0; i < amounts.Length; i++)
                phone.Screen.Type(phone.Screen.Find("entry:") + i, amounts[i]);
            // Lets the page finish updating after the typing before the button is looked up.
            phone.Screen.WaitIdle();
            phone.Tap("Proceed To Verification");
            return phone;
        }

        /// <summary>
        /// The payment page's second tab lists past deposits, and each row is tapped by its total.
        /// </summary>
        static void History(Phone phone, string total)
        {
            phone.Screen.Tab(2);
            phone.Screen.WaitIdle();
            phone.Tap(total);
        }

        [Fact]
        public void ParentSeesBalancesAndAFeesPayments()
        {
            var phone = Open("Fee Title");
            phone.Expect("Total Balance");
            var screen = phone.Shows;
            Assert.Contains("Prior Balance\n    $8.00\n    Due", screen);
            Assert.Contains("Balance\n    $27.50\n    Due", screen);
            Assert.Contains("Unapplied Payments\n    $5.00\n    Credit", screen);
            // The total is derived from the rows above: 8.00 prior plus 27.50 balance minus 5.00
            // unapplied credit gives 30.50 due.
            Assert.Contains("Total Balance\n    $30.50\n    Due", screen);
            Assert.Contains("button: Online Payment", screen);
            phone.Tap("Classroom supplies");
            phone.Expect("SUP - Classroom supplies");
            Assert.Contains("10.00\n    15.00\n    Due\n    Payment at school office", phone.Shows);
        }

        [Fact]
        public void ParentSeesMealActivityPinAndADaysItems()
        {
            var phone = Open("Meal Service");
            phone.Expect("Meal PIN");
            Assert.Contains("****", phone.Shows);
            Assert.Contains("19.75", phone.Shows);
            // The PIN shows as **** until the glyph toggle is tapped.
            phone.Tap("tap: \uE8F4");
            phone.Expect("4821");
            // The meal row is matched by the date two days before today in MM/dd/yy form, so the
            // seeded activity must move with the current day.
            phone.Tap(DateTime.Today.AddDays(-2).ToString("MM/dd/yy") + " |");
            phone.Expect("Itemized Details");
            Assert.Contains("Lunch A La Carte\n    0.50", phone.Shows);
            Assert.Contains("Milk", phone.Shows);
        }

        [Fact]
        public void ParentPaysAndTheUnpaidInvoiceIsListed()
        {
            // Two entries of 10 and 12.50 make the 22.50 total shown in the summary.
            var phone = Deposit("10", "12.50");
            phone.Expect("Deposit Total Summary $22.50.");
            phone.Tap("Go Rev Trak");
            phone.Expect("toolbar: Exit Rev Trak");
            phone.Tap("toolbar: Exit Rev Trak");
            History(phone, "| 22.50");
            // After leaving the checkout without any answer from the provider, the deposit is
            // listed as Pending.
            phone.Expect("Pending");
            Assert.Contains("Sofia Lopez\n    Field trip\n    12.50", phone.Shows);
        }

        [Fact]
        public void ReturnFromVerificationDropsTheInvoice()
        {
            var phone = Deposit("7.25");
            phone.Expect("Deposit Total Summary $7.25.");
            phone.Tap("Edit Payment");
            phone.Expect("Proceed To Verification");
            // After Edit Payment, the history tab lists only the earlier 20.00 deposit and not the
            // 7.25 invoice.
            phone.Screen.Tab(2);
            phone.Expect("| 20.00");
            Assert.DoesNotContain("7.25", phone.Shows);
        }

        [Fact]
        public void ProvidersUnpaidAnswerIsSavedAsDeclined()
        {
            var phone = Deposit("3.10");
            phone.Tap("Go Rev Trak");
            phone.Expect("toolbar: Exit Rev Trak");
            // The checkout took no payment: the web page goes to the app's catch-all address, as the renderer reports it.
            phone.Screen.Loop.Invoke(() =>
            {
                // Runs on the UI loop; the casts expect the page content to be a Grid that holds
                // exactly one WebView, or Single throws.
                var web = ((Grid)((ContentPage)phone.Screen.CurrentPage).Content).Children.OfType<WebView>().Single();
                // Reads the invoice number from the tid parameter in the HTML that the WebView
                // loaded.
                var invoice = System.Text.RegularExpressions.Regex.Match(((HtmlWebViewSource)web.Source).Html, @"tid=(\d+)").Groups[1].Value;
                // Raises the navigating event with that invoice and the error markers, the address
                // the app gets when no payment was taken.
                web.SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, web.Source, $"file:///android_asset/foo.html?tid={invoice}&hexId=error&amt=UnableToParse"));
            });
            phone.Expect("!! alert: Error");
            phone.Answer("1");
            History(phone, "| 3.10");
            // The refused checkout is kept, and history shows it as Declined.
            phone.Expect("Declined");
        }

        [Fact]
        public void DepositsAreRefusedWhenEmptyNegativeOrOverOwed()
        {
            // With no amounts the total is 0.00, so verification is refused.
            var phone = Deposit();
            phone.Expect("Total desposit cannot be 0.00.");
            phone.Answer("OK");
            phone.Type("entry:", "-5");
            phone.Expect("Negative Deposit Error");
            phone.Answer("OK");
            // The negative value is cleared from the first entry, and the total drops back to
            // 0.00.
            Assert.Contains("[1] entry: ()", phone.Shows);
            Assert.Contains("Total Deposit\n    0.00", phone.Shows);
            // 13 in the second entry exceeds the 12.50 owed and is refused.
            phone.Screen.Type(phone.Screen.Find("entry:") + 1, "13");
            phone.Expect("Deposit More Than Owed: 12.50");
            while (phone.Screen.Answer("OK")) phone.Screen.WaitIdle();
            phone.Tap("Proceed To Verification");
            phone.Expect("Total desposit cannot be 0.00.");
        }
    }
}
