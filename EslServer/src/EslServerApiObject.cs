using System.Runtime.Serialization;

namespace EslServer
{
    /// <summary>
    /// The reply of the REST calls that read one value or change something: Result holds "OK",
    /// the value read, or a text that starts with "Error: ".
    /// </summary>
    [DataContract]
    public class EslServerApiObject
    {
        [DataMember]
        public string Result { get; set; }
    }
}
