/*
 * Declares an empty class with no members, used as the base of BaseSAnimController.
 */
namespace VeldaVel.Anim
{
    public class ISAnimController
    {
    }
}
