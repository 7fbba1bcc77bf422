// The namespace of the game's analytics. MainMenuView names it in a using line but calls nothing of it, so it is
// declared empty.
namespace Landano.CYLAVEL.Analytics
{
}
