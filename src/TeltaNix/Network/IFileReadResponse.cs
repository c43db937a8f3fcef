/*
 * Receives a file's contents once read, either as text or as raw bytes.
 */
namespace TeltaNix.Network
{
    public interface IFileReadResponse
    {
        void OnFileRead(string text);
        void OnFileRead(byte[] data);
    }
}
