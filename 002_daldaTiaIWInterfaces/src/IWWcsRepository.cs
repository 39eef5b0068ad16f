/*
 * Returns an untyped business object for an enum key; callers cast the result.
 */
using System;

namespace daldaTia.IWInterfaces
{
    public interface IWWcsRepository
    {
        Object GetBusinessObject(EFS_BUSINESSOBJECT businessObject);
    }
}
