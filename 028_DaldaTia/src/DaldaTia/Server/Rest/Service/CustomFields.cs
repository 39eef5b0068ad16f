/*
 * Numbers the thirty custom field ids from 1 to 30, matching the description enum member for
 * member.
 */
namespace DaldaTia.Server.Rest.Service
{
    /// <summary>
    /// Enum identifying the field ids of custom fields.
    /// </summary>
    enum CustomFields
    {
        /// <summary>
        /// Custom1 = 1 sets the base, so Custom30 is 30, and the default value 0 names no member.
        /// </summary>
        Custom1 = 1,
        Custom2,
        Custom3,
        Custom4,
        Custom5,
        Custom6,
        Custom7,
        Custom8,
        Custom9,
        Custom10,
        Custom11,
        Custom12,
        Custom13,
        Custom14,
        Custom15,
        Custom16,
        Custom17,
        Custom18,
        Custom19,
        Custom20,
        Custom21,
        Custom22,
        Custom23,
        Custom24,
        Custom25,
        Custom26,
        Custom27,
        Custom28,
        Custom29,
        Custom30
    }
}
