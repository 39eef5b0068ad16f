/*
 * Collects folder search criteria in insertion order. Add wraps each attribute and value in a new
 * WFolderSearchParameter, stores it and returns it so the caller can still change it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices; 

using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [Guid("92676E93-ACA9-4E61-83F9-AAC56EC47606")]
    [ComVisible(true)]
    [Serializable]
    public class WFolderSearchParameters : IWFolderSearchParameters
    {

    #region IWFolderSearchParameters Members

public System.Collections.IEnumerator GetEnumerator()
{
	return m_arr.GetEnumerator();
}

    /// <summary>
    /// No duplicate check, so the same attribute can be added several times with different values.
    /// </summary>
    public IWFolderSearchParameter Add(WFolderSearchAttributeID AttributeToAdd, string ValueToAdd)  
{
	WFolderSearchParameter wFolderSearchParameter = new WFolderSearchParameter();
    wFolderSearchParameter.Attribute = AttributeToAdd;
    wFolderSearchParameter.Value = ValueToAdd;
	m_arr.Add(wFolderSearchParameter);
	return wFolderSearchParameter;
}


public void Clear()
{
	m_arr.Clear();
}


/// <summary>
/// Linear scan that matches on attribute only, ignoring value. The cast assumes every entry came
/// from Add.
/// </summary>
public bool Contains(WFolderSearchAttributeID AttributeToTestFor)  
{
	foreach(object obj in m_arr)
	{
		 if(((WFolderSearchParameter)obj).Attribute == AttributeToTestFor)
		 {
			return true;
		 }
	}
	return false;
}


	#endregion

	private ArrayList m_arr = new ArrayList();
    }
}
