// Part of the server stand-in (see Program.cs): fees and billing, meal service, lunch PINs and menus, and
// online payments (invoices, their history and the provider's saved responses), computed from the stored
// fees, fee payments, unapplied payments, meal transactions and invoices. Amounts owed go out negative.
// The payment provider's checkout (the Hexea/ConnexPoint pay button script and PayPal's form target) is
// stood in for by a plain page that takes no payment: every invoice stays unpaid.
using Newtonsoft.Json.Linq;

namespace Student360Mobile.Stubs.Server
{
    public partial class Routes
    {
        void Money()
        {
            Get("Student/GetFeesAndBilling", r => Allowed(r) ? FeesAndBilling(r.I("studentId"), YearId(r)) : new JArray());
            Get("Classroom/GetMealServices", r => Allowed(r) ? MealDays(r.I("studentId"), YearId(r)) : new JArray());
            Get("Student/GetLunchPinForStudentAndStaff", r => Allowed(r)
                ? (string)S.T("lunchPins").FirstOrDefault(p => (int)p["StudentId"] == r.I("studentId") && (int)p["YearId"] == YearId(r))?["Pin"] ?? "" : "");
            Get("Student/GetMothlyLunchMenu", r =>
            {
                var school = r.I("siteYearId") % 1000;
                var from = r.D("startDate").Date;
                var to = r.D("endDate").Date;
                return new JArray(!Allowed(r) ? new JObject[0] : S.T("lunchMenus")
                    .Where(m => (int)m["SchoolId"] == school && Store.D(m["Date"]).Date >= from && Store.D(m["Date"]).Date <= to).OrderBy(m => Store.D(m["Date"]))
                    .Select(m => new JObject
                    {
                        ["Id"] = m["Id"], ["Date"] = m["Date"],
                        ["MonthlyLunchMenuChoices"] = new JArray(m["Choices"].Select((c, i) => new JObject { ["Id"] = i + 1, ["Choice"] = (i + 1).ToString(), ["ChoiceDescription"] = c })),
                    }));
            });

            Get("Student/GetOnlinePayment", r => new JArray(S.StudentIds(r.User).SelectMany(id => Accounts(id, YearId(r)))
                .Select(a => { a["PendingOnlinePayment"] = Invoices(r.UserId, YearId(r)).Any(i => (string)i["Status"] == "Pending" && i["Details"].Any(d => (int)d["Id"] == (int)a["Id"])); return a; })));
            Post("Student/SaveOnlinePayment", r =>
            {
                var year = YearId(r);
                var mine = S.StudentIds(r.User).SelectMany(id => Accounts(id, year)).ToDictionary(a => (int)a["Id"]);
                var rows = new List<JObject>();
                foreach (var p in r.Json.Where(p => (double?)p["DepositAmount"] > 0 && mine.ContainsKey((int)p["Id"])))
                {
                    mine[(int)p["Id"]]["DepositAmount"] = p["DepositAmount"];
                    rows.Add(mine[(int)p["Id"]]);
                }
                var max = (double?)S.Db["onlinePaymentConfiguration"]?["MaximumDepositAmount"] ?? 0;
                var total = rows.Sum(a => (double)a["DepositAmount"]);
                if (rows.Count == 0 || (max > 0 && total > max))
                    return new Raw("0");
                var id = S.T("onlinePayments").Select(i => (int)i["Id"]).Append(30600).Max() + 1;
                S.Arr("onlinePayments").Add(new JObject
                {
                    ["Id"] = id, ["UserId"] = r.UserId, ["YearId"] = year, ["Date"] = Store.Iso(DateTime.Now), ["Status"] = "Pending",
                    ["PaymentMethod"] = S.Db["onlinePaymentConfiguration"]?["PaymentMethod"] ?? 0, ["ServiceCharge"] = ServiceCharge(total),
                    ["Details"] = new JArray(rows.Select(a => new JObject
                    {
                        ["Id"] = a["Id"], ["StudentId"] = a["StudentId"], ["StudentName"] = a["StudentName"], ["Site"] = a["Site"],
                        ["AccountDescription"] = a["AccountDescription"], ["DepositAmount"] = a["DepositAmount"], ["_feeId"] = a["FinesAndFeesAccountId"],
                    })),
                });
                return new Raw(id.ToString());
            });
            // Return on the confirmation page: the invoice was never paid, so it goes.
            Get("Student/DeleteOnlinePayment", r =>
            {
                var invoice = Invoice(r, r.I("onlinePaymentTransactionSummaryId"));
                if (invoice != null && (string)invoice["Status"] == "Pending")
                    invoice.Remove();
                return null;
            });
            Get("Student/GetOnlinePaymentTransactionHistory", r => new JArray(Invoices(r.UserId, YearId(r)).OrderByDescending(i => Store.D(i["Date"])).Select(i =>
            {
                var deposit = i["Details"].Sum(d => (double)d["DepositAmount"]);
                return new JObject
                {
                    ["Id"] = i["Id"], ["Invoice"] = i["Id"].ToString(), ["Date"] = i["Date"], ["Deposit"] = deposit, ["ServiceCharge"] = i["ServiceCharge"],
                    ["TransactionTotal"] = deposit + (double)i["ServiceCharge"], ["Status"] = i["Status"], ["PaymentMethod"] = i["PaymentMethod"],
                    ["ParentName"] = $"{r.User["FirstName"]} {r.User["LastName"]}", ["UserName"] = r.User["UserName"], ["OnlinePaymentHistoryDetail"] = i["Details"],
                };
            })));
            // The provider's answer as the app passes it on: stored on the invoice; only a payment id and the invoice's whole total pay it.
            Get("Student/SaveHexeaPaymentResponse", r =>
            {
                var invoice = Invoice(r, r.I("invoiceNo"));
                if (invoice == null)
                    return false;
                invoice["_hexeaPaymentId"] = r.Q("hexeaPaymentId");
                var total = invoice["Details"].Sum(d => (double)d["DepositAmount"]) + (double)invoice["ServiceCharge"];
                var paid = (string)invoice["Status"] == "Pending" && r.Q("hexeaPaymentId") != "" && r.Q("hexeaPaymentId") != "error"
                    && double.TryParse(r.Q("amount"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var amount) && Math.Abs(amount - total) < 0.005;
                invoice["Status"] = paid ? "Completed" : "Declined";
                if (paid)
                    Apply(invoice);
                return paid;
            });
            Post("Student/SaveConnexPointPaymentResponse", r =>
            {
                var invoice = Invoice(r, r.I("invoiceNo"));
                if (invoice == null)
                    return false;
                invoice["_responses"] = new JArray(((JArray)invoice["_responses"] ?? new JArray()).Concat(r.Json));
                invoice["_source"] = r.Q("source");
                return true;
            });

            const string unpaid = "Payment stand-in: no payment was taken. The invoice stays unpaid; leave this page to return to the app.";
            Get("payments.js", r => new Raw("var Hexea = { configure: function (o) { return { open: function (req) { document.body.innerText = '" + unpaid + "'; } }; } };"), Auth.None);
            // Every posted form field is ignored and the reply is always the same fixed notice,
            // whereas PayPal's own cgi-bin/webscr target shows its checkout page for the item and
            // amount the form posts.
            Post("cgi-bin/webscr", r => new Raw(unpaid), Auth.None);
        }

        IEnumerable<JObject> Invoices(int userId, int yearId) => S.T("onlinePayments").Where(i => (int)i["UserId"] == userId && (int)i["YearId"] == yearId);
        JObject Invoice(Req r, int id) => S.T("onlinePayments").FirstOrDefault(i => (int)i["Id"] == id && (int)i["UserId"] == r.UserId);

        double ServiceCharge(double total)
        {
            var config = S.Db["onlinePaymentConfiguration"];
            if ((bool?)config?["OnlinePaymentServiceFeesPaidByParent"] != true)
                return 0;
            var band = config["OnlinePaymentServiceCharges"]?.FirstOrDefault(c => (double)c["StartingValue"] <= total && (double)c["EndingValue"] >= total);
            return band == null ? 0 : (int?)config["PaymentMethod"] == 1 ? Math.Round(total * (double)band["ServiceCharge"], 2) : (double)band["ServiceCharge"];
        }

        /// <summary>A paid invoice: fee payments and meal deposits, dated today.</summary>
        void Apply(JObject invoice)
        {
            foreach (var d in invoice["Details"])
            {
                var amount = (double)d["DepositAmount"];
                var fee = (int?)d["_feeId"] is int feeId and > 0 ? S.ById("fees", feeId) : null;
                if (fee != null)
                {
                    fee["Paid"] = ((double?)fee["Paid"] ?? 0) + amount;
                    S.Arr("feePayments").Add(new JObject { ["Id"] = S.T("feePayments").Max(p => (int)p["Id"]) + 1, ["FeeId"] = fee["Id"], ["Date"] = Store.Iso(S.Today),
                        ["Amount"] = amount, ["Description"] = "Online payment, invoice " + invoice["Id"], ["CheckNumber"] = "", ["NameOnCheck"] = "", ["Comments"] = "" });
                }
                else
                    S.Arr("meals").Add(new JObject { ["StudentId"] = d["StudentId"], ["YearId"] = invoice["YearId"], ["Date"] = Store.Iso(S.Today), ["Type"] = "Deposit",
                        ["Description"] = "Online deposit", ["Amount"] = amount });
            }
        }

        /// <summary>What a student can pay into: the meal account and every fee with money owed (this year's and carried ones).</summary>
        IEnumerable<JObject> Accounts(int studentId, int yearId)
        {
            var student = S.ById("students", studentId);
            var school = S.School(SchoolOf(studentId, yearId));
            JObject Account(int id, string code, string description, double balance, int viewType, int feeId) => new JObject
            {
                ["Id"] = id, ["AccountCode"] = code, ["AccountDescription"] = description, ["AccountBalance"] = balance, ["ViewType"] = viewType,
                ["FinesAndFeesAccountId"] = feeId, ["GLCode"] = code, ["StudentId"] = studentId, ["StudentName"] = $"{student["FirstName"]} {student["LastName"]}",
                ["StudentIdentifier"] = student["StudentNumber"], ["DateOfBirth"] = student["DateOfBirth"], ["Site"] = school?["SchoolName"], ["SiteId"] = school?["Id"],
                ["BillDate"] = Store.Iso(S.Today), ["DepositAmount"] = 0,
            };
            yield return Account(studentId, "MEAL", "Meal Account", (double)CardMeal(studentId, yearId)["Balance"], 2, 0);
            foreach (var f in OpenFees(studentId, yearId).Where(f => Owed(f) != 0))
                yield return Account((int)f["Id"], (string)f["Code"], (string)f["Description"], -Owed(f), 1, (int)f["Id"]);
        }

        /// <summary>This year's fees and the ones still owed from earlier years.</summary>
        IEnumerable<JObject> OpenFees(int studentId, int yearId)
        {
            var start = Store.D(S.Year(yearId)["StartDate"]);
            return S.T("fees").Where(f => (int)f["StudentId"] == studentId && ((int)f["YearId"] == yearId
                || (Store.D(S.Year((int)f["YearId"])?["StartDate"]) < start && Owed(f) != 0)));
        }

        JArray FeesAndBilling(int studentId, int yearId)
        {
            var year = S.Year(yearId);
            var rows = new JArray(OpenFees(studentId, yearId).Select(f =>
            {
                var history = new JArray();
                double running;
                if ((int)f["YearId"] != yearId)
                {
                    running = -Owed(f);
                    history.Add(new JObject { ["Id"] = -99, ["Date"] = year["StartDate"], ["Type"] = "Prior Balance", ["Description"] = $"Balance forward from {S.Year((int)f["YearId"])["AYIdentifier"]}",
                        ["Fee"] = Money(0), ["Payment"] = Money(0), ["RunningBalance"] = Money(running), ["Comments"] = "" });
                }
                else
                {
                    running = -(double)f["Amount"];
                    history.Add(new JObject { ["Id"] = f["Id"], ["Date"] = f["Date"] ?? year["StartDate"], ["Type"] = "Fee", ["Description"] = f["Description"],
                        ["Fee"] = Money((double)f["Amount"]), ["Payment"] = Money(0), ["RunningBalance"] = Money(running), ["Comments"] = "" });
                    foreach (var p in S.T("feePayments").Where(p => (int)p["FeeId"] == (int)f["Id"]).OrderBy(p => Store.D(p["Date"])))
                    {
                        running += (double)p["Amount"];
                        var row = (JObject)p.DeepClone();
                        row["Type"] = "Payment";
                        row["Fee"] = Money(0);
                        row["Payment"] = Money((double)p["Amount"]);
                        row["RunningBalance"] = Money(running);
                        history.Add(row);
                    }
                }
                return new JObject
                {
                    ["Id"] = f["Id"], ["FeeCode"] = f["Code"], ["Description"] = f["Description"], ["Balance"] = Money(0 - Owed(f)), ["BalanceSort"] = 0 - Owed(f),
                    ["AYBalance"] = (int)f["YearId"] == yearId ? 0 - Owed(f) : 0, ["Unapplied"] = 0, ["V10Flag"] = S.V10, ["FeePayments"] = history,
                };
            }));
            var unapplied = S.T("unappliedPayments").Where(u => (int)u["StudentId"] == studentId && (int)u["YearId"] == yearId).Sum(u => (double)u["Amount"]);
            if (unapplied != 0)
                rows.Add(new JObject { ["Id"] = -1, ["FeeCode"] = "", ["Description"] = "Unapplied payments", ["Balance"] = Money(unapplied), ["Unapplied"] = unapplied,
                    ["V10Flag"] = S.V10, ["FeePayments"] = new JArray() });
            return rows;
        }

        /// <summary>One row per day with meal transactions: purchases by meal group and item type, deposits and the running balance.</summary>
        JArray MealDays(int studentId, int yearId)
        {
            var balance = 0.0;
            var index = 0;
            return new JArray(S.T("meals").Where(m => (int)m["StudentId"] == studentId && (int)m["YearId"] == yearId)
                .GroupBy(m => Store.D(m["Date"]).Date).OrderBy(g => g.Key).Select(g =>
                {
                    double Charges(IEnumerable<JObject> list) => list.Where(m => (string)m["Type"] == "Charge").Sum(m => (double)m["Amount"]);
                    string Group(string group, string type) => Money(Charges(g.Where(m => ((string)m["MealGroup"] ?? (string)m["Description"]) == group
                        && ((string)m["ItemType"] ?? "Meal") == type)));
                    var charges = Charges(g);
                    var deposits = g.Where(m => (string)m["Type"] != "Charge").Sum(m => (double)m["Amount"]);
                    balance += deposits - charges;
                    return new JObject
                    {
                        ["Id"] = ++index, ["Date"] = Store.Iso(g.Key), ["Deposits"] = Money(deposits), ["TotalPurchases"] = Money(charges), ["Net"] = Money(deposits - charges), ["Balance"] = Money(balance),
                        ["BreakFastMeal"] = Group("Breakfast", "Meal"), ["BreakFastALaCarte"] = Group("Breakfast", "A La Carte"), ["LunchMeal"] = Group("Lunch", "Meal"),
                        ["LunchALaCarte"] = Group("Lunch", "A La Carte"), ["SnackMeal"] = Group("Snack", "Meal"), ["SnackALaCarte"] = Group("Snack", "A La Carte"),
                        ["OtherMeal"] = Group("Other", "Meal"), ["OtherALaCarte"] = Group("Other", "A La Carte"),
                        ["MealServiceDetailItems"] = new JArray(g.Select((m, i) => new JObject
                        {
                            ["Id"] = (int?)m["Id"] ?? index * 100 + i, ["Item"] = m["Description"], ["ItemType"] = (string)m["ItemType"] ?? ((string)m["Type"] == "Charge" ? "Meal" : ""),
                            ["MealGroup"] = (string)m["MealGroup"] ?? ((string)m["Type"] == "Charge" ? (string)m["Description"] : ""), ["TransactionType"] = m["Type"],
                            ["Charge"] = Money((string)m["Type"] == "Charge" ? (double)m["Amount"] : 0), ["Deposit"] = Money((string)m["Type"] != "Charge" ? (double)m["Amount"] : 0),
                            ["Processed"] = m["Date"], ["fltAmount"] = m["Amount"],
                        })),
                    };
                }));
        }
    }
}
