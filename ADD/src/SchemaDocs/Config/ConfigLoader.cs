using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;

namespace ADD.SchemaDocs.Config
{
    /// <summary>
    /// Reads a SchemaConfig from JSON text or a stream. Until a load succeeds, ContentConfig holds
    /// an empty SchemaConfig, not null.
    /// </summary>
    public class ConfigLoader
    {
        private SchemaConfig _contentConfig;

        public SchemaConfig ContentConfig
        {
            get { return _contentConfig; }
        }

        public ConfigLoader()
        {
            _contentConfig = new SchemaConfig();
        }

        public void LoadConfig(string configFile)
        {
            try
            {
                // The parameter holds JSON text, not a file path. If the text is "null" or empty,
                // the deserializer can return null, and that replaces the empty default.
                _contentConfig = JsonConvert.DeserializeObject<SchemaConfig>(configFile);
            }
            catch (Exception er)
            {
                // Rethrowing with "throw er" restarts the stack trace at this line, so the
                // deserializer frames are lost from the exception.
                throw er;
            }
        }

        public void LoadConfig(Stream configStream)
        {
            // The text is read as UTF-8, though a byte order mark in the stream still takes
            // precedence. The reader is not disposed, so the caller keeps ownership of the stream.
            StreamReader lector = new StreamReader(configStream, Encoding.UTF8);
            // A parse failure throws here and leaves the previous ContentConfig in place.
            _contentConfig = JsonConvert.DeserializeObject<SchemaConfig>(lector.ReadToEnd());

        }

    }
}
