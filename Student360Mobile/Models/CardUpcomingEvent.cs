/*
 * An upcoming calendar event for a dashboard card. Every date and time is a string, so no date
 * parsing happens when it is read from JSON and formatting is left to the display.
 */
using Newtonsoft.Json;

namespace Student360Mobile.Models
{
   public class CardUpcomingEvent
    {
        /// <summary>
        /// Only this attribute changes a name, mapping the JSON key CalendarEvent_ID. The other
        /// attributes repeat the property name.
        /// </summary>
        [JsonProperty(PropertyName = "CalendarEvent_ID")]
        public int CalendarEventID { get; set; }
        [JsonProperty(PropertyName = "EndTime")]
        public string EndTime { get; set; }
        [JsonProperty(PropertyName = "EventEndDate")]
        public string EventEndDate { get; set; }
        [JsonProperty(PropertyName = "EventLocation")]
        public string EventLocation { get; set; }
        [JsonProperty(PropertyName = "EventName")]
        public string EventName { get; set; }
        [JsonProperty(PropertyName = "EventPlainText")]
        public string EventPlainText { get; set; }
        [JsonProperty(PropertyName = "EventStartDate")]
        public string EventStartDate { get; set; }
        [JsonProperty(PropertyName = "EventTitle")]
        public string EventTitle { get; set; }
        [JsonProperty(PropertyName = "StartTime")]
        public string StartTime { get; set; }
    }
}
