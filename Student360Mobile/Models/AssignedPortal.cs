/*
 * A portal tile or menu entry assigned to a user and read from JSON, together with settings used
 * only to draw the tile. Most properties are plain auto-properties. Only LabelColor, IconColor and
 * BackgroundColor raise PropertyChanged, so a bound view repaints when those three change but not
 * when any other property is reassigned. Properties without a JsonProperty attribute are still
 * matched by name by Json.NET.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Student360Mobile.Models
{
   public class AssignedPortal : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the three notifying color properties.
        /// </summary>
        private Color labelColor;
        private Color iconColor;
        private Color backgroundColor;

        [JsonProperty("Deleted")]
        public bool Deleted { get; set; }

        [JsonProperty("Disabled")]
        public bool Disabled { get; set; }

        [JsonProperty("IconType")]
        public object IconType { get; set; }

        [JsonProperty("Id")]
        public int Id { get; set; }
        /// <summary>
        /// This has no JsonProperty attribute, but Json.NET still binds it by matching the property
        /// name, as it does with Student_ID and the tile control properties below.
        /// </summary>
        public bool Implemented { get; set; }

        [JsonProperty("IsLive")]
        public bool IsLive { get; set; }

        [JsonProperty("IsMyLinksTile")]
        public bool IsMyLinksTile { get; set; }

        [JsonProperty("OpenInNewWindow")]
        public bool OpenInNewWindow { get; set; }

        [JsonProperty("ParentId")]
        public int ParentId { get; set; }
        public int Student_ID { get; set; }

        [JsonProperty("PortalDescription")]
        public string PortalDescription { get; set; }

        [JsonProperty("PortalName")]
        public string PortalName { get; set; }

        [JsonProperty("ShowAsMenu")]
        public bool ShowAsMenu { get; set; }

        [JsonProperty("ShowAsTile")]
        public bool ShowAsTile { get; set; }

        [JsonProperty("ShowonCurrentYear")]
        public bool ShowonCurrentYear { get; set; }

        [JsonProperty("ShowonFutureYear")]
        public bool ShowonFutureYear { get; set; }

        [JsonProperty("ShowonPastYear")]
        public bool ShowonPastYear { get; set; }
        public string StudentSummaryText { get; set; }

        [JsonProperty("TileAddedOn")]
        public DateTime TileAddedOn { get; set; }

        [JsonProperty("TileColor")]
        public string TileColor { get; set; }

        [JsonProperty("TileIcon")]
        public string TileIcon { get; set; }

        [JsonProperty("TileImageFile")]
        public object TileImageFile { get; set; }

        [JsonProperty("TileOrder")]
        public int TileOrder { get; set; }

        [JsonProperty("TileType")]
        public string TileType { get; set; }

        [JsonProperty("TransportationYear")]
        public object TransportationYear { get; set; }
        //some control props for tile
        public bool ShowBorders { get; set; }
        public Color TopBorderColor { get; set; }
        public string MaterialIconName { get; set; }
        public bool NoSchoolPolicy { get; set; }
        /// <summary>
        /// Each setter stores the value and then raises PropertyChanged, even when the new color
        /// equals the old one.
        /// </summary>
        public Color LabelColor
        {
            get { return labelColor; }
            set
            {
                labelColor = value;
                OnPropertyChanged(nameof(LabelColor));
            }
        }
        public Color IconColor
        {
            get { return iconColor; }
            set
            {
                iconColor = value;
                OnPropertyChanged(nameof(IconColor));
            }
        }
        public Color BackgroundColor
        {
            get { return backgroundColor; }
            set
            {
                backgroundColor = value;
                OnPropertyChanged(nameof(BackgroundColor));
            }
        }
        /// <summary>
        /// Raises PropertyChanged with the given name. The null-conditional call makes this do
        /// nothing while no handler is attached.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Bindings subscribe to this event, and only the three color setters raise it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }

    



}
