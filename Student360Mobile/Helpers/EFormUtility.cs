/*
 * Builds a PDF of a filled-in e-form through one static async helper. Local functions render the
 * form as HTML, and the HTML, the optional photo and the attachments are sent together to the SIS
 * service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Student360Mobile.Models;

namespace Student360Mobile.Helpers
{
    public static class EFormUtility
    {
        /// <summary>
        /// The filled-in form as a PDF in base64: the form is written as HTML (name, student, every visible tab and page
        /// with its visible controls and their values, merge fields filled in), and the server's GetMergeDigitalContent
        /// makes one PDF of it, the student's photo and the form's attachments.
        /// Translations are not applied: each form passed in is already in the language its PDF is for.
        /// </summary>
        public static async Task<string> GeneratePDF(string formName, EFormData form, List<EFormControl> controls, List<MergeDigitalContentDTO> attachments,
            List<TranslationsDTO> translations, List<EFormMergeFieldDTO> mergeFields, string studentLine1, string studentLine2, string studentImageBase64)
        {
            // formName and studentLine1 are HTML-encoded, but studentLine2 is inserted as it is,
            // so any markup it contains is kept.
            var html = new StringBuilder("<h1>" + WebUtility.HtmlEncode(formName) + "</h1><p>" + WebUtility.HtmlEncode(studentLine1) + "</p><p>" + studentLine2 + "</p>");
            string Merge(string text)
            {
                // Encoded &lt;&lt; and &gt;&gt; are turned back into << and >> so that field names
                // written with angle brackets still match in encoded text. Each name is
                // regex-escaped and replaced case-insensitively, and "$" is doubled so a value
                // such as "$5" is inserted literally. Fields with a null value or an empty name
                // are skipped, and null text becomes "".
                text = (text ?? "").Replace("&lt;&lt;", "<<").Replace("&gt;&gt;", ">>");
                foreach (var mf in (mergeFields ?? new List<EFormMergeFieldDTO>()).Where(o => o.Value != null && !string.IsNullOrEmpty(o.FieldName)))
                    text = Regex.Replace(text, Regex.Escape(mf.FieldName), mf.Value.Replace("$", "$$"), RegexOptions.IgnoreCase);
                return text;
            }
            void Add(IEnumerable<EFormControl> list)
            {
                foreach (var ctrl in list ?? new List<EFormControl>())
                {
                    // Value and visibility come from the matching entry in controls when one
                    // exists, otherwise from the layout control. Type, label and dropdown options
                    // always come from the layout control.
                    var state = controls?.FirstOrDefault(o => o.Id == ctrl.Id) ?? ctrl;
                    string type = (ctrl.ControlType ?? "").ToLower().Trim(), label = ctrl.HideLabel ? "" : WebUtility.HtmlEncode(Merge(ctrl.Label)), value = Merge(state.Value);
                    // For dropdowns, the description of the option whose Code equals the value is
                    // shown instead of the raw code.
                    string option = ctrl.DropdownOptions?.FirstOrDefault(o => o.Code == state.Value)?.CodeDescription;
                    if (!state.IsVisible || type == "divider")
                        continue;
                    // Text controls add their merged value raw, with no encoding and no paragraph.
                    // A checkbox shows "[X] " when its value is "true" in any letter case. Image
                    // and link-to-file controls show only their label. All other types show
                    // "label: value", HTML-encoded.
                    html.Append(type == "text" ? value : "<p>" + (type == "checkbox" ? (value.ToUpper() == "TRUE" ? "[X] " : "[ ] ") + label
                        : type == "image" || type == "linktofile" ? label : label + ": " + WebUtility.HtmlEncode(option ?? value)) + "</p>");
                }
            }
            // Depth-first walk: the column's own controls, then for each row its controls followed
            // by its nested columns.
            void Walk(EFormColumn col)
            {
                Add(col.Controls);
                foreach (var row in col.Rows ?? new List<EFormRow>())
                {
                    Add(row.Controls);
                    foreach (var c in row.Columns ?? new List<EFormColumn>()) Walk(c);
                }
            }
            foreach (var tab in (form?.Tabs ?? new List<EFormTab>()).Where(o => o.Visible))
            {
                html.Append("<h2>" + WebUtility.HtmlEncode(tab.Name) + "</h2>");
                foreach (var page in (tab.Pages ?? new List<EFormPage>()).Where(o => o.Visible))
                {
                    html.Append("<h3>" + WebUtility.HtmlEncode(page.Name) + "</h3>");
                    foreach (var col in page.Columns ?? new List<EFormColumn>()) Walk(col);
                }
            }

            // The form HTML comes first. The photo follows only when one is given. Attachments
            // without content are dropped and the rest are added in Sequence order, with a stable
            // sort keeping ties in their given order.
            var content = new List<MergeDigitalContentDTO> { new MergeDigitalContentDTO { Sequence = 0, base64 = html.ToString(), Name = formName } };
            if (!string.IsNullOrEmpty(studentImageBase64))
                content.Add(new MergeDigitalContentDTO { Sequence = 0, base64 = studentImageBase64, Name = studentLine1 });
            content.AddRange((attachments ?? new List<MergeDigitalContentDTO>()).Where(o => !string.IsNullOrEmpty(o.base64)).OrderBy(o => o.Sequence));
            return await Globals.SisService.GetMergeDigitalContent(content);
        }
    }
}
