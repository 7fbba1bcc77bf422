using Landano.CYLAVEL.Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The camera shake: its object set off about its place within the intensity while the shake lasts, then put back.
	/// </summary>
	public class CameraShakeTests : GameTest
	{
		[Fact]
		public void AShakeSetsTheCameraOffWithinItsIntensityThenPutsItBack()
		{
			GameObject camera = new GameObject("Camera");
			camera.transform.localPosition = new Vector3(10f, 20f, -5f);
			CameraShakeController shake = camera.AddComponent<CameraShakeController>();

			shake.Shake(6f, 0.2f, false, true, RepositionToResizeCam.eAxis.X);
			bool movedOff = false;
			for(int i = 0; i < 10; i++)
			{
				UnityHost.Step();
				Vector3 position = camera.transform.localPosition;
				Assert.InRange(position.x, 4f, 16f);
				Assert.Equal(20f, position.y);
				movedOff |= position.x != 10f;
			}
			Assert.True(movedOff);

			UnityHost.Step(3);
			Assert.Equal(new Vector3(10f, 20f, -5f), camera.transform.localPosition);
		}
	}
}
