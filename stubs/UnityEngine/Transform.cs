// Stands in for the engine's Transform and RectTransform: parents, children, sibling order and local/world position,
// rotation and scale with real matrix math.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a parent link, an ordered child list and local position, rotation and scale per
    /// transform. World values and matrices are recomputed on every read by walking up the parent
    /// chain. RectTransform adds anchors, size delta and pivot, from which its rect is derived on
    /// each read.
    /// </summary>
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        protected internal Transform() { }

        public bool hasChanged { get; set; } = true;
        public Vector3 localPosition { get => m_LocalPosition; set { m_LocalPosition = value; hasChanged = true; } }
        public Quaternion localRotation { get => m_LocalRotation; set { m_LocalRotation = Quaternion.Normalize(value); hasChanged = true; } }
        public Vector3 localScale { get => m_LocalScale; set { m_LocalScale = value; hasChanged = true; } }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.localToWorldMatrix.MultiplyPoint3x4(m_LocalPosition);
            set => localPosition = m_Parent == null ? value : m_Parent.worldToLocalMatrix.MultiplyPoint3x4(value);
        }
        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale
        {
            // Multiplies the local scales axis by axis and ignores rotation, so a rotated parent
            // with non-uniform scale gives a different result from Unity, which derives lossyScale
            // from the full world matrix.
            get { var s = m_LocalScale; for (var p = m_Parent; p != null; p = p.m_Parent) s = Vector3.Scale(s, p.m_LocalScale); return s; }
        }
        public Matrix4x4 localToWorldMatrix
        {
            get { var m = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale); return m_Parent == null ? m : m_Parent.localToWorldMatrix * m; }
        }
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

        public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint3x4(p);
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 p) => worldToLocalMatrix.MultiplyPoint3x4(p);
        public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 TransformDirection(float x, float y, float z) => TransformDirection(new Vector3(x, y, z));
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 TransformVector(Vector3 v) => localToWorldMatrix.MultiplyVector(v);
        public Vector3 InverseTransformVector(Vector3 v) => worldToLocalMatrix.MultiplyVector(v);

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo) { if (relativeTo == Space.World) position += translation; else position += TransformDirection(translation); }
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
        public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);
        public void Translate(Vector3 translation, Transform relativeTo) { if (relativeTo) position += relativeTo.TransformDirection(translation); else position += translation; }
        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
        public void Rotate(float x, float y, float z, Space relativeTo) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) { if (target) LookAt(target.position, Vector3.up); }
        public void LookAt(Transform target, Vector3 worldUp) { if (target) LookAt(target.position, worldUp); }
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) { var d = worldPosition - position; if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp); }
        public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }

        // ---- hierarchy ----
        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public Transform parentInternal { get => m_Parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount => m_Children.Count;
        public Transform GetChild(int index) { if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds"); return m_Children[index]; }
        [Obsolete] public int GetChildCount() => m_Children.Count;
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this || m_Destroyed) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Cannot make a transform a child of its own child"); return; }
            Vector3 wp = default, ws = default; Quaternion wr = default;
            if (worldPositionStays) { wp = position; wr = rotation; ws = lossyScale; }
            m_Parent?.m_Children.Remove(this);
            m_Parent = p;
            p?.m_Children.Add(this);
            if (p != null && p.m_GameObject.m_IsAsset != m_GameObject.m_IsAsset && !p.m_GameObject.m_IsAsset)
                EngineLoop.MakeSceneObject(m_GameObject);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                var ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(ps.x != 0 ? ws.x / ps.x : ws.x, ps.y != 0 ? ws.y / ps.y : ws.y, ps.z != 0 ? ws.z / ps.z : ws.z);
            }
            hasChanged = true;
            OnParentChanged();
            EngineLoop.Propagate(m_GameObject);
            if (EngineLoop.Suspended == 0) SendParentChanged(this);
        }
        static void SendParentChanged(Transform t)
        {
            foreach (var c in t.m_GameObject.m_Components.ToArray())
                if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed && mb.isActiveAndEnabled) Messages.Call(mb, "OnTransformParentChanged");
            foreach (var ch in t.m_Children.ToArray()) SendParentChanged(ch);
        }
        internal virtual void OnParentChanged() { }
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.m_Parent) if (t == p) return true; return false; }
        public void DetachChildren() { foreach (var c in m_Children.ToArray()) c.SetParent(null, true); }
        public int GetSiblingIndex() => m_Parent != null ? m_Parent.m_Children.IndexOf(this) : EngineLoop.RootIndex(m_GameObject);
        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null) { EngineLoop.SetRootIndex(m_GameObject, index); return; }
            var l = m_Parent.m_Children; l.Remove(this); index = Math.Max(0, Math.Min(index, l.Count)); l.Insert(index, this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public Transform Find(string n)
        {
            if (n == null) return null;
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                if (part == "..") { t = t.m_Parent; if (t == null) return null; continue; }
                Transform next = null;
                foreach (var c in t.m_Children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        [Obsolete] public Transform FindChild(string n) => Find(n);
        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();

        internal Transform ReplaceWith(Transform nt)
        {
            nt.m_GameObject = m_GameObject;
            nt.m_Parent = m_Parent; nt.m_LocalPosition = m_LocalPosition; nt.m_LocalRotation = m_LocalRotation; nt.m_LocalScale = m_LocalScale;
            if (m_Parent != null) { int i = m_Parent.m_Children.IndexOf(this); m_Parent.m_Children[i] = nt; }
            foreach (var c in m_Children) { c.m_Parent = nt; nt.m_Children.Add(c); }
            m_Children.Clear();
            int ci = m_GameObject.m_Components.IndexOf(this); m_GameObject.m_Components[ci] = nt;
            m_GameObject.m_Transform = nt;
            m_Destroyed = true;
            return nt;
        }
    }

    public class RectTransform : Transform
    {
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }
        public enum Axis { Horizontal = 0, Vertical = 1 }
        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f), m_SizeDelta = new Vector2(100, 100), m_Pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }
        public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }
        /// <summary>
        /// Treats anchoredPosition as the x and y of localPosition for any anchors and pivot. In
        /// Unity the two only match when the anchor reference point sits at the parent's pivot, for
        /// example with both anchors at (0.5, 0.5) under a centred parent.
        /// </summary>
        public Vector2 anchoredPosition { get => new Vector2(localPosition.x, localPosition.y); set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
        Vector2 ParentSize => m_Parent is RectTransform pr ? pr.rect.size : Vector2.zero;
        public Rect rect
        {
            get
            {
                var ps = ParentSize;
                var size = new Vector2(ps.x * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x, ps.y * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y);
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }
        public Vector2 offsetMin { get => anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); set { var d = value - offsetMin; m_SizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - m_Pivot); } }
        public Vector2 offsetMax { get => anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); set { var d = value - offsetMax; m_SizeDelta += d; anchoredPosition += Vector2.Scale(d, m_Pivot); } }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var ps = ParentSize; int i = (int)axis;
            var sd = m_SizeDelta; sd[i] = size - ps[i] * (m_AnchorMax[i] - m_AnchorMin[i]); m_SizeDelta = sd;
        }
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0; bool end = edge == Edge.Top || edge == Edge.Right;
            var amin = m_AnchorMin; var amax = m_AnchorMax; amin[axis] = end ? 1 : 0; amax[axis] = end ? 1 : 0; m_AnchorMin = amin; m_AnchorMax = amax;
            var sd = m_SizeDelta; sd[axis] = size; m_SizeDelta = sd;
            var ap = anchoredPosition; ap[axis] = end ? -inset - size * (1 - m_Pivot[axis]) : inset + size * m_Pivot[axis]; anchoredPosition = ap;
        }
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            var r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin); fourCornersArray[1] = new Vector3(r.xMin, r.yMax);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax); fourCornersArray[3] = new Vector3(r.xMax, r.yMin);
        }
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            var m = localToWorldMatrix; for (int i = 0; i < 4; i++) fourCornersArray[i] = m.MultiplyPoint(fourCornersArray[i]);
        }
        /// <summary>
        /// Does nothing here because rect is recomputed on every read, whereas in Unity this call
        /// forces cached rect data to be recalculated.
        /// </summary>
        public void ForceUpdateRectTransforms() { }
    }
}
