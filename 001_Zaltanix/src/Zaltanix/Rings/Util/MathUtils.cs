using UnityEngine;

namespace Zaltanix.Rings.Util
{
	// Interpolation for the island camera's path.
	public static class MathUtils
	{
		// Eases t (0..1): speeds up along a quarter sine until k1, keeps its speed until k2, slows down after it.
		public static float Ease(float t, float k1, float k2)
		{
			if (t <= 0)
				return 0;
			if (t >= 1)
				return 1;
			float halfPi = Mathf.PI / 2;
			float total = k1 / halfPi + (k2 - k1) + (1 - k2) / halfPi;
			float s;
			if (t < k1)
				s = k1 / halfPi * (Mathf.Sin(t / k1 * halfPi - halfPi) + 1);
			else if (t < k2)
				s = k1 / halfPi + t - k1;
			else
				s = k1 / halfPi + k2 - k1 + (1 - k2) / halfPi * Mathf.Sin((t - k2) / (1 - k2) * halfPi);
			return s / total;
		}

		// The control rotation of q1 that makes a squad through q0, q1, q2 turn smoothly.
		public static Quaternion GetSquadIntermediate(Quaternion q0, Quaternion q1, Quaternion q2)
		{
			Quaternion inverse = Quaternion.Inverse(q1);
			Quaternion sum = Add(Log(inverse * q0), Log(inverse * q2));
			return q1 * Exp(new Quaternion(-sum.x / 4, -sum.y / 4, -sum.z / 4, -sum.w / 4));
		}

		// Spherical quadrangle interpolation from q1 to q2 with the control rotations a and b.
		public static Quaternion GetQuatSquad(float t, Quaternion q1, Quaternion q2, Quaternion a, Quaternion b)
		{
			return Quaternion.SlerpUnclamped(Quaternion.SlerpUnclamped(q1, q2, t), Quaternion.SlerpUnclamped(a, b, t), 2 * t * (1 - t));
		}

		private static Quaternion Add(Quaternion p, Quaternion q)
		{
			return new Quaternion(p.x + q.x, p.y + q.y, p.z + q.z, p.w + q.w);
		}

		// Logarithm of a unit quaternion: (axis * half angle, 0).
		private static Quaternion Log(Quaternion q)
		{
			float sinHalf = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z);
			if (sinHalf < 1e-6f)
				return new Quaternion(0, 0, 0, 0);
			float k = Mathf.Atan2(sinHalf, Mathf.Clamp(q.w, -1f, 1f)) / sinHalf;
			return new Quaternion(q.x * k, q.y * k, q.z * k, 0);
		}

		private static Quaternion Exp(Quaternion q)
		{
			float angle = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z);
			if (angle < 1e-6f)
				return Quaternion.identity;
			float k = Mathf.Sin(angle) / angle;
			return new Quaternion(q.x * k, q.y * k, q.z * k, Mathf.Cos(angle));
		}
	}
}
