using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Helper
{
    public static class DataHelperEx
    {
        /// <summary>
        /// A full copy made by a binary serialization round trip; T must be [Serializable].
        /// </summary>
        public static T CreateDeepCopy<T>(T obj)
        {
            using (var ms = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(ms, obj);
                ms.Position = 0;
                return (T)formatter.Deserialize(ms);
            }
        }
    }
}
