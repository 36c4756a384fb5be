/*
 * Groups a list of LookUpData items with several text labels, source and control names, a
 * selected-item string and three on/off flags. It has no logic of its own, so reference values
 * default to null and flags to false until a caller sets them.
 */
using System.Collections.Generic;
using Student360Mobile.Models;

namespace Student360Mobile.CustomControls
{
    public class MultiSelectComboOptions
    {
        public List<LookUpData> items { get; set; }
        public string RedirectedFrom { get; set; }
        public string ControlName { get; set; }
        public string OKButtonText { get; set; }
        public string CancelButtonText { get; set; }
        public string HeaderText { get; set; }
        public string BlankFieldText { get; set; }
        public bool HideClearAll { get; set; }
        public bool HideSelectAll { get; set; }
        public bool ConvertInButtonMode { get; set; }
        public string pageText { get; set; }
        public string SelectedItemString { get; set; }
    }
}
