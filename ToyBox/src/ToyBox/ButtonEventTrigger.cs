/*
 * Names the input moments that can fire a button's event.
 */
namespace ToyBox
{
    public enum ButtonEventTrigger
    {
        OnClick,
        OnDown,
        OnRelease,
        OnLongPress
    }
}
