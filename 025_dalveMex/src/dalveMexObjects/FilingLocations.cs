using System.Collections.Generic;
using dalveMex;

namespace dalveMexObjects
{
    /// <summary>The locations picked for filing, the first being the primary one.</summary>
    public class FilingLocations
    {
        public List<LocationInfo> LocationObjects { get; } = new List<LocationInfo>();
        public LocationInfo PrimaryLocation => LocationObjects.Count > 0 ? LocationObjects[0] : null;
    }
}
