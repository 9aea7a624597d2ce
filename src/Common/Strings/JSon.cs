using System.Linq;
using System.Text;
using System.Runtime.Serialization.Json;
using System.IO;
using IxsaVo.Model;
using IxsaVo.Common;
using System.Data;
using System.Data.SQLite;


namespace IxsaVo.Common.Strings
{
    public class JSon
    {
        public static T Deserialize<T>(string jsonString)
        {
            // The input is read as UTF-8 and the result cast to T. A JSON shape that does not
            // match T throws.
            return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(jsonString)));

        }

        /// <summary>
        ///    Function to serialize the object to json string.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        public static string Serializer<T>(T t)
        {
            // Create a memory stream to write object in serialized format
            MemoryStream memoryStream = new MemoryStream();

            // Create serializer and serialize the object to memory stream
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));

            ser.WriteObject(memoryStream, t);

            // Close the memory stream
            memoryStream.Close();

            // Read the bytes from memory stream and convert it to json string.
            byte[] json = memoryStream.ToArray();
            // ToArray still works after Close, because MemoryStream keeps its buffer.
            string result = System.Text.Encoding.UTF8.GetString(json, 0, json.Length);
            return result;
        }
    }
}
