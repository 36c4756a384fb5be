using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Student360Mobile.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages {
	public partial class FRMACustomForm : ContentPage
	{
        private class htmlRow
        {
            public int rowNo { get; set; }
            public String rowStyle { get; set; }
            public List<htmlColumn> column { get; set; }
        }

        private class htmlColumn
        {
            public int colNo { get; set; }
            public int colSpan { get; set; }
            public String colStyle { get; set; }
            public String htmlString { get; set; }
        }

        private class EFormControlForHTML
        {
            public int Id { get; set; }
            public int Order { get; set; }
            public List<EFormControl> controls { get; set; }
            public string HTML { get; set; }
            public int StudentID { get; set; }
            public int AdultId { get; set; }
        }

        protected static class EventMessage
        {
            public static string SignatureCheckBoxChanged = "SignatureCheckBoxChanged";
            public static string SignatureCheckBoxTextUpdate = "SignatureCheckBoxTextUpdate";
            public static string SharingProgramOptionChanged = "SharingProgramOptionChanged";
            public static string AdultMilitaryDeployed = "AdultMilitaryDeployed";
        }

        private bool _hasCustomHtml;

#if FRMA_OTHER_VERSION // no caller; otherStudentProgram and sharingProgram belong to another version of this page
        private bool IsOtherCaseSelected()
        {
            if (otherStudentProgram != null)
            {
                return otherStudentProgram.Rows.Where(o => o.RadioValue.Checked).Count() > 0;
            }

            if (sharingProgram != null)
            {
                return sharingProgram.Rows.Where(o => o.RadioValue.Checked).Count() > 0;
            }
            return false;
        }
#endif

        private bool IsCurrentChild(FreeReducedMealAppChild o)
        {
            return o.ID == currentChild.ID;
        }
    }
}
