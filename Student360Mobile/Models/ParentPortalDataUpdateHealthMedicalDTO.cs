/*
 * Forms a tree for health data. The root holds one entry per student, and each student holds four
 * lists: medical conditions, doctors, dietary restrictions and medications. All of these lists
 * start empty. Condition, doctor and dietary rows share DeleteRecord, Sequence, OrangeColor and
 * GroupIdentifier, and they pair their original values with New values. Medication rows have no
 * id, no New values and no delete flag.
 */
using System;
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class ParentPortalDataUpdateHealthMedicalDTO
    {
        public List<ParentPortalDataUpdateStudentsHealthMedicalDTO> ParentPortalDataUpdateStudentsHealthMedical { get; set; } = new List<ParentPortalDataUpdateStudentsHealthMedicalDTO>();
    }

    public class ParentPortalDataUpdateStudentsHealthMedicalDTO
    {
        public int StudentId { get; set; }
        public string StudentName { get; set; }
        public string SchoolEnroll { get; set; }
        /// <summary>
        /// A per-student flag carried beside the data. Nothing in these classes checks it.
        /// </summary>
        public bool ParentHasViewPermission { get; set; }
        public List<ParentPortalDataUpdateStudentMedicalConditionsDTO> ParentPortalDataUpdateStudentMedicalConditions { get; set; } = new List<ParentPortalDataUpdateStudentMedicalConditionsDTO>();
        public List<ParentPortalDataUpdateStudentDoctorsDTO> ParentPortalDataUpdateStudentDoctors { get; set; } = new List<ParentPortalDataUpdateStudentDoctorsDTO>();
        public List<ParentPortalDataUpdateStudentDietaryRestrictionsDTO> ParentPortalDataUpdateStudentDietaryRestrictions { get; set; } = new List<ParentPortalDataUpdateStudentDietaryRestrictionsDTO>();
        public List<ParentPortalDataUpdateStudentMedicationsDTO> ParentPortalDataUpdateStudentMedications { get; set; } = new List<ParentPortalDataUpdateStudentMedicationsDTO>();
    }

    public class ParentPortalDataUpdateStudentMedicalConditionsDTO
    {
        public int HealthAlertId { get; set; }
        public string Condition { get; set; }
        public int ConditionCodeId { get; set; }
        public bool CurrentCondition { get; set; }
        /// <summary>
        /// CurrentCondition is the stored state and CurrentConditionNew is the edited one. The edit
        /// does not overwrite the original.
        /// </summary>
        public bool CurrentConditionNew { get; set; }
        public bool DeleteRecord { get; set; }
        public int Sequence { get; set; }
        /// <summary>
        /// A bool flag, not a Color like the BGColor properties in other DTOs.
        /// </summary>
        public bool OrangeColor { get; set; }
        public string GroupIdentifier { get; set; }
    }

    public class ParentPortalDataUpdateStudentDoctorsDTO
    {
        public int DoctorInfoId { get; set; }
        public string DoctorName { get; set; }
        public string DoctorNameNew { get; set; }
        public string Phone { get; set; }
        public string PhoneNew { get; set; }
        public string Email { get; set; }
        public string EmailNew { get; set; }
        public string Address { get; set; }
        public string AddressNew { get; set; }
        public bool DeleteRecord { get; set; }
        public int Sequence { get; set; }
        public bool OrangeColor { get; set; }
        public string GroupIdentifier { get; set; }
    }

    public class ParentPortalDataUpdateStudentDietaryRestrictionsDTO
    {
        public int DietaryRestrictionId { get; set; }
        public string DietaryItem { get; set; }
        public string DietaryItemNew { get; set; }
        public string Ingredient { get; set; }
        public string IngredientNew { get; set; }
        public bool DeleteRecord { get; set; }
        public int Sequence { get; set; }
        public bool OrangeColor { get; set; }
        public string GroupIdentifier { get; set; }
    }

    public class ParentPortalDataUpdateStudentMedicationsDTO
    {
        public string Medication { get; set; }
        public string Dose { get; set; }
        public string Frequency { get; set; }
        /// <summary>
        /// StartDate and EndDate are non-nullable, so a medication without dates holds
        /// default(DateTime), which is 0001-01-01.
        /// </summary>
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string SchoolAdminister { get; set; }
    }
}
