using dalveMexObjects;
using System.Collections;
using System.Collections.Generic;

namespace dalveMex
{
    /// <summary>
    /// Class for the structure:
    /// {        
    ///    LocationId = string
    ///    TrackerContext = HashTable        
    /// }    
    /// </summary>
    public class CompactLocation: ICompactLocation
    {
        public CompactLocation( string locationId, ITrackerContext trackerContext )
        {
            // A null id is stored as empty, so IsValid rejects it instead of failing.
            LocationId = locationId ?? string.Empty;
            // The context is cloned, so later changes to the caller's instance do not affect the
            // stored location.
            TrackerContext = trackerContext?.Clone();
        }

        /// <summary>
        /// Stores the object instance to a HashTable
        /// </summary>
        /// <returns></returns>
        public Hashtable ToHashTable()
        {
            // The key names are written into the saved client data, so renaming them changes what
            // can be read back.
            Hashtable table = new Hashtable
            {
                { "LocationId", LocationId },
                { "TrackerContext", TrackerContext?.ToHashTable() },                
            };

            return table;
        }

        /// <summary>
        /// LocationId is a mandatory Property. TrackerContext is Optional
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            // A null context is still valid, but a context that is present must pass its own
            // check.
            return !string.IsNullOrEmpty(LocationId) && ( TrackerContext == null || TrackerContext.IsValid() );                   
        }

        /// <summary>
        /// Locationid of the recent location
        /// </summary>
        public string LocationId { get; set; }
        /// <summary>
        /// TrackerContext that was used last time for matter opendocument operation.
        /// </summary>        
        public ITrackerContext TrackerContext { get; set; }
    }

    /// <summary>
    /// Class that manages a List of CompactLocation Objects.
    /// </summary>
    public class CompactLocations
    {
        public CompactLocations( int nSize )
        {
            // nSize only sets the starting capacity; it does not limit how many locations can be
            // added.
            _Locations = new List<ICompactLocation>( nSize );
        }

        #region Properties & Methods

        /// <summary>
        /// No. of locations in the list ( After issue of  Add calls rejected for any reason )
        /// </summary>
        public int Count => _Locations?.Count ?? 0;

        /// <summary>
        /// Adds New location , checking for IsValid for duplicate
        /// </summary>
        /// <param name="newLocation"></param>
        public void Add( ICompactLocation newLocation )
        {
            // Null or invalid entries are silently dropped, and so is any id already present when
            // case is ignored. The first entry added for an id is the one kept.
            if( ( newLocation?.IsValid() ?? false ) &&
                !_Locations.Exists( x => string.Compare( x.LocationId, newLocation.LocationId ,
                                                    System.StringComparison.InvariantCultureIgnoreCase ) == 0 ) )
            {
                _Locations.Add( newLocation );
            }
        }

        /// <summary>
        /// Method that stores Locations Into List of HashTables.
        /// Use this to stored into ClientData
        /// </summary>
        /// <returns></returns>
        public List<Hashtable> ToHashTables()
        {
            List<Hashtable> hashtableList = new List<Hashtable>();

            // Entries are written in the order they were added.
            foreach( var loc in _Locations )
            {                
                hashtableList.Add( loc.ToHashTable() );                
            }

            return hashtableList;
        }
        #endregion
        
        #region Private Members
        private readonly List<ICompactLocation> _Locations;
        #endregion
    }
}
