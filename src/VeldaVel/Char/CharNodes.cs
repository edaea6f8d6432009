/*
 * Maps node names to transforms for one character, so effects can bind to named points. InitNodes
 * rebuilds the table from a root transform by walking every descendant, then re-attaches the
 * custom nodes, whose transforms replace any hierarchy node with the same name. LateUpdate
 * forwards to each custom node in list order.
 */
#region

using System.Collections.Generic;
using VeldaVel.Base.Effect;
using UnityEngine;

#endregion

namespace VeldaVel.Char
{
    public class CharNodes
    {
        private GameChar _owner;
        private readonly Dictionary<string, Transform> _nodes = new Dictionary<string, Transform>();
        private readonly Dictionary<string, Transform> _nodesCamera = new Dictionary<string, Transform>();

        //--Custom
        private readonly List<CustomNode> _customs = new List<CustomNode>();

        public CharNodes()
        {
        }

        public void Init(GameChar owner)
        {
            _owner = owner;
        }

        public void InitNodes(Transform root)
        {
            InitNodes(_nodes, root);
            ReAttachCustoms();
        }

        /// <summary>
        /// Clears first, so a null root leaves an empty table and every FindNode returns null.
        /// </summary>
        private void InitNodes(Dictionary<string, Transform> table, Transform root)
        {
            table.Clear();
            if (root == null)
            {
                return;
            }

            table["root"] = root;
            AddChild(table, root);
        }

        /// <summary>
        /// Depth-first walk keyed by node name. When two nodes share a name, the one visited later
        /// wins: two "Hand" nodes under different parents leave only the second reachable. A child
        /// named "root" replaces the root entry.
        /// </summary>
        private void AddChild(Dictionary<string, Transform> table, Transform node)
        {
            for (var i = 0; i < node.childCount; i++)
            {
                var t = node.GetChild(i);
                if (t == null)
                {
                    continue;
                }
                table[t.name] = t;
                AddChild(table, t);
            }
        }

        /// <summary>
        /// Unknown names return null; a null name makes the dictionary lookup throw.
        /// </summary>
        public Transform FindNode(string name)
        {
            Transform t;
            if (_nodes.TryGetValue(name, out t))
            {
                return t;
            }
            return null;
        }


        public void LateUpdate()
        {
            LateUpdateCustoms();
        }

        /// <summary>
        /// The custom attaches first, and its transform is stored only if it has one, replacing any
        /// hierarchy node of that name.
        /// </summary>
        private void AttachNode(CustomNode node)
        {
            if (node == null)
            {
                return;
            }

            node.Attach(this);
            if (node.transform)
            {
                _nodes[node.Name] = node.transform;
            }
        }

        /// <summary>
        /// Needed after each rebuild because InitNodes clears the table, which would otherwise drop
        /// the custom entries.
        /// </summary>
        private void ReAttachCustoms()
        {
            for (var i = 0; i < _customs.Count; i++)
            {
                var node = _customs[i];
                AttachNode(node);
            }
        }

        private void LateUpdateCustoms()
        {
            for (var i = 0; i < _customs.Count; i++)
            {
                var node = _customs[i];
                node.LateUpdate();
            }
        }
    }

    /// <summary>
    /// Subclasses provide the name and transform registered in CharNodes, plus the attach and
    /// per-frame behaviour.
    /// </summary>
    public abstract class CustomNode
    {
        protected string _name;
        protected Transform _node;
        public string Name { get { return _name; } }
        public Transform transform { get { return _node; } }

        public abstract void LateUpdate();
        public abstract void Attach(CharNodes nodes);
    }
}
