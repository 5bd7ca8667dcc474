// The kinds of throwable item; serialized as ints in the item data and sent as ints in RPCs.
public class ItemDefiner
{
    public enum ItemTypes
    {
        Frag,
        missile,
        impulse,
        shield,
        molotov,
    }
}
