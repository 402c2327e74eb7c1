// Stand-in for UnityEngine.Transform: local pose, parent/children, world pose composed through the parents.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform p;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => p is null ? lp : p.TransformPoint(lp);
            set => lp = p is null ? value : p.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => p is null ? lr : p.rotation * lr;
            set => lr = p is null ? value : Quaternion.Inverse(p.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        /// <summary>
        /// Scales are multiplied axis by axis down the parent chain, ignoring every rotation in it.
        /// Unity's lossy scale accounts for a child that is rotated against a parent with
        /// non-uniform scale.
        /// </summary>
        public Vector3 lossyScale => p is null ? ls : Vector3.Scale(p.lossyScale, ls);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 v)
        {
            v = lp + lr * Vector3.Scale(ls, v);
            return p is null ? v : p.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 v)
        {
            if (p is not null) v = p.InverseTransformPoint(v);
            return Divide(Quaternion.Inverse(lr) * (v - lp), ls);
        }

        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        static Vector3 Divide(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, Vector3.up);
        }

        public Transform parent { get => p; set => SetParent(value); }
        public Transform root => p is null ? this : p.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (Dead(parent)) parent = null;
            if (parent == p) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            Unlink();
            p = parent;
            if (p is null) Player.roots.Add(gameObject); else p.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                // Keeping world scale uses the same axis-by-axis division, so under rotated
                // parents with non-uniform scale the kept scale can differ from Unity's.
                ls = p is null ? ws : Divide(ws, p.lossyScale);
            }
            Player.Refresh(gameObject);
        }

        internal void Unlink()
        {
            if (p is null) Player.roots.Remove(gameObject); else p.children.Remove(this);
        }

        // A Transform subclass (RectTransform) taking the place of the plain Transform on the same object.
        internal void TakeOver(Transform old)
        {
            lp = old.lp; lr = old.lr; ls = old.ls; p = old.p;
            if (p is not null) p.children[p.children.IndexOf(old)] = this;
            foreach (Transform c in old.children) { c.p = this; children.Add(c); }
        }

        public void SetAsFirstSibling()
        {
            if (p is null) { Player.roots.Remove(gameObject); Player.roots.Insert(0, gameObject); }
            else { p.children.Remove(this); p.children.Insert(0, this); }
        }

        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string n in name.Split('/'))
                if ((t = t.children.Find(c => c.name == n)) is null) return null;
            return t;
        }

        public Transform FindChild(string name) => Find(name);
    }
}
