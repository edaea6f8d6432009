/*
 * Holds one instance of T, built by the static constructor when Singleton<T> is first used and
 * returned by It.
 */
using System.Reflection;

namespace VeldaVel.Struct
{
    [Obfuscation (Exclude = true)]
    public class Singleton<T> where T: class, new()
	{
        static readonly T _instance;
        static Singleton()
        {
            _instance = new T();
        }
        public Singleton()
        {
        }
		public static T It
		{
			get 
			{
				return _instance;
			}
		}
    }
}
