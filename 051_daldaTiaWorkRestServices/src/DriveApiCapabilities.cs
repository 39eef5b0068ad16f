/*
 * Empty data contract, so a capabilities object in the JSON deserializes to an instance carrying
 * no values.
 */
using System.Runtime.Serialization;

namespace daldaTia.Work.RestServices
{
    [DataContract]
    public class DriveApiCapabilities
    {
    }
}
