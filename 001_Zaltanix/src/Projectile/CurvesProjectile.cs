using UnityEngine;

namespace Projectile
{
	// Offsets added along a parabolic flight, each axis read at the flight's progress (0 to 1).
	[System.Serializable]
	public class CurvesProjectile
	{
		public AnimationCurve x = new AnimationCurve();
		public AnimationCurve y = new AnimationCurve();
		public AnimationCurve z = new AnimationCurve();
	}
}
