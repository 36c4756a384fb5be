namespace Student360Mobile
{
    // E-form values as the server spells them; the code compares their ToString() with its strings.
    public enum eFormStatus
    {
        Submitted
    }

    public enum eFormTemplateProcess
    {
        auto,
        required
    }

    public enum eFormCategoryStatus
    {
        accepted,
        complete
    }

    public enum EFormControlTypes
    {
        checkbox,
        attachment
    }
}
