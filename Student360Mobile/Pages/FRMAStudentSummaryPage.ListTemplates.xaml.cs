namespace Student360Mobile.Pages
{
    public partial class FRMAStudentSummaryPage
    {
        /// <summary>
        /// Loads the student status row (CreateStudentStatusCell) for the status list's template
        /// </summary>
        private class StudentStatusTemplate
        {
            public object[] parentValues;
            public FRMAStudentSummaryPage root;

            public object LoadDataTemplate()
            {
                return root.CreateStudentStatusCell();
            }
        }

        /// <summary>
        /// Loads the application row (CreateApplicationCell) for the applications list's template
        /// </summary>
        private class StudentAppsTemplate
        {
            public object[] parentValues;
            public FRMAStudentSummaryPage root;

            public object LoadDataTemplate()
            {
                return root.CreateApplicationCell();
            }
        }
    }
}
