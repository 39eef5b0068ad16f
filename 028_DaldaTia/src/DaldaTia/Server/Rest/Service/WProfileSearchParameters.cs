// Document search criteria handed out by iClientV2.CreateProfileSearchParameters, shaped
// like its siblings WFolderSearchParameters / WFolderSearchParameter.
using System;
using System.Collections;
using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    [Serializable]
    public class WProfileSearchParameters : IWProfileSearchParameters
    {
        private readonly ArrayList m_arr = new ArrayList();

        public IEnumerator GetEnumerator()
        {
            return m_arr.GetEnumerator();
        }

        public IWProfileSearchParameter Add(WSProfileAttributeID AttributeToAdd, string ValueToAdd)
        {
            WProfileSearchParameter parameter = new WProfileSearchParameter(AttributeToAdd) { Value = ValueToAdd };
            m_arr.Add(parameter);
            return parameter;
        }

        public void Clear()
        {
            m_arr.Clear();
        }

        public bool Contains(WSProfileAttributeID AttributeToTestFor)
        {
            foreach (WProfileSearchParameter parameter in m_arr)
            {
                if (parameter.Attribute == AttributeToTestFor)
                {
                    return true;
                }
            }
            return false;
        }
    }

    [Serializable]
    public class WProfileSearchParameter : IWProfileSearchParameter
    {
        public WProfileSearchParameter(WSProfileAttributeID attribute)
        {
            Attribute = attribute;
        }

        public WSProfileAttributeID Attribute { get; }

        public string Value { get; set; }
    }
}
