/*
 * Gathers a student's transport details: pick-up and drop-off, inbound and outbound bus, route,
 * stop and time, plus days, destination, program and accommodations. All values are strings except
 * Id and isVersatrans, so stop times and days are shown as received rather than parsed.
 */
using Newtonsoft.Json.Linq;
using Student360Mobile;

namespace Student360Mobile.Models
{
    public class Transportation
    {
        public string Accommodations
        {
            get; set;
        }

        public string AddressType
        {
            get; set;
        }

        public string Days
        {
            get; set;
        }

        public string Destination
        {
            get; set;
        }

        public string DropOff
        {
            get; set;
        }

        public string DropOffBus
        {
            get; set;
        }

        public string DropOffLocation
        {
            get; set;
        }

        public string DropOffRoute
        {
            get; set;
        }

        public int Id
        {
            get; set;
        }

        public string InBoundBus
        {
            get; set;
        }

        public string InBoundRoute
        {
            get; set;
        }

        public string InBoundStopID
        {
            get; set;
        }

        /// <summary>
        /// Stop times are text, so sorting them orders by characters. For example, "10:00" sorts
        /// before "9:00".
        /// </summary>
        public string InBoundStopTime
        {
            get; set;
        }

        public string OutBoundBus
        {
            get; set;
        }

        public string OutBoundRoute
        {
            get; set;
        }

        public string OutBoundStopID
        {
            get; set;
        }

        public string OutBoundStopTime
        {
            get; set;
        }

        public string PickUp
        {
            get; set;
        }

        public string PickUpBus
        {
            get; set;
        }

        public string PickUpLocation
        {
            get; set;
        }

        public string PickUpRoute
        {
            get; set;
        }

        public string ProgramName
        {
            get; set;
        }

        public bool isVersatrans
        {
            get; set;
        }
    }
}
