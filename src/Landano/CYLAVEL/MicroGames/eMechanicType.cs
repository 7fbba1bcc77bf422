/*
 * Mechanic kinds, with NONE first so a default enum value equals NONE.
 */
namespace Landano.CYLAVEL.MicroGames
{
	public enum eMechanicType
	{
		NONE,
		AIM_AND_SHOOT,
		ARROW_SWIPE,
		HOLD_TO_FLY,
		DRAG_TO_TARGET,
		DRAWING,
		INPUT_SEQUENCE,
		MEMORY_NO_SEQUENCE,
		PROTECT,
		TAP_MASHING,
		TAP_TO_JUMP,
		PUZZLE
	}
}
