/*
 * Character and kitten kinds; default(CharacterType) is Cat, while default(KittenType) is None.
 */
namespace Kitty.DataModel
{
    public enum CharacterType
    {
        Cat,
        Animal,
        Kitten,
        Prop,
        None
    }

    public enum KittenType
    {
        None,
        Bonus,
        Harvestable
    }
}
