/*
 * Return-key kinds, and two-letter language codes numbered 1 to 4.
 */
namespace Student360Mobile.CustomControls
{
	public enum ReturnKeyType
	{
		Go,
		Next,
		Done,
		Send,
		Search
	}
	public enum Language
	{
		en = 1,
		fr = 2,
		es = 3,
		pt = 4,
	}
}
