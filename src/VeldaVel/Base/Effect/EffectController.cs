/*
 * Creates and tracks the visual effects attached to one character. Each Play call checks the name
 * and the enabled flag, takes a pooled OnceEffect or LineEffect, hands it to EffectManager under
 * the effect name, gives it an ID and a target layer, and stores it in m_listOnce. Position
 * providers are then attached, built from the owner's nodes or from the given transforms. Update
 * must run each frame: it ticks every effect in both lists and destroys, frees and removes each
 * one whose IsOver is true. Layer changes and Show calls reach every effect not yet over, and
 * ClearAll frees everything at once.
 */
#region

using System;
using System.Collections.Generic;
using VeldaVel.Base.Effect;
using VeldaVel.Res;
using VeldaVel.Struct;
using UnityEngine;

#endregion

namespace VeldaVel.Base.Effect
{
    public class EffectController
    {
        public bool bDebug;
        /// <summary>
        /// Layer that SetEffectLayer gives new effects when the mode is LayerMode_SetAlone.
        /// </summary>
        private int _nAloneEffectLayer;

        /// <summary>
        /// When false, CreateOnceEffect, CreateLineEffect and each PlayOnceEffect overload return
        /// before anything is taken from the pool.
        /// </summary>
        private bool _bEnabled = true;
        private GameChar m_charOwner;

        /// <summary>
        /// Holds both OnceEffect and LineEffect instances; it is updated, re-layered, shown and
        /// cleared before m_listLoop, in the same way.
        /// </summary>
        private readonly List<BaseEffect> m_listOnce = new List<BaseEffect>();
        private readonly List<BaseEffect> m_listLoop = new List<BaseEffect>();

        // initial value is 1; 0 is treated as an invalid ID
        private int m_iEffectIDCounter = 1;

        /// <summary>
        /// Starts in inherit mode, so new effects take the owner's layer and SetLayer calls reach
        /// every live effect.
        /// </summary>
        private eEffectLayerMode _layerMode = eEffectLayerMode.LayerMode_InheritFromChar;

        public EffectController()
        {
        }

        public GameChar GetOwner()
        {
            return m_charOwner;
        }

        public void Init(GameChar charIn)
        {
            m_charOwner = charIn;
        }


        /// <summary>
        /// Post-increment returns the current value and then advances it: the first call gives 1
        /// and the next gives 2.
        /// </summary>
        public int AllocEffectID()
        {
            return m_iEffectIDCounter++;
        }

        /// <summary>
        /// In any mode other than InheritFromChar the call is ignored, so effects keep the layers
        /// they already have.
        /// </summary>
        public void SetLayer(int nLayer)
        {
            if (eEffectLayerMode.LayerMode_InheritFromChar != _layerMode)
            {
                return;
            }
            SetAllEffectLayer(nLayer);
        }

        private void SetAllEffectLayer(int nLayer)
        {
            UpdateList_SetLayer(m_listOnce, nLayer);
            UpdateList_SetLayer(m_listLoop, nLayer);
        }

        /// <summary>
        /// Turning inheritance on re-applies the owner's current layer to live effects, unless
        /// there is no owner or its layer is 0. Turning it off sets LayerMode_None, which leaves
        /// existing effects alone and makes SetEffectLayer skip new ones.
        /// </summary>
        public void SetInheritLayer(bool bInherit)
        {
            if (bInherit)
            {
                _layerMode = eEffectLayerMode.LayerMode_InheritFromChar;
                // The owner is tested through its bool conversion, so a missing owner skips the
                // re-layering.
                if (m_charOwner && m_charOwner.gameObject.layer != 0)
                {
                    SetAllEffectLayer(m_charOwner.gameObject.layer);
                }
            }
            else
            {
                _layerMode = eEffectLayerMode.LayerMode_None;
            }
        }

        /// <summary>
        /// Chooses nTargetLayer by mode. Inherit uses the owner's layer when it is non-zero,
        /// SetAlone uses _nAloneEffectLayer, and None leaves the effect's value unchanged.
        /// </summary>
        private void SetEffectLayer(BaseEffect effect)
        {
            if (_layerMode == eEffectLayerMode.LayerMode_InheritFromChar)
            {
                if (m_charOwner && m_charOwner.gameObject.layer != 0)
                {
                    effect.nTargetLayer = m_charOwner.gameObject.layer;
                }
            }
            else if (_layerMode == eEffectLayerMode.LayerMode_SetAlone)
            {
                effect.nTargetLayer = _nAloneEffectLayer;
            }
        }

        /// <summary>
        /// Bind-point lookups go through the owner, so Init must have set it first.
        /// </summary>
        private Transform FindNode(string node)
        {
            return GetOwner().FindNode(node);
        }

        public void Update()
        {
            UpdateList(m_listOnce);
            UpdateList(m_listLoop);
        }

