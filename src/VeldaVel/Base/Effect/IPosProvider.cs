/*
 * Supplies a world position and rotation, plus whether the rotation applies.
 */
namespace VeldaVel.Base.Effect
{
	public interface IPosProvider 
	{
		// 获取本对象世界坐标
		UnityEngine.Vector3 GetPos();

		// 获取本对象朝向
		UnityEngine.Quaternion GetRot();

		// 这个对象有没有朝向
		bool 				 NeedUpdateRot();
	}
}
