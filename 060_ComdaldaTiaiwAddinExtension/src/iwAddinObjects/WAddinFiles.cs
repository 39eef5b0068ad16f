// An ordered list of add-in files, looked up by index, by full name (case-insensitive) or by Office object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Com.daldaTia.IWAddinInterfaces;

namespace Com.daldaTia.iwAddinObjects
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class WAddinFiles : IWAddinFiles
    {
        private readonly List<IWAddinFile> _files = new List<IWAddinFile>();

        public int Count => _files.Count;

        public IWAddinFile ItemByIndex(int index) => index >= 0 && index < _files.Count ? _files[index] : null;

        public IWAddinFile ItemByName(string name) =>
            _files.Find(f => string.Equals(f.FullName, name, StringComparison.OrdinalIgnoreCase)
                          || string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));

        public void Add(IWAddinFile oWSOpenFile)
        {
            if (oWSOpenFile != null)
                _files.Add(oWSOpenFile);
        }

        public void RemoveByName(string name) => _files.Remove(ItemByName(name));

        public void RemoveByObject(object element) => _files.RemoveAll(f => ReferenceEquals(f, element) || ReferenceEquals(f.Object, element));

        public void RemoveByIndex(int index)
        {
            if (index >= 0 && index < _files.Count)
                _files.RemoveAt(index);
        }

        public void Clear() => _files.Clear();

        public IEnumerator GetEnumerator() => _files.GetEnumerator();
    }
}