        /// <summary>
        /// The index only advances when the effect stays, because RemoveAt shifts the next effect
        /// into slot i. With [A,B,C] and B over, B is removed at i=1, C moves to index 1 and is
        /// checked next without skipping. Destroy and Free run before removal.
        /// </summary>
        private void UpdateList(List<BaseEffect> l)
        {
            var i = 0;
            while (i < l.Count)
            {
                var effect = l[i];
                effect.Update();
                if (effect.IsOver())
                {
                    effect.Destroy();
                    effect.Free();
                    l.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }

        private void UpdateList_SetLayer(List<BaseEffect> l, int nLayer)
        {
            for (var i = 0; i < l.Count; i++)
            {
                var effect = l[i];
                // Effects already over are skipped; the next Update removes them.
                if (!effect.IsOver())
                {
                    effect.SetLayer(nLayer);
                }
            }
        }

        /// <summary>
        /// Destroys and frees every effect whether or not it is over, then empties the list.
        /// </summary>
        private void ClearList(List<BaseEffect> l)
        {
            for (var i = 0; i < l.Count; i++)
            {
                var effect = l[i];
                effect.Destroy();
                effect.Free();
            }
            l.Clear();
        }

        public void ClearAll()
        {
            ClearList(m_listOnce);
            ClearList(m_listLoop);
        }

        private void ShowList(List<BaseEffect> l, bool bShow)
        {
            for (var i = 0; i < l.Count; i++)
            {
                var effect = l[i];
                if (!effect.IsOver())
                {
                    effect.Show(bShow);
                }
            }
        }

        public void Show(bool bShow)
        {
            ShowList(m_listOnce, bShow);
            ShowList(m_listLoop, bShow);
        }

        /// <summary>
        /// The new effect is registered by name with EffectManager before it gets its owner and ID.
        /// fLife is only read by OnceEffect when no animation is present, and there 0 becomes the
        /// 5-second default.
        /// </summary>
        private OnceEffect CreateOnceEffect(string strName, float fLife = 0)
        {
            if (!_bEnabled)
            {
                return null;
            }

            var eff = Singleton<SimpleObjectPool>.It.Create<OnceEffect>();
            eff.InitAndAddRef();
            Singleton<EffectManager>.It.CreateEffect(strName, eff);

            eff.InitEffect(this, AllocEffectID());
            eff.effect = null;
            eff.m_fLife = fLife;

            SetEffectLayer(eff);

            m_listOnce.Add(eff);
            return eff;
        }

        /// <summary>
        /// Returns without effect on an empty name, when disabled, or when the bind point is not
        /// among the owner's nodes. Otherwise the effect follows that node and is scaled by fScale.
        /// </summary>
        public void PlayOnceEffect(string strName, string strBindPoint, float fLife = 0, float fScale = 1f)
        {
            if (string.IsNullOrEmpty(strName))
            {
                return;
            }
            if (!_bEnabled)
            {
                return;
            }

            var node = FindNode(strBindPoint);
            if (node == null)
            {
                return;
            }
            // The effect is already in m_listOnce when this returns, so the position and scale are
            // set on a tracked effect.
            var eff = CreateOnceEffect(strName, fLife);
            if (eff == null)
            {
                return;
            }

            var provider = new TransformPosProvider();
            provider.SetTransform(node);
            eff.pos = provider;
            eff.fEffectScale = fScale;
        }

        /// <summary>
        /// t is not checked: a null transform leaves the provider without one, so its GetPos falls
        /// back to Vector3.zero and the effect sits at the world origin.
        /// </summary>
        public void PlayOnceEffect(string strName, Transform t, float fLife = 0)
        {
            if (!_bEnabled)
            {
                return;
            }
            if (string.IsNullOrEmpty(strName))
            {
                return;
            }

            var eff = CreateOnceEffect(strName, fLife);
            if (eff == null)
            {
                return;
            }

            var provider = new TransformPosProvider();
            provider.SetTransform(t);
            eff.pos = provider;
        }

        /// <summary>
        /// Same as PlayOnceEffect with a transform, but with a fixed facing. If vForward is
        /// Vector3.forward, LookRotation gives identity, which the provider treats as no override,
        /// so the transform's own rotation is used instead.
        /// </summary>
        public void PlayOnceEffect2(string strName, Transform t, Vector3 vForward, float fLife = 0)
        {
            if (!_bEnabled)
            {
                return;
            }
            if (string.IsNullOrEmpty(strName))
            {
                return;
            }

            var eff = CreateOnceEffect(strName, fLife);
            if (eff == null)
            {
                return;
            }

            var provider = new TransformPosProvider();
            provider.SetTransform(t);
            provider.SetRot(Quaternion.LookRotation(vForward));
            eff.pos = provider;
        }

        /// <summary>
        /// Built like CreateOnceEffect, but life is set through SetLifeTime. With fLife 0, the
        /// first Update after binding drives the life below zero and the effect is removed on that
        /// same tick.
        /// </summary>
        private LineEffect CreateLineEffect(string strName, float fLife = 0, int nTargetLayer = -1)
        {
            if (string.IsNullOrEmpty(strName))
            {
                return null;
            }
            if (!_bEnabled)
            {
                return null;
            }

            var eff = Singleton<SimpleObjectPool>.It.Create<LineEffect>();
            eff.InitAndAddRef();
            Singleton<EffectManager>.It.CreateEffect(strName, eff);

            eff.InitEffect(this, AllocEffectID());
            eff.effect = null;
            SetEffectLayer(eff);
            // An explicit target layer is kept over the inherited one.
            if (nTargetLayer != -1)
            {
                eff.nTargetLayer = nTargetLayer;
            }
            eff.SetLifeTime(fLife);

            m_listOnce.Add(eff);
            return eff;
        }

        /// <summary>
        /// The enabled flag is checked inside CreateLineEffect. The line starts at the owner's
        /// named node and ends at tranTarget; a null target makes the end point Vector3.zero.
        /// </summary>
        public void PlayLineEffect(string strName, string strStartPoint, Transform tranTarget, float fLife = 0,
                                   int nTargetLayer = -1)
        {
            if (string.IsNullOrEmpty(strName))
            {
                return;
            }

            var node = FindNode(strStartPoint);
            if (node == null)
            {
                return;
            }

            var eff = CreateLineEffect(strName, fLife, nTargetLayer);
            if (eff == null)
            {
                return;
            }

            {
                var provider = new TransformPosProvider();
                provider.SetTransform(node);
                eff.from = provider;
            }
            {
                var provider = new TransformPosProvider();
                provider.SetTransform(tranTarget);
                eff.to = provider;
            }
        }
    }
}
