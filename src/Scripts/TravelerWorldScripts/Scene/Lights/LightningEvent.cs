/// <summary>
/// Declares a GameEvent subclass with no members of its own.
/// </summary>
public class LightningEvent : GameEvent
{
}
