using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The vent plant's intro: the gate flies off turning while the plant rises and squashes into place.
	/// </summary>
	public class EscapeTheVentPlantTests : GameTest
	{
		[Fact]
		public void ShowFliesTheGateOffAndRaisesThePlantToItsRestingHeight()
		{
			Transform gate = new GameObject("Gate").transform;
			Transform plant = new GameObject("Plant").transform;
			plant.localPosition = new Vector3(10f, 120f, 0f);
			LandanoSpriteSequencer sequencer = new GameObject("Sequencer").AddComponent<LandanoSpriteSequencer>();
			EscapeTheVentPlant ventPlant = new EscapeTheVentPlant(plant, gate, sequencer);
			Assert.Equal(-350f, plant.localPosition.y);

			ventPlant.Show();
			UnityHost.Step(12);
			Assert.InRange(gate.localPosition.y, 100f, 900f);
			Assert.InRange(gate.localEulerAngles.z, 10f, 350f);
			Assert.InRange(plant.localPosition.y, -350f, 120f);
			Assert.NotEqual(Vector3.one, plant.localScale);

			UnityHost.Step(40);
			Assert.Equal(1000f, gate.localPosition.y, 3);
			// A whole turn: the same rotation as at the start.
			Assert.Equal(1f, Mathf.Abs(Quaternion.Dot(Quaternion.identity, gate.localRotation)), 4);
			Assert.Equal(new Vector3(10f, 120f, 0f), plant.localPosition);
			Assert.Equal(Vector3.one, plant.localScale);
		}
	}
}
