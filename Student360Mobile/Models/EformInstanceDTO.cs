/*
 * Carries one eForm instance between app and server. It holds the instance's name, template link,
 * type, availability window, status, serialized form data, audit stamps and per-status counts. It
 * also holds the lists that target schools, grades, students, classes, staff and roles. No member
 * carries a JSON attribute, so serialized keys match the property names exactly. Flags such as
 * UserCanEdit and UserCanProcess are plain bools set by whatever fills the object, and every list
 * stays null until assigned.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    /// <summary> Transfer object that contains data related to eForms. 
    /// </summary>
    public class EformInstanceDTO
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public int TemplateId { get; set; }
        public string MakeAvailableTo { get; set; }
        public string Type { get; set; }
        public bool Required { get; set; }

        /// <summary>
        /// All three dates are nullable and nothing here checks their order, so a StartDate after
        /// EndDate passes through unchanged.
        /// </summary>
        public DateTime? DueDate { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public string Status { get; set; }
        public string FormData { get; set; }

        public string strQueryXML { get; set; }
        public string strSqlQuery { get; set; }

        public DateTime CreatedOn { get; set; }
        public int CreatedBy { get; set; }
        public string CreatedByName { get; set; }
        public DateTime? LastUpdatedOn { get; set; }
        public int? LastUpdatedBy { get; set; }
        public string LastUpdatedByName { get; set; }
        public bool DelStatus { get; set; }
        public string AYIdentifier { get; set; }
        public bool UserCanEdit { get; set; }
        public bool UserCanEditInUse { get; set; }
        public bool UserCanProcess { get; set; }
        public bool InUse { get; set; }
        /// <summary>
        /// These five counts are independent ints; no member here holds or checks their total.
        /// </summary>
        public int NotSubmitted { get; set; }
        public int Submitted { get; set; }
        public int Rejected { get; set; }
        public int Accepted { get; set; }
        public int Complete { get; set; }
        public List<Int32> SchoolIds { get; set; }
        /// <summary>
        /// Grade levels come as GradeLevelsLookupDTO objects and staff as StaffDTO objects, while
        /// schools, students, classes and roles are plain int id lists.
        /// </summary>
        public List<GradeLevelsLookupDTO> GradeLevels { get; set; }
        public List<Int32> StudentIds { get; set; }
        public List<Int32> ClassIds { get; set; }
        public List<StaffDTO> ProcessStaff { get; set; }
        public List<Int32> ProcessRoles { get; set; }
        public List<Int32> TemplateProcessRoles { get; set; }
        public List<StaffDTO> ViewStaff { get; set; }
        public List<Int32> ViewRoles { get; set; }
        public Int32 InstanceAuditId { get; set; }
        public Boolean HasChangeHistory { get; set; }
        public Boolean HasSettingsHistory { get; set; }
        public Boolean HasBeenAccessed { get; set; }
        public Int32 YearId { get; set; }
        public string TemplateType { get; set; }
        public Boolean AllowMultiple { get; set; }
        public Boolean ShowInAllYears { get; set; }
        public string ProcessType { get; set; }
        public string StoreLocation { get; set; }
        public int? StuPortCategoryId { get; set; }
        public int? FormDocTypeId { get; set; }
        public string Perm_Categoty { get; set; }
        public string ProcessType_Perm_Categoty { get; set; }
        public bool blnAllowNonResidentParents { get; set; }
        /// <summary>
        /// Nests full EFormTemplateDTO objects, so one instance payload can carry the templates'
        /// settings and id lists along with it.
        /// </summary>
        public List<EFormTemplateDTO> EFormTemplates { get; set; }
        public bool ChangeStudentHistory { get; set; }
        public bool ChangeClassHistory { get; set; }
        public bool ChangeSchoolHistory { get; set; }
        public Int32? SelectedServiceID { get; set; }
        public string AdditionalFilter { get; set; }
    }
}
