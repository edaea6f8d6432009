/*
 * Follows a transform's position for effects and caches the last position read. If the transform
 * is null or can no longer be read, that cached value is returned. A fixed rotation can override
 * the transform's own rotation.
 */
#region

using System;
using UnityEngine;

#endregion

namespace VeldaVel.Base.Effect
{
    public class TransformPosProvider : IPosProvider
    {
        private Transform tran;
        private Quaternion rot = Quaternion.identity;
        private Vector3 vLastPos = Vector3.zero;

        /// <summary>
        /// A null node is ignored, keeping any earlier transform and cached position.
        /// </summary>
        public void SetTransform(Transform node)
        {
            if (node == null)
            {
                return;
            }
            tran = node;
            vLastPos = tran.position;
        }

        public void SetRot(Quaternion r)
        {
            rot = r;
        }

        /// <summary>
        /// Each successful read refreshes the cache; if reading tran throws, including when it is
        /// null, the last cached position is returned instead.
        /// </summary>
        public Vector3 GetPos()
        {
            try
            {
                vLastPos = tran.position;
                return vLastPos;
            }
            catch (Exception)
            {
                return vLastPos;
            }
        }

        public Quaternion GetRot()
        {
            try
            {
                // Identity acts as "no override", so an explicit identity rotation cannot be
                // forced and the transform's rotation is returned.
                if (rot != Quaternion.identity)
                {
                    return rot;
                }
                return tran.rotation;
            }
            catch (Exception)
            {
                return Quaternion.identity;
            }
        }

        /// <summary>
        /// Always true, so OnceEffect.Update copies the rotation every frame.
        /// </summary>
        public bool NeedUpdateRot()
        {
            return true;
        }
    }
}
