/*
 * Builds a collection of options from registry data, where each option groups named values. The
 * constructor creates the collection and then runs the per-hive loaders in the order HKCR, HKLM,
 * HKCU. The reader helpers open a key under HKLM or HKCU, work out a value, and hand it to
 * GetOrCreateOption. That method files the value under an option key, taken either from the caller
 * or from the last segment of the registry path.
 */
using daldaTia.iwObjects;
using Microsoft.Win32;
using System;

namespace Com.daldaTia.WorkOfficeAddIn
{
	internal class RegMgr
	{
		/// <summary>
		/// Holds the collection that the loaders fill. RegOptions exposes it to callers.
		/// </summary>
		private WOptions _wRegOptions = null;

		public RegMgr()
		{
			// The collection must exist before GetRegistrySettings runs, because every reader adds
			// into it.
			_wRegOptions = new WOptions();
			GetRegistrySettings();
		}

		public WOptions RegOptions
		{
			get
			{
				return _wRegOptions;
			}
		}

		/// <summary>
		/// Finds the option by optionKey or adds a new one, with ApplyToAll set from bHKLM. An
		/// option that already exists keeps its ApplyToAll. A value item whose name is already
		/// present is left unchanged rather than overwritten.
		/// </summary>
		private void GetOrCreateOption(string optionKey, bool bHKLM, string strName, object value)
		{
			WOption optionWork = _wRegOptions.ItemByName(optionKey) as WOption;
			if (null == optionWork)
			{
				optionWork = new WOption();
				optionWork.Name = optionKey;
				optionWork.ApplyToAll = bHKLM;
				_wRegOptions.Add(optionWork);
			}

			WOptionKeys wOptionKeys = optionWork.OptionNameValueCollection as WOptionKeys;
			if (null == wOptionKeys)
				wOptionKeys = new WOptionKeys();

			WContextItem wContextItem = wOptionKeys.ItemByName(strName) as WContextItem;
			if (null == wContextItem)
			{
				wContextItem = new WContextItem();
				wContextItem.Name = strName;
				wContextItem.Object = value;
				wOptionKeys.Add(wContextItem);
			}
		}

		private void GetRegistrySettings()
		{
			// The hives are loaded in this fixed order.
			GetHKCRSettings();
			GetHKLMSettings();
			GetHKCUSettings();
		}


		/// <summary>
		/// HKCR
		/// </summary>
		private void GetHKCRSettings()
		{
		}

		/// <summary>
		/// HKLM
		/// </summary>
		private void GetHKLMSettings()
		{
		}
		/// <summary>
		/// HKCU
		/// </summary>
		private void GetHKCUSettings()
		{
		}

		/// <summary>
		/// Gets the registry settings from HKLM and generates option key
		/// </summary>
		/// <param name="key"></param>
		/// <param name="sOptionKey"></param>
		/// <param name="sOptionName"></param>
		/// <param name="defaultVal"></param>
		/// <returns></returns>
		private bool GetLMRegKey(string key, string sOptionKey, string sOptionName, object defaultVal)
		{
			bool bRes = false;
			object value = defaultVal;

			// An empty option name starts the value as "false". If the key then opens, the value
			// becomes "true", so the result records whether the key exists. For example, a missing
			// key with an empty name records "false" and returns true, while a missing key with a
			// name and a null default records nothing and returns false.
			if (String.IsNullOrEmpty(sOptionName))
				value = "false";

			using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(key))
			{
				if (null != regKey)
				{
					value = "true";
				}

				if (null != value && !String.IsNullOrEmpty(value.ToString()))
				{
					// When no option key is given, the last segment of the registry path names the
					// option.
					GetOrCreateOption((String.IsNullOrEmpty(sOptionKey) ? GetOptionKeyName(key) : sOptionKey),
							true, sOptionName, value);
					bRes = true;
				}
			}
			return bRes;
		}
        /// <summary>
        /// Gets the registry settings from HKLM and generates option key
        /// </summary>
        /// <param name="key"></param>
        /// <param name="sOptionKey"></param>
        /// <param name="sOptionName"></param>
        /// <param name="defaultVal"></param>
        /// <returns></returns>
        private bool GetLMRegistrySetting(string key, string sOptionKey, string name, object defaultVal)
		{
			bool bRes = false;
			object value = defaultVal;

            using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(key))
            {
                if (null != regKey)
                {
                    // An empty name makes this a presence check that records "true". Otherwise
                    // GetValue returns defaultVal when the value is absent.
                    if (String.IsNullOrEmpty(name))
                        value = "true";
                    else
                        value = regKey.GetValue(name, defaultVal);

                    if (null != value && !String.IsNullOrEmpty(value.ToString()))
                    {
                        GetOrCreateOption((String.IsNullOrEmpty(sOptionKey) ? GetOptionKeyName(key) : sOptionKey),
                                true, name, value);
                        bRes = true;
                    }
                }
                else
                {
                    // If the key does not open, every "1.0" in the path is replaced with "Client"
                    // and the key is tried again. Because key is reassigned, a derived option name
                    // uses the rewritten path: Software\X\1.0 becomes Software\X\Client, giving
                    // the option name "Client".
                    key = key.Replace("1.0", "Client");
                    using (RegistryKey _regKey = Registry.LocalMachine.OpenSubKey(key))
                    {
                        if (null != _regKey)
                        {
                            if (String.IsNullOrEmpty(name))
                                value = "true";
                            else
                                value = _regKey.GetValue(name, defaultVal);

                            if (null != value && !String.IsNullOrEmpty(value.ToString()))
                            {
                                GetOrCreateOption((String.IsNullOrEmpty(sOptionKey) ? GetOptionKeyName(key) : sOptionKey),
                                        true, name, value);
                                bRes = true;
                            }
                        }
                    }
                }
            }
			return bRes;
		}
		/// <summary>
		/// Gets the registry settings from HKCU and generates option key
		/// </summary>
		/// <param name="key"></param>
		/// <param name="sOptionKey"></param>
		/// <param name="name"></param>
		/// <param name="defaultVal"></param>
		/// <returns></returns>
		private bool GetCURegistrySetting(string key, string sOptionKey, string name, object defaultVal)
		{
			bool bRes = false;
			object value = defaultVal;

			using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(key))
			{
				if (null != regKey)
				{
					if (String.IsNullOrEmpty(name))
						value = "true";
					else
						value = regKey.GetValue(name, defaultVal);

					if (null != value && !String.IsNullOrEmpty(value.ToString()))
					{
						// Passing false marks values read from HKCU as not applying to all users.
						GetOrCreateOption((String.IsNullOrEmpty(sOptionKey) ? GetOptionKeyName(key) : sOptionKey),
								false, name, value);
						bRes = true;
					}
				}
			}
			return bRes;

		}

		/// <summary>
		/// Returns the last segment of the path. For example, A\B\C gives C. A single trailing
		/// backslash is dropped first, so A\B\ gives B and A\ gives A. A path with no backslash is
		/// returned whole, and a null or empty path gives null.
		/// </summary>
		private string GetOptionKeyName(string fullKey)
		{
			if (String.IsNullOrEmpty(fullKey))
				return null;

			int iLastIdx = -1;
			if ((iLastIdx = fullKey.LastIndexOf(@"\")) < 0)
				return fullKey;

			if (iLastIdx == fullKey.Length || iLastIdx == fullKey.Length - 1)
			{
				fullKey = fullKey.Substring(0, iLastIdx);
				iLastIdx = fullKey.LastIndexOf(@"\");
			}

			return fullKey.Substring(iLastIdx + 1);
		}
	}
}
