/*
 * Contract for saving a GameSave and loading into a given one.
 */
namespace TeltaNix.GameSave
{
    public interface IDataSaver
    {
        void Save(GameSave save);
        bool Load(GameSave save);
    }
}
