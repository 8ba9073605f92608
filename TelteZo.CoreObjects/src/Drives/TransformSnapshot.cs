/*
 * Serializable sample of a drive's position: X and Y, rotation about Z and seconds since the drive
 * started, with an id.
 */
using System.Runtime.Serialization;

namespace TelteZo.CoreObjects.Drives
{
    [DataContract]
    public class TransformSnapshot
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public double X { get; set; }
        [DataMember]
        public double Y { get; set; }
        [DataMember]
        public double ZRotation { get; set; }
        [DataMember]
        public double SecondsFromStart { get; set; }
    }
}
