/*
 * Extends IWBaseFormProperties with an untyped ArrayList of document type filters and a selected
 * filter index.
 */
using System;
using System.Collections;

namespace daldaTia.IWInterfaces
{
    public interface IWOpenFormProperties : IWBaseFormProperties
    {
        //Object Group
        ArrayList DocumentTypeFilters { get; set; }
        int SelectedFilterIndex { get; set; }
    }
}
