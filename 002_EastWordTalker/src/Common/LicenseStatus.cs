/*
 * License state, from Disabled (0) through Trial to Verified (2).
 */
namespace East.WordTalker.Common
{
	public enum LicenseStatus
	{
		Disabled = 0,
		Trial = 1,
		Verified = 2,
	}
}
