/*
 * Writes the whole GameSave as one JSON string to a single file under the persistent data path and
 * reads it back. Subclasses change only how the file stream is opened, through the two virtual
 * factories, so Save and Load work the same for plain and encrypted files.
 */
using System.IO;
using UnityEngine;

namespace TeltaNix.GameSave
{
    public class JsonSaver : IDataSaver
    {
        private static readonly string s_Filename = "teltanix.sav";

        public static string GetSaveFilename()
        {
            return Path.Combine(Application.persistentDataPath, s_Filename);
        }

        protected virtual StreamWriter GetWriteStream()
        {
            return new StreamWriter(new FileStream(GetSaveFilename(), FileMode.Create));
        }

        protected virtual StreamReader GetReadStream()
        {
            return new StreamReader(new FileStream(GetSaveFilename(), FileMode.Open));
        }

        public void Save(GameSave save)
        {
            string saveString = JsonUtility.ToJson(save);

            // Disposing the writer flushes it and closes the wrapped stream, so all buffered data,
            // including an encrypting stream's final block, reaches the file.
            using (StreamWriter sw = GetWriteStream())
            {
                sw.Write(saveString);
            }
        }

        public bool Load(GameSave save)
        {
            if (File.Exists(GetSaveFilename()))
            {
                using (StreamReader sr = GetReadStream())
                {
                    // Overwrites only the fields present in the JSON, so anything missing keeps
                    // the value already on the passed object.
                    JsonUtility.FromJsonOverwrite(sr.ReadToEnd(), save);
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        public void Delete()
        {
            File.Delete(GetSaveFilename());
        }
    }
}
