/*
 * Plain settable record describing one portal entry and how it appears as a menu item or tile,
 * including ordering, grouping and favorite flags.
 */
namespace Student360Mobile.Models
{
    public class StaffAssignedPortals
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
        public string PortalName { get; set; }
        public string PortalDescription { get; set; }
        public bool ShowAsMenu { get; set; }
        public bool ShowAsTile { get; set; }
        public string TileType { get; set; }
        public string TileColor { get; set; }
        public string TileIcon { get; set; }
        /// <summary>
        /// TileOrder is only stored; sorting tiles by it is left to callers.
        /// </summary>
        public int TileOrder { get; set; }
        public bool Disabled { get; set; }
        public bool Deleted { get; set; }
        public bool IsMyLinksTile { get; set; }
        public bool OpenInNewWindow { get; set; }
        /// <summary>
        /// TileImageFile holds raw bytes, and the auto-property keeps the array reference as given,
        /// so later changes to that array by the caller show here.
        /// </summary>
        public byte[] TileImageFile { get; set; }
        public string IconType { get; set; }
        public string ParentModule { get; set; }
        public string GroupName { get; set; }
        public string GroupIcon { get; set; }
        public bool ParentPortal { get; set; }
        public bool IsFavorite { get; set; }
        public string GroupNameFavorite { get; set; }
    }
}
