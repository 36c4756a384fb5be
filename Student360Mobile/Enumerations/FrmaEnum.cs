/*
 * Integer constants for a form's assistance programs (1–6), adult income types (1–7) and pages
 * (1–25). FMPages gives some page numbers a second name used by income and summary code. Because
 * they are const, every use is fixed at compile time, so changing a number needs a rebuild of all
 * code that reads it.
 */
namespace Student360Mobile.Enumerations
{
	public static class FrmaProgramsEnum
	{
		public const int SNAP = 1;
		public const int TANF = 2;
		public const int FDPIR = 3;
		public const int McKinneyVento = 4;
		public const int MEP = 5;
		public const int RunawayYouth = 6;
	}

	public static class FrmaAdultIncomeTypesEnum
	{
        public const int Military = 1;
        public const int Employment = 2;
        public const int PublicAssistance = 3;
        public const int AlimonyChildSupport = 4;
        public const int Benefits = 5;
        public const int Retirement = 6;
        public const int Other = 7;
    }

	/// <summary>
	/// Page numbers run in order from 1 to 25 without gaps, so they double as the page sequence.
	/// </summary>
	public static class FrmaPagesEnum
	{
        public const int BeforeYouBegin = 1;
        public const int ThingsYouWillNeed = 2;
        public const int Signature = 3;
        public const int StudentsInTheHousehold = 4;
        public const int AssistancePrograms = 5;
        public const int FosterCare = 6;
        public const int YourChildrenCanAlsoQualify = 7;
        public const int ContinueorSubmit = 8;
        public const int OtherChildrenInTheHousehold = 9;
        public const int TheNextFewQuestionsAreAboutYourChildrensIncome = 10;
        public const int DoesStudentHaveIncomeFromAnyOfTheFollowingSources = 11;
        public const int WhatAdultsLiveInYourHousehold = 12;
        public const int TheNextQuestionsAreAllAboutNameOfAdult = 13;
        public const int MilitaryIncome = 14;
        public const int EarningsFromWork = 15;
        public const int IncomeFromPublicAssistance = 16;
        public const int IncomeFromAlimonyorChildSupport = 17;
        public const int IncomeFromBenefits = 18;
        public const int RetirementIncome = 19;
        public const int OtherSourcesofIncome = 20;
        public const int AlmostDone = 21;
        public const int UseofInformationUSDANonDescrimination = 22;
        public const int SharingInformationwithOtherPrograms = 23;
        public const int CertifyandSubmit = 24;
        public const int Thankyou = 25;
    }

	/// <summary>
	/// Year.Status values (0 past, 1 current, 2 future).
	/// </summary>
	public static class Statuses
	{
        /// <summary>
        /// Only the past status (0) has a constant.
        /// </summary>
        public const int Past = 0;
    }

	/// <summary>
	/// The application pages (by Order) that the form's income and summary code names.
	/// </summary>
	public static class FMPages
	{
        /// <summary>
        /// Each alias takes the number of the FrmaPagesEnum constant it is set from, not of its own
        /// name. For example, Page_Income_Wages_Adult is 14 (MilitaryIncome),
        /// Page_Income_Other_Adult is 19 (RetirementIncome) and Page_ConsentForm is 24.
        /// </summary>
        public const int Page_ChildrenSummaryList = FrmaPagesEnum.OtherChildrenInTheHousehold;
        public const int Page_Income_CurrentChildStudent = FrmaPagesEnum.DoesStudentHaveIncomeFromAnyOfTheFollowingSources;
        public const int Page_AdultsSummaryList = FrmaPagesEnum.WhatAdultsLiveInYourHousehold;
        public const int Page_Income_Wages_Adult = FrmaPagesEnum.MilitaryIncome;
        public const int Page_Income_SocialSecurity_Pensions_Adult = FrmaPagesEnum.EarningsFromWork;
        public const int Page_Income_RetirementDisability_Adult = FrmaPagesEnum.IncomeFromPublicAssistance;
        public const int Page_Income_Alimony_ChildSupport_Adult = FrmaPagesEnum.IncomeFromAlimonyorChildSupport;
        public const int Page_Income_SelfEmployment_Farming_Adult = FrmaPagesEnum.IncomeFromBenefits;
        public const int Page_Income_Other_Adult = FrmaPagesEnum.RetirementIncome;
        public const int Page_Income_NotAny_Adult = FrmaPagesEnum.OtherSourcesofIncome;
        public const int Page_ConsentForm = FrmaPagesEnum.CertifyandSubmit;
    }
}
