/*
 * Names the two shake directions: horizontal as 0, vertical as 1.
 */
namespace VeldaVel.MyCamera
{
	// 镜头震动方向
	public enum eCameraShakeType
	{
		Horizontal = 0,
		Vertical = 1,
	}
}
