/*
 * Owns five fixed resource categories, each with its own cap: effect 100, model 50, ABScene 2 and
 * sound 32. The category named other has -1, so it never evicts and always permits expiry. Update
 * runs the eviction check of each category in turn.
 */
using UnityEngine;
using VeldaVel.Struct;

namespace VeldaVel.Res
{
    public class ResCategoryMgr : Singleton<ResCategoryMgr>
    {
        public const int DEFAULT_EFFECT_CAPACITY = 100;
        public const int DEFAULT_MODEL_CAPACITY = 50;
        //NOTE: 当该值大于0时，加载新的场景时会直接释放掉以前的场景，避免了显示两个%加载场景时的问题
        public const int DEFAULT_ABSCENE_CAPACITY = 2;
        public const int DEFAULT_SOUND_CAPACITY = 32;

        public ResCategory effect = new ResCategory("effect", DEFAULT_EFFECT_CAPACITY);
        public ResCategory model = new ResCategory("model", DEFAULT_MODEL_CAPACITY);
        public ResCategory scene = new ResCategory("ABScene", DEFAULT_ABSCENE_CAPACITY);
        public ResCategory sound = new ResCategory("sound", DEFAULT_SOUND_CAPACITY);
        public ResCategory other = new ResCategory("other", -1);

        public ResCategoryMgr()
        {
        }

        public void Update()
        {
            effect.Update();
            model.Update();
            scene.Update();
            sound.Update();
            other.Update();
        }
    }
}
