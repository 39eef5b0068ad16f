/*
 * Describes one custom document property: its profile attribute, name, value and runtime data
 * type.
 */
using System;

using daldaTia.IWInterfaces;


namespace daldaTia.Work.Tools
{
    public interface IOfficeCustomDocumentProperty
    {
        WSProfileAttributeID AttributeID { get; }
        string PropertyName { get; }
        object PropertyValue { get; }
        Type PropertyDataType { get; }
    }
}
