// Stand-in for Unity's engine (UnityEngine): Transform hierarchy (2D: z rotation only) and RectTransform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] internal Vector3 m_Pos, m_Euler, m_Scale = Vector3.one;

        public Transform parent { get => m_Parent; set => SetParent(value); }
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Only z rotations count here: the world angle sums the z Euler angle of this transform
        /// and each ancestor, while Unity composes full 3D rotations.
        /// </summary>
        internal float angle => (m_Parent == null ? 0 : m_Parent.angle) + m_Euler.z;
        internal Vector3 lossyScale => m_Parent == null ? m_Scale : Mul(m_Parent.lossyScale, m_Scale);

        public Vector3 localPosition { get => m_Pos; set => m_Pos = value; }
        public Vector3 localScale { get => m_Scale; set => m_Scale = value; }
        public Vector3 localEulerAngles
        {
            get => m_Euler;
            set => m_Euler = new Vector3(Mathf.Repeat(value.x, 360), Mathf.Repeat(value.y, 360), Mathf.Repeat(value.z, 360));
        }
        public Vector3 position
        {
            get => m_Parent == null ? m_Pos : m_Parent.Point(m_Pos);
            set => m_Pos = m_Parent == null ? value : m_Parent.InversePoint(value);
        }
        public Vector3 right => Rot(new Vector3(1, 0, 0), angle);

        public void Rotate(float x, float y, float z) => localEulerAngles = m_Euler + new Vector3(x, y, z);
        public void Translate(float x, float y, float z) => position += Rot(new Vector3(x, y, z), angle);

        public void SetParent(Transform p) => SetParent(p, true);
        internal void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 wp = position, ws = lossyScale;
            float wa = angle;
            m_Parent?.children.Remove(this);
            m_Parent = p;
            Engine.version++;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                var ps = p == null ? Vector3.one : p.lossyScale;
                m_Scale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
                m_Euler.z = Mathf.Repeat(wa - (p == null ? 0 : p.angle), 360);
                position = wp;
            }
            if (p != null && p.gameObject.asset && !gameObject.asset)
                foreach (var g in gameObject.Subtree()) { g.asset = true; Engine.objects.Remove(g); }
        }

        internal Vector3 Point(Vector3 p) => position + Rot(Mul(lossyScale, p), angle);
        internal Vector3 InversePoint(Vector3 w)
        {
            var v = Rot(w - position, -angle);
            var s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        internal static Vector3 Rot(Vector3 v, float deg)
        {
            if (deg % 360 == 0) return v;
            double r = deg * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);
            return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField] Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// Here anchoredPosition is just the local x and y, and anchorMax moves nothing, unlike
        /// Unity, which measures anchoredPosition from the anchors and pivot.
        /// </summary>
        public Vector2 anchoredPosition { get => m_Pos; set => m_Pos = new Vector3(value.x, value.y, m_Pos.z); }
        public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }
        [field: SerializeField] public Rect rect { get; set; } = new Rect(0, 0, 100, 100); // host: setter, the example sizes UI objects
    }
}
