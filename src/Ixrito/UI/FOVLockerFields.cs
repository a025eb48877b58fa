/*
 * Fields of FOVLocker: a serialized camera, target aspect 16 by 9, target field of view 60, and
 * flags.
 */
using UnityEngine;

namespace Ixrito.UI
{
	public partial class FOVLocker
	{
		[SerializeField] private Camera _camera;
		public float DesiredAspectWidth = 16;
		public float DesiredAspectHeight = 9;
		public float DesiredFOV = 60;
		public bool AllowSmallerFOV;
		public bool Continuous;
		private float _newFOV;
	}
}
