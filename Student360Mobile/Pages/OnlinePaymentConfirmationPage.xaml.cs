/*
 * Shows a confirmation summary of an online payment for one invoice, then hands the payer to one
 * of two web checkouts inside an embedded WebView. The constructor stores the invoice id, the
 * accounts with a positive deposit, and the totals; OnAppearing draws the account grid and the
 * summary text, and picks which Proceed button is visible from the configured payment method.
 * ProceedClicked opens either a self-submitting PayPal form or a generated page that calls a
 * checkout script. For the script-based checkout, HexeaWebview_Navigating catches the script's
 * redirect, saves the request and response through Globals.SisService, and closes the modal.
 * ReturnClicked deletes the pending online payment record instead.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Essentials;
using Student360Mobile.Models;
using Acr.UserDialogs;
using System.Threading.Tasks;
using System.Globalization;

namespace Student360Mobile.Pages
{
    public partial class OnlinePaymentConfirmationPage : ContentPage
    {
        /// <summary>
        /// Set to true when Proceed is pressed or a checkout response has been handled, and back to
        /// false on Return or when the WebView cannot be built; this page only writes it.
        /// </summary>
        public bool Completed { get; set; }
        private readonly List<OnlinePayment> _accounts;
        /// <summary>
        /// Line items sent in the checkout request built by GoToHexea.
        /// </summary>
        private readonly List<HexeaItems> _hexeaItemList;
        private readonly double _deposit;
        private readonly double _serviceCharge;
        /// <summary>
        /// Deposit plus service charge, the amount both checkouts charge; for example 50 and 2.5
        /// give 52.5, sent as "52.50".
        /// </summary>
        private readonly double _transTotal;
        private readonly OnlinePaymentConfiguration _config;
        private Grid _accountGrid;
        private int _invoiceId;
        /// <summary>
        /// Checkout request JSON built by GoToHexea, kept so the navigation handler can save it
        /// next to the payment response.
        /// </summary>
        private string hexeaRequesJSON;

        public OnlinePaymentConfirmationPage(int invoiceId, List<OnlinePayment> accounts, double serviceCharge, double deposit, OnlinePaymentConfiguration config, List<HexeaItems> hexeaItemList)
        {
            InitializeComponent();
            
            Completed = false;
            _invoiceId = invoiceId;
            // Only accounts with a positive deposit are kept, so zero or negative rows never
            // appear in the grid; the totals still come from the deposit and serviceCharge
            // arguments, not from these rows.
            _accounts = accounts.Where(a => a.DepositAmount > 0).ToList();
            _serviceCharge = serviceCharge;
            _deposit = deposit;
            _transTotal = _deposit + _serviceCharge;
            _config = config;
            _hexeaItemList = hexeaItemList;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Shows an alert whenever the service sends the "NOTC" message while this page is
            // visible; OnDisappearing removes the subscription, so repeat appearances do not stack
            // handlers.
            MessagingCenter.Subscribe<Services.VelneVoService>(this, "NOTC", (sender) =>
            {
                DisplayAlert(Resx.AppResources.NOTC, Resx.AppResources.NOTCMessage, "OK");
            });

            // An invoice id of 0 is taken as a failed setup: an alert is shown and the app returns
            // to the root page without drawing anything.
            if (_invoiceId == 0)
            {
                TransactionFailed();
                return;
            }

            DrawAccountGrid();
            DrawTotals();
            
            // Payment method 0 selects the PayPal path; every other value selects the RevTrak
            // button and the GoToHexea checkout.
            if (_config.PaymentMethod == 0)
            {
                btnPayPal.IsVisible = true;
                btnRevTrak.IsVisible = false;
            }
            else
            {
                btnPayPal.IsVisible = false;
                btnRevTrak.IsVisible = true;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<Services.VelneVoService>(this, "NOTC");
        }

        private void ProceedClicked(object sender, EventArgs e)
        {
            // Checked again here so Proceed cannot start a checkout for invoice 0.
            if (_invoiceId == 0)
            {
                TransactionFailed();
                return;
            }

            Completed = true;

            if (_config.PaymentMethod == 0)
            {
                GoToPayPal();
            }
            else
            {
                GoToHexea();
            }
        }
        /// <summary>
        /// Async void, so callers continue at once; the alert is awaited before the navigation
        /// stack is popped to the root.
        /// </summary>
        private async void TransactionFailed()
        {
            await DisplayAlert("Message", "Something went wrong. Please try after some time.", "OK");
            await Navigation.PopToRootAsync();
        }
        private async void ReturnClicked(object sender, EventArgs e)
        {
            Completed = false;
            // The pending payment record for this invoice is deleted on the server before the
            // modal closes, so backing out leaves no open payment behind.
            await Globals.SisService.DeleteOnlinePayment(_invoiceId);
            await Navigation.PopModalAsync();
        }

        /// <summary>
        /// Builds a three-column grid (account, balance, deposit), grouping accounts by student;
        /// lastGridRow always holds the index of the row just filled. With two accounts for student
        /// A and one for student B, the rows are: 0 header, 1 name A, 2 and 3 accounts, 4
        /// separator, 5 name B, 6 account, 7 separator, 8 total deposit, then 9 service charge if
        /// any and the transaction total on the last row.
        /// </summary>
        private void DrawAccountGrid()
        {
            _accountGrid = new Grid
            {
                RowDefinitions = { new RowDefinition() { Height = GridLength.Auto } },
                ColumnDefinitions =
                {
                    new ColumnDefinition() { Width = GridLength.Star },
                    new ColumnDefinition() { Width = GridLength.Auto },
                    new ColumnDefinition() { Width = GridLength.Auto }
                },
            };

            // "none" is the marker for no student drawn yet; DrawNameLabel compares against it to
            // skip the separator before the first name.
            var studentName = "none";

            _accountGrid.Children.Add(
                new Label
                {
                    Text = Resx.AppResources.Account,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(2, 0)
                },
                0, 0);

            _accountGrid.Children.Add(
                new Label
                {
                    Text = Resx.AppResources.Balance,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(2, 0)
                },
                1, 0);

            _accountGrid.Children.Add(
                new Label
                {
                    Text = Resx.AppResources.Deposit,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(2, 0)
                },
                2, 0);

            var lastGridRow = 0;

            foreach (var account in _accounts)
            {
                // A new name header is drawn whenever the student changes between consecutive
                // accounts, so grouping depends on the caller ordering accounts by student.
                if (account.StudentName != studentName)
                {
                    DrawNameLabel(ref studentName, ref lastGridRow, account);
                }

                _accountGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                lastGridRow++;

                _accountGrid.Children.Add(
                    new Label
                    {
                        Text = account.AccountDescription ?? "",
                        Margin = new Thickness(2, 0)
                    },
                    0, lastGridRow);

                _accountGrid.Children.Add(
                    new Label
                    {
                        Text = account.AccountBalance.ToString("F2"),
                        HorizontalOptions = LayoutOptions.End,
                        Margin = new Thickness(2, 0)
                    },
                    1, lastGridRow);

                _accountGrid.Children.Add(
                    new Label
                    {
                        Text = account.DepositAmount.ToString("F2"),
                        HorizontalOptions = LayoutOptions.End,
                        Margin = new Thickness(2, 0)
                    },
                    2, lastGridRow);
            }

            lastGridRow++;

            var boxView1 = new BoxView()
            {
                HeightRequest = 1,
                Color = Color.Gray,
                Margin = new Thickness(0, 5, 0, 5),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            _accountGrid.Children.Add(boxView1, 0, lastGridRow);
            Grid.SetColumnSpan(boxView1, 3);

            lastGridRow++;

            _accountGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            _accountGrid.Children.Add(
                new Label
                {
                    Text = Resx.AppResources.TotalDeposit,
                    HorizontalOptions = LayoutOptions.End
                },
                0, lastGridRow);

            // The label just added is the last child, so this makes the caption span the account
            // and balance columns and leaves the value in the third column.
            Grid.SetColumnSpan(_accountGrid.Children.Last(), 2);

            _accountGrid.Children.Add(
                new Label
                {
                    Text = _deposit.ToString("F2"),
                    HorizontalOptions = LayoutOptions.End
                },
                2, lastGridRow);

            // The service charge row is shown only when there is a positive charge; the
            // transaction total row always appears.
            if (_serviceCharge > 0)
            {
                lastGridRow++;

                _accountGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                _accountGrid.Children.Add(
                    new Label
                    {
                        Text = Resx.AppResources.ServiceCharge,
                        HorizontalOptions = LayoutOptions.End
                    },
                    0, lastGridRow);

                Grid.SetColumnSpan(_accountGrid.Children.Last(), 2);

                _accountGrid.Children.Add(
                    new Label
                    {
                        Text = _serviceCharge.ToString("F2"),
                        HorizontalOptions = LayoutOptions.End
                    },
                    2, lastGridRow);
            }

            lastGridRow++;

            _accountGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            _accountGrid.Children.Add(
                new Label
                {
                    Text = Resx.AppResources.TransactionTotal,
                    HorizontalOptions = LayoutOptions.End
                },
                0, lastGridRow);

            Grid.SetColumnSpan(_accountGrid.Children.Last(), 2);

            _accountGrid.Children.Add(
                new Label
                {
                    Text = _transTotal.ToString("F2"),
                    HorizontalOptions = LayoutOptions.End
                },
                2, lastGridRow);

            // The finished grid is appended to the stack each time this method runs.
            OnlinePaymentStack.Children.Add(_accountGrid);
        }

        /// <summary>
        /// Both counters are passed by ref so the caller's row index and current student advance
        /// with the rows added here.
        /// </summary>
        private void DrawNameLabel(ref string studentName, ref int lastGridRow, OnlinePayment account)
        {
            Label studentNameLabel;

            // A gray separator spanning all three columns goes between student groups but not
            // above the first one.
            if (studentName != "none")
            {
                var boxView = new BoxView()
                {
                    HeightRequest = 1,
                    Color = Color.Gray,
                    Margin = new Thickness(0, 5, 0, 5),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                lastGridRow++;

                _accountGrid.Children.Add(boxView, 0, lastGridRow);
                Grid.SetColumnSpan(boxView, 3);
            }

            _accountGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

            lastGridRow++;

            studentNameLabel = new Label
            {
                Text = account.StudentName,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(2, 0)
            };

            _accountGrid.Children.Add(studentNameLabel, 0, lastGridRow);
            // Recording the drawn name makes the caller skip this header for the student's next
            // accounts.
            studentName = account.StudentName;
        }

        /// <summary>
        /// Builds one sentence such as "... $50.00 plus ... $2.50 for a total of $52.50." using the
        /// resource texts; the service charge part is added only for a positive charge, and a hint
        /// naming the selected checkout follows.
        /// </summary>
        private void DrawTotals()
        {
            var totalLabel = new Label
            {
                Text = Resx.AppResources.DepositTotalSummary + " $" + _deposit.ToString("F2"),
                TextColor = Color.DarkRed
            };

            if (_serviceCharge > 0)
            {
                totalLabel.Text += " " + Resx.AppResources.PlusServiceCharge + " $" + _serviceCharge.ToString("F2") + " " + Resx.AppResources.ForATotalOf + " $" + _transTotal.ToString("F2");
            }

            totalLabel.Text += ".";

            OnlinePaymentStack.Children.Add(totalLabel);

            if (_config.PaymentMethod == 0)
            {
                var paypalLabel = new Label
                {
                    Text = Resx.AppResources.GoToPaypal,
                    TextColor = Color.DarkRed
                };

                OnlinePaymentStack.Children.Add(paypalLabel);
            }
            else
            {
                var revtrakLabel = new Label
                {
                    Text = Resx.AppResources.GoToRevTrak,
                    TextColor = Color.DarkRed
                };

                OnlinePaymentStack.Children.Add(revtrakLabel);
            }
        }

        /// <summary>
        /// Replaces the page content with a single WebView that loads a generated HTML page; the
        /// page calls the external payments script, opens its checkout at once, and on payment
        /// redirects to "foo.html" with the invoice id, payment id and amount for
        /// HexeaWebview_Navigating to intercept.
        /// </summary>
        private void GoToHexea()
        {
            PageGrid.Children.Clear();

            // Gives the user a toolbar exit from the checkout, since the summary and buttons were
            // removed from the page.
            ToolbarItems.Add(new ToolbarItem(Resx.AppResources.ExitRevTrak, "", new Action(() =>
            {
                Navigation.PopModalAsync();
            })));

            PageGrid.RowDefinitions = new RowDefinitionCollection { new RowDefinition() { Height = GridLength.Star } };
            PageGrid.ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = GridLength.Star } };

            var hefd = new HexeaFormData()
            {
                pcctId = _config.Hexea_PCCTID,
                amount = _transTotal.ToString("F2", CultureInfo.InvariantCulture),
                serviceFee = _serviceCharge.ToString("F2"),
                invoiceReference = _invoiceId.ToString(),
                items = _hexeaItemList
            };
            // The top-level serviceFee is always sent as "0.0", replacing the value set just
            // above; the service charge still reaches the checkout because amount is built from
            // _transTotal.
            hefd.serviceFee = "0.0";
            // The request is assembled by hand as a JavaScript object literal; text fields of each
            // item go through JsEscape so quotes or markup in them cannot end the string early.
            hexeaRequesJSON = "{\"amount\": \"" + hefd.amount + "\",\n" +
                            "\"noteToPayer\": \"\",\n" +
                            "\"invoiceReference\": \"" + hefd.invoiceReference + "\"," +
                              "\"serviceFee\": \"" + hefd.serviceFee + "\",\n" +
                             "\"items\": [";
            var counter = 0;
            foreach (var item in hefd.items)
            {
                counter++;
                // A comma is written before each item after the first, giving a well-formed array
                // for any item count, including an empty "[]".
                if (counter > 1 && counter <= hefd.items.Count) { hexeaRequesJSON += ","; }
                hexeaRequesJSON += "{\"orderReferenceID\": \"" + _invoiceId.ToString() + "\",\n" +
                          "\"productCode\": \"" + JsEscape(Convert.ToString(item.productCode)) + "\",\n" +
                          "\"accountCode\": \"" + JsEscape(Convert.ToString(item.accountCode)) + "\",\n" +
                          "\"description\": \"" + JsEscape(Convert.ToString(item.description)) + "\",\n" +
                          "\"extendedPrice\": \"" + item.extendedPrice.ToString(CultureInfo.InvariantCulture) + "\",   \n" +
                          "\"serviceFee\": \"" + item.extendedTax.ToString(CultureInfo.InvariantCulture) + "\",\n" +
                          "\"payeeID\": \"" + JsEscape(Convert.ToString(item.payeeID)) + "\",\n" +
                          "\"payeeName\": \"" + JsEscape(Convert.ToString(item.payeeName)) + "\"\n" +
                         "}";

            }
            hexeaRequesJSON += "]}";
            var htmlString = "<html>\n" +
                                "<head>\n" +
                               "<script src=\"https://paybutton.connexpoint.com/payments.js\"></script>";
            // The viewport width is taken from the app's main page width so the checkout renders
            // at the device's current width.
            htmlString += "<meta name=\"viewport\" content=\"width=" + Xamarin.Forms.Application.Current.MainPage.Width.ToString() + ", shrink-to-fit=YES\">\n" +
                                "</head>\n" +
                                    "<body>\n" + "<script type='text/javascript'>\n" +
                             "  var handler = Hexea.configure({\n" +
                                "                   pcct: \"" + JsEscape(hefd.pcctId) + "\",\n" +
                                "                   onPayment: function(payment) {\n" +
                                                    "                  var hexPayId = '';\n" +
                                                    "                 var paidAmt = 0.0;\n" +
                                                    "                 try {\n" +
                                                    "                     hexPayId = payment.hexeaPaymentID;\n" +
                                                    "                     paidAmt = payment.details.amount;\n" +
                                                    "                     document.location.href='foo.html?tid=" +
                                                                          _invoiceId.ToString() + "&hexId='+ hexPayId + '&amt=' +paidAmt;" +
                                                                       "}\n" +
                                                    "                 catch (e) {\n" +
                                                  "                      document.location.href='foo.html?tid=" +
                                                                           _invoiceId.ToString() + "&hexId=error&amt=UnableToParse';\n" +
                                                    "                 }\n" +
                                                    "\n" +
                                                    "               }});\n" +
                                "   function hexea_click() { \n" +
                                "     handler.open(" + hexeaRequesJSON + ")\n" +
                               " }</script>\n" +
                               $@"<script>hexea_click(); </script>
                </body></html>";

            Utilities.DebugTrace(htmlString);
            try
            {
                var source = new HtmlWebViewSource
                {
                    Html = htmlString
                };
                
                var paypalWebView = new WebView
                {
                    Source = source
                };

                paypalWebView.Navigating += HexeaWebview_Navigating;

                PageGrid.Children.Add(paypalWebView, 0, 0);
            }
            catch
            {
                // DisplayAlert and PopModalAsync are not awaited here, so the modal starts closing
                // while the alert is shown.
                DisplayAlert(Resx.AppResources.Error, Resx.AppResources.PayPalError, Resx.AppResources.ExitPayPal);
                Completed = false;
                Navigation.PopModalAsync();
            }

        }

        /// <summary>
        /// Handles every navigation in the checkout WebView but acts only on file: URLs with a
        /// query string, which is where the relative "foo.html" redirect is expected to resolve;
        /// other navigations load normally.
        /// </summary>
        private async void HexeaWebview_Navigating(object sender, WebNavigatingEventArgs e)
        {
            var url = e.Url.ToString();
            if (url.Split('?').Count() > 1 && url.StartsWith("file:"))
            {
                // Cancelling stops the WebView from loading "foo.html", which exists only to carry
                // the query values.
                e.Cancel = true;

                UserDialogs.Instance.ShowLoading();

                //invoice
                var invoiceId = url.Split('?')[1].Split('&')[0].Replace("tid=", "").ToString();
                //Hexea Transaction ID
                var hexId = url.Split('?')[1].Split('&')[1].Replace("hexId=", "").ToString();

                //Transaction amount
                var amt = url.Split('?')[1].Split('&')[2].Replace("amt=", "").ToString();

                // The list holds the original request JSON first, then either the parsed response
                // or an error marker when the script could not read the payment.
                var tokenList = new List<string>();
                tokenList.Add(hexeaRequesJSON);
                if (url.Contains("hexId=error")) { tokenList.Add("{\"Error:\": Unable To Parse!}"); }
                else
                {
                    tokenList.Add("{\"HexeaPaymentID\": \"" + hexId + "\", \"details\":{\"amount\": " + amt + "}}");
                }


                // Any exception from this save is ignored so the second save and the final alert
                // still run.
                try { await Globals.SisService.SaveConnexPointPaymentResponse(_invoiceId, amt, "Mobile", tokenList); } catch (Exception) { }

                // The invoice id used here is the page's own _invoiceId, not the tid read from the
                // URL.
                var saveTask = Globals.SisService.SaveHexeaPaymentResponse(Convert.ToInt32(_invoiceId), hexId, amt);

                await Task.WhenAll(saveTask);

                // Awaiting the finished task again just returns its bool result, which decides
                // between the success and error alerts.
                var success = await saveTask;

                UserDialogs.Instance.HideLoading();

                if (success)
                    await DisplayAlert(Resx.AppResources.PaymentSuccessful, Resx.AppResources.TransactionID + " " + hexId.ToString(), Resx.AppResources.ExitRevTrak);
                else
                    await DisplayAlert(Resx.AppResources.Error, Resx.AppResources.PayPalError, Resx.AppResources.ExitRevTrak);

                // Completed is set and the modal closes whichever alert was shown.
                Completed = true;
                await Navigation.PopModalAsync();
            }
        }

        /// <summary>
        /// Replaces the page content with a WebView holding a hidden form that posts straight to
        /// PayPal when loaded, carrying the receiver, total, invoice id and currency.
        /// </summary>
        private void GoToPayPal()
        {
            PageGrid.Children.Clear();

            ToolbarItems.Add(new ToolbarItem(Resx.AppResources.ExitPayPal, "", new Action(() =>
            {
                Navigation.PopModalAsync();
            })));

            PageGrid.RowDefinitions = new RowDefinitionCollection { new RowDefinition() { Height = GridLength.Star } };
            PageGrid.ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = GridLength.Star } };

            var fd = new FormData()
            {
                business = _config.ReceiverEmail,
                amount = _transTotal.ToString("F2", CultureInfo.InvariantCulture),
                notify_url = Globals.SisService.SERVICEURI + "/Student/GetOnlinePaymentRequest",
                invoice = _invoiceId.ToString(),
                item_name = Globals.DistrictLogin.DistrictName + " - Online Payment",
                mc_currency = "USD",
                currency_code = "USD"
            };

            Utilities.DebugTrace("Online payment notify_url: " + fd.notify_url);

            fd.notify_url = fd.notify_url.Replace("//", "/");
            fd.notify_url = fd.notify_url.Replace("https:/", "https://");
            fd.notify_url = fd.notify_url.Replace("http:/", "http://");

            Utilities.DebugTrace("Stripped of double-slashes notify_url: " + fd.notify_url);

            // Districts with country code "CAN" are charged in Canadian dollars; all others use US
            // dollars.
            if (Globals.DistrictLogin.CountryCode == "CAN")
            {
                fd.mc_currency = "CAD";
                fd.currency_code = "CAD";
            }

            // Each value is HTML-encoded so characters such as quotes or ampersands in the
            // receiver or district name cannot break the attribute; the inline script submits the
            // form as soon as the page loads.
            var htmlString = $@"<html>
                                    <body>
                                        <FORM action=""https://www.paypal.com/cgi-bin/webscr"" method=""post"" name=""formname"" id=""formname"">
                                            <input type=""hidden"" name=""cmd"" value=""_xclick"">
                                            <input type=""hidden"" name=""business"" value=""{WebUtility.HtmlEncode(fd.business)}"">
                                            <input type=""hidden"" name=""amount"" value=""{WebUtility.HtmlEncode(fd.amount)}"">
                                            <input type=""hidden"" name=""notify_url"" value=""{WebUtility.HtmlEncode(fd.notify_url)}"">
                                            <input type=""hidden"" name=""invoice"" value=""{WebUtility.HtmlEncode(fd.invoice)}"">
                                            <input type=""hidden"" name=""item_name"" value=""{WebUtility.HtmlEncode(fd.item_name)}"">
                                            <input type=""hidden"" name=""mc_currency"" value=""{WebUtility.HtmlEncode(fd.mc_currency)}"">
                                            <input type=""hidden"" name=""currency_code"" value=""{WebUtility.HtmlEncode(fd.currency_code)}"">  
                                            <input type=""hidden"" name=""bn"" value=""IxroliaTechnologies_SP"">
                                        </form>
                                        <script>
                                            document.formname.submit();
                                        </script>
                                    </body>
                                </html>";

            Utilities.DebugTrace(htmlString);
            try
            {
                var source = new HtmlWebViewSource
                {
                    Html = htmlString
                };

                var paypalWebView = new WebView
                {
                    Source = source
                };

                PageGrid.Children.Add(paypalWebView, 0, 0);
            }
            catch
            {
                DisplayAlert(Resx.AppResources.Error, Resx.AppResources.PayPalError, Resx.AppResources.ExitPayPal);
            
                Completed = false;
                Navigation.PopModalAsync();
            }
        }

        private static string JsEscape(string value)
        {
            if (string.IsNullOrEmpty(value)) return value ?? "";
            var sb = new StringBuilder(value.Length);
            foreach (var c in value)
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < 0x20 || c == '<' || c == '>' || c == '&' || c == '\'' || c == '\u2028' || c == '\u2029') sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Holds the values written into the hidden PayPal form fields in GoToPayPal.
        /// </summary>
        private struct FormData
        {
            public int paymentMethod { get; set; }
            public string business { get; set; }
            public string amount { get; set; }
            public string notify_url { get; set; }
            public string invoice { get; set; }
            public string item_name { get; set; }
            public string mc_currency { get; set; }
            public string currency_code { get; set; }
        }

        /// <summary>
        /// Holds the values GoToHexea puts into the checkout request; that method sets only pcctId,
        /// amount, serviceFee, invoiceReference and items.
        /// </summary>
        private struct HexeaFormData
        {
            public string pcctId { get; set; }
            public int paymentMethod { get; set; }
            public string business { get; set; }
            public string amount { get; set; }
            public string notify_url { get; set; }
            public string invoiceReference { get; set; }
            public string item_name { get; set; }
            public string mc_currency { get; set; }
            public string currency_code { get; set; }
            public string taxOnAmount { get; set; }
            public List<HexeaItems> items { get; set; }
            public string serviceFee { get; set; }
        }
    }

}
