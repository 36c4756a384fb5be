/*
 * Holds one host's settings: id, name, version, location, and the auth, service, portal and
 * website URLs. Every field except hostid is a plain string.
 */
namespace Student360Mobile.Models
{
	public class sys_settings
	{
		public int hostid { get; set; }
		public string name { get; set; }
		public string version { get; set; }
		public string city { get; set; }
		public string state { get; set; }
		public string zip { get; set; }
		public string authurl { get; set; }
		public string serviceurl { get; set; }
		public string portalurl { get; set; }
		public string website { get; set; }
	}
}
