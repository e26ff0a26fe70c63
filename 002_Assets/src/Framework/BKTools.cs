// The namespace of the BK framework's tools, imported by menu states (MenuTitleState, MenuFFFBState); none of its
// tools is used by the game, so it holds nothing.
namespace BKTools
{
}
