namespace Student360Mobile.Models
{
    /// <summary>
    /// Transfer object that contains family data field settings.
    /// </summary>
    public class FamilyDataFields
    {
        #region Properties

        /// <summary>
        /// Each row ties an Area and FieldName pair to three independent flags. A field can be
        /// visible without being editable.
        /// </summary>
        public int Id { get; set; }

        public string Area { get; set; }

        public string FieldName { get; set; }

        public bool Visible { get; set; }

        public bool Editable { get; set; }

        public bool VisibleSelfRegistration { get; set; }

        #endregion Properties
    }
}
