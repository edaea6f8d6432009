/*
 * Lists resource lifetime categories as explicit integers from zero to five.
 */
namespace VeldaVel.Res
{
	// 资源生命周期类型
	public enum eResLifeType
	{
		lifetype_none = 0,
		lifetype_neverexpired = 1,
		lifetype_keepinscene = 2,
		lifetype_delay = 3,
		lifetype_unloadASA = 4,
		lifetype_torelease = 5,
	}
}
