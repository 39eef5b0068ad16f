/*
 * Declares a COM-visible set of editable folder profile fields: owner, default security, name,
 * description and edit date, with no methods.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("2748301A-3A70-4E0B-B239-632F2F406545")]
    public interface IWFolderProfile
    {
        string Owner { get; set; }

        string DefaultSecurity { get; set; }

        string Name { get; set; }

        string Description { get; set; }

        DateTime EditDate { get; set; }
    }
}
