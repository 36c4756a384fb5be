/*
 * Holds one permission grant: the group and site it applies to, the permission and privilege ids,
 * and the names, category and code that label it. It is plain data with no behaviour.
 */
namespace Student360Mobile.Models
{
    public class UserPermission
    {
        public int GroupId
        {
            get; set;
        }

        public int SiteId
        {
            get; set;
        }

        public int PermissionId
        {
            get; set;
        }

        public int PrivilegeId
        {
            get; set;
        }

        public string GroupPermissionName
        {
            get; set;
        }

        public string PermissionCategory
        {
            get; set;
        }

        public string PermissionCode
        {
            get; set;
        }

        public string PermissionName
        {
            get; set;
        }
    }
}
