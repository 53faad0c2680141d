// Stand-in for UnityEngine.Quaternion: kept as Euler angles, which is all the game reads back.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Quaternion
    {
        private Vector3 _euler;

        public static Quaternion identity
        {
            get { return new Quaternion(); }
        }

        public Vector3 eulerAngles
        {
            get { return _euler; }
            set { _euler = value; }
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return new Quaternion { _euler = euler };
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            return Euler(new Vector3(x, y, z));
        }

        public static bool operator ==(Quaternion a, Quaternion b)
        {
            // Compares the stored Euler angles exactly, so two triples for one rotation are
            // unequal, unlike Unity's tolerant rotation comparison.
            return a._euler == b._euler;
        }

        public static bool operator !=(Quaternion a, Quaternion b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Quaternion q && q == this;
        }

        public override int GetHashCode()
        {
            return _euler.GetHashCode();
        }
    }
}
