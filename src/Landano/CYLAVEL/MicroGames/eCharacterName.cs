/*
 * Character name values, implicit and starting at 0 with the first member.
 */
namespace Landano.CYLAVEL.MicroGames
{
	public enum eCharacterName
	{
		WONDER_WOMAN,
		BAT_GIRL,
		BUMBLEBEE,
		SUPER_GIRL,
		GREEN_LANTERN,
		ZATANNA
	}
}
