/*
 * Eight named kinds; Blank is first, so a default-initialised value is Blank.
 */
namespace Welnedor.DataStructures
{
    public enum Generics { Blank, Grass, Seed , Planter, Shrubs, Trees, TreeLight, WalkLight };
}
