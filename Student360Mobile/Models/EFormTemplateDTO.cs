/*
 * Holds one eForm template's settings and audit data as plain auto-properties with no behaviour of
 * their own. Scalar members describe name, category, type, scope, processing and storage, plus
 * status and serialized form data. The audit group pairs added and last-updated user ids with
 * times and display names, and only the last-update pair is nullable. The school, role and process
 * role id lists have no initializer, so each stays null until it is assigned.
 */
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class EFormTemplateDTO
    {
        /// <summary> Transfer object that contains data related to eForm templates. 
        /// </summary>

        public int ID { get; set; }
        public string Name { get; set; }
        public int CategoryId { get; set; }
        public bool AllowMultiple { get; set; }
        public bool ShowInAllYears { get; set; }
        public bool RequireSignature { get; set; }
        public string Type { get; set; }
        public string Scope { get; set; }
        public string ProcessType { get; set; }
        public string StoreLocation { get; set; }
        /// <summary>
        /// Nullable, unlike CategoryId, so a template can carry no value here or in FormDocTypeId.
        /// </summary>
        public int? StuPortCategoryId { get; set; }
        public int? FormDocTypeId { get; set; }
        public string Status { get; set; }
        public string FormData { get; set; }
        public int AddedBy { get; set; }
        public System.DateTime AddedOn { get; set; }
        public int? LastUpBy { get; set; }
        public System.DateTime? LastUpOn { get; set; }
        public bool DelStatus { get; set; }
        public bool InUse { get; set; }
        public bool InstancesExist { get; set; }
        public List<int> SchoolIds { get; set; }
        public List<int> RoleIds { get; set; }
        public List<int> ProcessRoles { get; set; }
        public string AddedByName { get; set; }
        public string LastUpByName { get; set; }
        public bool HasChangeHistory { get; set; }
        public bool HasSettingsHistory { get; set; }
        public int TemplateAuditId { get; set; }
        public string Perm_Categoty { get; set; }
        public string ProcessType_Perm_Categoty { get; set; }
    }
}
