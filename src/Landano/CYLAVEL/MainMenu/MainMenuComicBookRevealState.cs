/*
 * A main menu state that adds nothing to what it inherits from MainMenuState.
 */
namespace Landano.CYLAVEL.MainMenu
{
    public class MainMenuComicBookRevealState : MainMenuState
    {
    }
}
