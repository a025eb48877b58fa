using UnityEngine;

namespace Ixrito.UI
{
	// Places _container at a point of the screen, given as fractions of its width and height.
	public partial class AlignToCamera
	{
		[SerializeField] private Camera _camera;
		[SerializeField] private GameObject _container;
		public float ScreenXPercentage;
		public float ScreenYPercentage;
		public bool Continuous;
		private Vector3 _viewPortPos;
	}
}
