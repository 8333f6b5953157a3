// Stand-in for the SocketIOClient.Newtonsoft.Json package's serializer (its 3.0.x build for SocketIOUnity
// is not served): SocketIOClient's IJsonSerializer over the served Newtonsoft.Json, reading and writing
// objects with JsonUtility's field rules (public and [SerializeField] fields).
using System.Collections.Generic;
using Proyecto26;
using SocketIOClient.JsonSerializer;

namespace SocketIOClient.Newtonsoft.Json
{
    public class NewtonsoftJsonSerializer : IJsonSerializer
    {
        public JsonSerializeResult Serialize(object[] data) => new JsonSerializeResult
        {
            Json = global::Newtonsoft.Json.JsonConvert.SerializeObject(data, UnityEngine.JsonUtility.settings),
            Bytes = new List<byte[]>(),
        };

        public T Deserialize<T>(string json) =>
            global::Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json, UnityEngine.JsonUtility.settings);

        public T Deserialize<T>(string json, IList<byte[]> incomingBytes) => Deserialize<T>(json);
    }
}
