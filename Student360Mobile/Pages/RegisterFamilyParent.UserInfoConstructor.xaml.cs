/*
 * Constructor variant of RegisterFamilyParent that builds the controls, binds the page to vm and
 * shows an academic year range parsed from the comma-separated userInformation application
 * property. Zero-based field 21 is cut at its first hyphen and the following year is added: a
 * field of 2023-24 yields 2023-2024. Any failure, such as a missing property or a non-numeric
 * year, is only written to the log file.
 */
namespace Student360Mobile.Pages
{
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    /// <summary>
    /// Register family parent information page.
    /// </summary>
    public partial class RegisterFamilyParent : ContentPage
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="RegisterFamilyParent"/> class.
        /// </summary>
		public RegisterFamilyParent ()
		{
            try
            {                            
                InitializeComponent ();

                this.BindingContext = vm;                          
                var parentValues = Application.Current.Properties["userInformation"].ToString().Split(',');                                
                string subString = parentValues[21].Split('-')[0];
                YearLabel.Text = $"{subString}-{(Convert.ToInt32(subString)+1).ToString()}";
            }
            catch (Exception ex)
            {
                Platform.PlatformService.SaveLogFile(ex.Message);
            }
		}
	}
}
