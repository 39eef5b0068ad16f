/*
 * Declares a COM-visible, enumerable set of profile search criteria. Add builds and returns each
 * parameter, Contains tests for an attribute and Clear empties the set.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("8DF5BFDD-05CB-4FDF-A4A4-CDB508371D8D")]
    public interface IWProfileSearchParameters : IEnumerable
    {
        IWProfileSearchParameter Add(WSProfileAttributeID AttributeToAdd, string ValueToAdd);
        void Clear();
        bool Contains(WSProfileAttributeID AttributeToTestFor);
    }
}
