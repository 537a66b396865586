/*
 * Strip kinds; the spawner picks one from the layout and asks the config for that kind's plane.
 */
namespace Planes.Game.Landing
{
    public enum LandStripType
    {
        Jet,
        Helicopter
    }
}
