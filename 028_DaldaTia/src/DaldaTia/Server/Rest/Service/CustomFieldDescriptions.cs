/*
 * Numbers the thirty custom field description ids from 1 to 30, so casting a member to int gives
 * its field number.
 */
namespace DaldaTia.Server.Rest.Service
{
    /// <summary>
    /// Enum identifying the field ids of custom field descriptions.
    /// </summary>
    enum CustomFieldDescriptions
    {
        /// <summary>
        /// Starting at 1 makes each later member one higher, so (int)Custom7Description is 7;
        /// default(CustomFieldDescriptions) is 0, which names no member.
        /// </summary>
        Custom1Description = 1,
        Custom2Description,
        Custom3Description,
        Custom4Description,
        Custom5Description,
        Custom6Description,
        Custom7Description,
        Custom8Description,
        Custom9Description,
        Custom10Description,
        Custom11Description,
        Custom12Description,
        Custom13Description,
        Custom14Description,
        Custom15Description,
        Custom16Description,
        Custom17Description,
        Custom18Description,
        Custom19Description,
        Custom20Description,
        Custom21Description,
        Custom22Description,
        Custom23Description,
        Custom24Description,
        Custom25Description,
        Custom26Description,
        Custom27Description,
        Custom28Description,
        Custom29Description,
        Custom30Description
    }
}
