/*
 * Declares COM-visible folder search criteria. Each parameter pairs a get-only
 * WFolderSearchAttributeID with a settable string value. The enumerable collection creates
 * parameters through Add, tests for an attribute with Contains and empties itself with Clear.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Collections;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("81A19B88-6D84-4370-8A50-21B72B66E18F")]
    public interface IWFolderSearchParameter
    {
        WFolderSearchAttributeID Attribute { get; }

        string Value { get; set; }
    }

    [ComVisible(true)]
    [Guid("9EE2BA1E-6F7C-45F9-BF8E-10D05FDB5A81")]
    public interface IWFolderSearchParameters : IEnumerable
    {
        IWFolderSearchParameter Add(WFolderSearchAttributeID AttributeToAdd, string ValueToAdd);
        void Clear();
        bool Contains(WFolderSearchAttributeID AttributeToTestFor);
    }
}
