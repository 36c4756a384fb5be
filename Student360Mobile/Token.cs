using Student360Mobile.Models;

namespace Student360Mobile
{
	public static class Token
	{
		/// <summary>
		/// Login Token
		/// </summary>
		public static AppToken Login;
	}
}
