/*
 * Stretches an effect between two moving positions. When bound, OnBinded measures the depth of the
 * effect's meshes to get its length at scale 1. Each Update places the effect at the start point,
 * turns it toward the target and scales its z axis by distance over that length. The effect ends
 * once its lifetime, counted down only after binding, reaches zero.
 */
#region

using VeldaVel.Base.Effect;
using UnityEngine;

#endregion

namespace VeldaVel.Base.Effect
{
    public class LineEffect : BaseEffectAnimationable
    {
        public IPosProvider from;
        public IPosProvider to;
        /// <summary>
        /// Length along z of the effect's mesh bounds at unit scale; used as the divisor in Update.
        /// </summary>
        private float fBaseScale;
        private float _fLifeTime;

        public void SetLifeTime(float f)
        {
            _fLifeTime = f;
        }

        /// <summary>
        /// Resets every field before the object goes back to the pool, so a reused instance starts
        /// with no endpoints, a base length of 1 and no lifetime.
        /// </summary>
        public override void spoCleanup()
        {
            from = null;
            to = null;
            fBaseScale = 1f;
            _fLifeTime = 0;
            base.spoCleanup();
        }

        /// <summary>
        /// new Bounds() starts at the origin with zero size, and Encapsulate grows it from there.
        /// Only the transformed min and max corners of each mesh are added.
        /// </summary>
        public override void OnBinded()
        {
            if (m_effect == null)
            {
                return;
            }

            var childrenNodes = m_effect.GetComponentsInChildren<MeshRenderer>();
            Bounds bounds = new Bounds();
            for (var i = 0; i < childrenNodes.Length; i++)
            {
                var mrChild = childrenNodes[i];
                var mfChild = mrChild.GetComponent<MeshFilter>();
                if (mfChild != null)
                {
                    var mb = mfChild.sharedMesh.bounds;
                    var bMin = mb.min;
                    var bMax = mb.max;
                    bMin = mfChild.transform.localToWorldMatrix.MultiplyPoint(bMin);
                    bMax = mfChild.transform.localToWorldMatrix.MultiplyPoint(bMax);
                    mb.SetMinMax(bMin, bMax);
                    bounds.Encapsulate(mb);
                }
            }
            // Full depth is twice the z extent: bounds spanning z from -2 to 2 give extents.z 2
            // and fBaseScale 4. Empty or flat bounds fall back to 1 so Update never divides by
            // zero.
            fBaseScale = 2f*bounds.extents.z;
            if (fBaseScale <= 0)
            {
                fBaseScale = 1f;
            }
        }

        /// <summary>
        /// An effect not yet bound is never over, so it waits in the list until its prefab arrives.
        /// </summary>
        public override bool IsOver()
        {
            if (!_bBinded)
            {
                return false;
            }
            return _fLifeTime <= 0f;
        }

        public override void Update()
        {
            if (!_bBinded)
            {
                return;
            }

            // Lifetime counts down even when an endpoint or the object is missing, so such an
            // effect still expires.
            _fLifeTime -= Time.deltaTime;

            if (from == null || to == null)
            {
                return;
            }
            if (m_effect == null)
            {
                return;
            }

            var vStart = from.GetPos();
            var vTarget = to.GetPos();
            var vDis = vStart;

            vDis -= vTarget;
            var fDis = vDis.magnitude;

            // With endpoints 8 units apart and fBaseScale 4, the z scale is 2, which stretches the
            // mesh to span the gap.
            var fScale = fDis/fBaseScale;

            m_effect.transform.position = vStart;
            m_effect.transform.LookAt(vTarget);
            m_effect.transform.localScale = new Vector3(1, 1, fScale);
        }
    }
}
