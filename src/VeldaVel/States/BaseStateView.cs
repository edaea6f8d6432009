/*
 * Base view whose per-frame and level-loaded hooks do nothing unless a subclass overrides them.
 */
namespace VeldaVel.States
{
	public class BaseStateView
	{
        bool _prepared;

        public virtual void update()
		{
		}

        public virtual void OnLevelWasLoaded(int iLevel)
        { 
        }
	}

}
