/// <summary>
/// An object that writes its state into an Archive and reads it back.
/// </summary>
public interface IArchivable
{
    void Save(Archive archive);

    void Load(Archive archive);
}
