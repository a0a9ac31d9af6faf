/// <summary>
/// Something a tower can hold, picked by its percent chance.
/// </summary>
public interface IDropable
{
    int GetDropChance();
}
