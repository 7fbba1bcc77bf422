using TelraTia.AgeGates.UI;

namespace TelraTia.AgeGates.Challenges
{
	/// <summary>
	/// The sequence challenge on the view's shape keypad (keys 0 circle, 1 square, 2 triangle, 3 star): "Tap the
	/// shapes: star, circle, square".
	/// </summary>
	public class ShapeChallenge : SequenceChallenge
	{
		#region Constants
		private static readonly string[] SHAPE_NAMES = { "circle", "square", "triangle", "star" };
		#endregion

		#region Vars
		protected AgeGateViewUI m_ViewUI;
		#endregion

		#region Protected properties
		protected override string[] KeyNames
		{
			get
			{
				return SHAPE_NAMES;
			}
		}

		protected override string KeysDescription
		{
			get
			{
				return "shapes";
			}
		}
		#endregion

		#region Constructors
		public ShapeChallenge(AgeGateViewUI viewUI)
		{
			m_ViewUI = viewUI;
		}
		#endregion

		#region Public Methods
		public override void Reset()
		{
			ShowKeypad(m_ViewUI, true);
			base.Reset();
		}
		#endregion
	}
}
