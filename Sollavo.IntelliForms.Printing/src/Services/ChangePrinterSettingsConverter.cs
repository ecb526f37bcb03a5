/*
 * Lets Json.NET carry ChangePrinterSettings objects as binary payloads. On write the object goes
 * through BinaryFormatter and the resulting byte array is passed back to the JSON serializer. On
 * read, a byte array is taken from the JSON and turned back into the object.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Newtonsoft.Json;
using Sollavo.Core.Serialization;
using Sollavo.Runtime.Printing.Models;

namespace Sollavo.IntelliForms.Printing.Services
{
    public class ChangePrinterSettingsConverter : JsonConverter
    {
        /// <summary>
        /// Also matches types derived from ChangePrinterSettings.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return typeof(ChangePrinterSettings).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Json.NET reads the byte array from the base64 string that WriteJson produced.
            var buffer = serializer.Deserialize<byte[]>(reader);
            return FromByteArray(buffer);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var settings = value as ChangePrinterSettings;
            // A null value, or any object that is not ChangePrinterSettings, is written as JSON
            // null.
            if (settings == null)
            {
                writer.WriteNull();
                return;
            }

            serializer.Serialize(writer, ToByteArray(settings));
        }

        private static byte[] ToByteArray(ChangePrinterSettings value)
        {
            using (var ms = new MemoryStream())
            {
                var bf = new BinaryFormatter();
                bf.Serialize(ms, value);
                return ms.ToArray();
            }
        }

        private static ChangePrinterSettings FromByteArray(byte[] arrBytes)
        {
            using (var memStream = new MemoryStream())
            {
                // The binder is set before Deserialize, so type lookup during reading goes through
                // CustomBinder.
                var bf = new BinaryFormatter {Binder = new CustomBinder<ChangePrinterSettings>()};
                memStream.Write(arrBytes, 0, arrBytes.Length);
                // Write leaves the position at the end of the stream, so it must be rewound or
                // Deserialize would find no data.
                memStream.Seek(0, SeekOrigin.Begin);
                return (ChangePrinterSettings)bf.Deserialize(memStream);
            }
        }
    }
}
