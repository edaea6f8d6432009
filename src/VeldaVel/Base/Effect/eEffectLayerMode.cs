/*
 * Selects how an effect's layer is set, from none to inherited or separate.
 */
namespace VeldaVel.Base.Effect
{
	// 特效的层级设置方式
	public enum eEffectLayerMode
	{
		LayerMode_None = 0,
		LayerMode_InheritFromChar = 1,		// 继承角色的层级
		LayerMode_SetAlone = 2,				// 单独设置
	}
}
