/*
 * Represents one OLE link source, keyed by SourceFullName, together with the link instances that
 * point at it. Objects come only from the two factory methods: one takes a source name, the other
 * takes a first instance whose ActualFileName becomes the source name. Both start with LinkType
 * Unknown and fresh state and instance collections. Other code, such as WOleLinkMap.FillupLink,
 * later sets the type, source object and snapshot. Clone copies the state, the instances and a
 * WOleLinkSourceSnapshot snapshot, but shares LinkSourceObject.
 */
using daldaTia.IWInterfaces;
using System;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// Class that describes a Document as a Link to manage OLE links. 
    /// This is not an IWFile object.
    /// </summary>
    public class WOleLink : IWOleLink
    {
        #region Constructors

        /// <summary>
        /// Throws on a null or empty name, so every link created here has a usable key for maps and
        /// sorting.
        /// </summary>
        public static IWOleLink CreateInstance(string sourceFullName)
        {
            if (string.IsNullOrEmpty(sourceFullName))
            {
                throw new ArgumentNullException("sourceFullName");
            }

            return new WOleLink()
            {
                LinkType = EnumOleLinkType.Unknown,
                LinkState = new WOleLinkState(),
                LinkInstances = WOleLinkInstances.CreateInstance(),
                SourceFullName = sourceFullName
            };
        }

        public static IWOleLink CreateInstance(IWOleLinkInstance instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            WOleLink link = new WOleLink()
            {
                LinkType = EnumOleLinkType.Unknown,
                LinkState = new WOleLinkState(),
                LinkInstances = WOleLinkInstances.CreateInstance(),

            };

            // LinkInstances.Add stores a clone of the instance, so later changes to the caller's
            // object do not reach the link.
            link.LinkInstances.Add(instance);
            link.SourceFullName = instance.ActualFileName;

            return link;
        }

        /// <summary>
        /// Disable constructor so the class can be created by Factory method only because
        /// daldaTia Outlook plugin only has ActualFileName for linked objects but no parent work.
        /// </summary>
        private WOleLink()
        {
        }

        #endregion

        #region public properties

        public EnumOleLinkType LinkType { get; set; }

        public IWOleLinkState LinkState { get; set; }

        public string SourceFullName { get; private set; }

        public IWOleLinkInstances LinkInstances { get; private set; }

        public IWObject LinkSourceObject { get; set; }

        public bool? LinkToLatestVersion { get; set; }

        public object LinkSourceSnapshot { get; set; }

        #endregion

        /// <summary>
        /// The snapshot is cloned only when it is a WOleLinkSourceSnapshot; any other object type
        /// becomes null in the copy. LinkSourceObject is shared by reference.
        /// </summary>
        public IWOleLink Clone()
        {
            return new WOleLink()
            {
                LinkType = this.LinkType,
                LinkState = this.LinkState.Clone(),
                SourceFullName = this.SourceFullName,
                LinkInstances = this.LinkInstances.Clone(),
                LinkSourceObject = this.LinkSourceObject,
                LinkToLatestVersion = this.LinkToLatestVersion,
                LinkSourceSnapshot = (this.LinkSourceSnapshot as WOleLinkSourceSnapshot)?.Clone()
            };
        }
    }
}
