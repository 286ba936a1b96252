// Marks the things placed in a room (GeneralItem).
public interface IItemInScene
{
}
