/*
 * Decides whether a side-load assembly file may be loaded by running a chain of checks. The file
 * must exist. Its strong name must carry this assembly's own public key and pass native signature
 * verification. A JSON resource embedded in it must list the hardware address of a network
 * interface on this machine that is up. LoadValidatedSideLoadAssembly drives the chain: the
 * signature is checked on a reflection-only load, and only after that is the file loaded and its
 * resource read. The resource text is parsed, stripped of delimiters and compared against
 * GetMacAddresses. Both the loader and the native verification call sit in public static delegate
 * fields, so they can be swapped.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security.Policy;
using System.Web.Script.Serialization;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace daldaTia.Work.Tools
{
  // generic assembly loader
  public static class AssemblyLoader
  {
    /// <summary>
    /// The built-in Func types cannot declare an out parameter, so this delegate returns the third
    /// argument through out alongside the bool result.
    /// </summary>
    public delegate TResult Func_T1_T2_T3out_TResult<in T1, in T2, T3, out TResult>(T1 arg1, T2 arg2, out T3 arg3);

    /// <summary>
    /// Loads a side-load assembly only when it has a verified strong name with this assembly's own
    /// public key and its named resource lists an up interface's hardware address of this machine.
    /// Returns false with assembly null on any failed check or exception. Held in a public static
    /// field so it can be replaced.
    /// </summary>
    public static Func_T1_T2_T3out_TResult<string, string, IfIWorkAssembly, bool> LoadValidatedSideLoadAssembly = (string assemblyFile, string resourceName, out IfIWorkAssembly assembly) =>
    {
      Log.TraceEnter("assemblyFile: " + assemblyFile + " resourceName:" + resourceName);
      // Cleared first so that every false return leaves the caller's out value null.
      assembly = null;

      if (string.IsNullOrWhiteSpace(resourceName))
      {
        return false;
      }

      if (!IWorkFile.Exists(assemblyFile))
      {
        return false;
      }

      // The signature check runs before LoadFrom, so a file that fails it is never loaded through
      // LoadFrom.
      if (!IsAssemblySigned(assemblyFile))
      {
        return false;
      }

      bool isLoaded = false;
      try
      {
        // The assembly must be loaded before its embedded resource can be read. When the address
        // check below fails, the loaded assembly is not handed back and the result stays false.
        IfIWorkAssembly loadedAssembly = IWorkAssembly.LoadFrom.Invoke(assemblyFile);

        // A missing or unreadable resource yields an empty list, and IsMacAddressInList returns
        // false for an empty list.
        if (IsMacAddressInList(GetMacAddressesFromAssembly(loadedAssembly, resourceName)))
        {
          Log.Debug("Assembly Passed Validation");
          assembly = loadedAssembly;
          isLoaded = true;
        }
      }
      catch (Exception ex)
      {
        Log.PublishException(ExceptionType.LEVEL_4, ex, ex.Message);
      }

      Log.TraceExit();
      return isLoaded;
    };

    /// <summary>
    /// True only when the strong-name evidence has a name, version and this assembly's own public
    /// key and the native check reports the signature actually verified. Any exception counts as
    /// not signed.
    /// </summary>
    static bool IsAssemblySigned(string filename)
    {
      Log.TraceEnter();
      bool isValid = false;

      try
      {
        // A reflection-only load is enough to read evidence. A null at any link of this chain
        // leaves strongName null, so the method returns false.
        StrongName strongName = IWorkAssembly.ReflectionOnlyLoadFrom.Invoke(filename)?.Evidence?.GetHostEvidence<StrongName>();

        if (strongName != null && !string.IsNullOrEmpty(strongName.Name))
        {
          if (!string.IsNullOrEmpty(strongName.Version?.ToString()))
          {
            // Only this assembly's own signing key is trusted, so a file signed with any other key is refused.
            if (!string.IsNullOrEmpty(strongName.PublicKey?.ToString()) && strongName.PublicKey.Equals(new StrongNamePublicKeyBlob(typeof(AssemblyLoader).Assembly.GetName().GetPublicKey())))
            {
              // Both the native call's return value and wasVerified must be true. Passing true for
              // force verification asks the runtime to verify the signature even where skipping
              // verification is configured.
              bool wasVerified = false;

              if (StaticMethods.StrongNameSignatureVerificationEx(filename, true, ref wasVerified) && wasVerified)
              {
                isValid = true;
              }
            }
          }
        }
      }
      catch
      {
      }

      Log.TraceExit();
      return isValid;
    }

    static List<string> GetMacAddressesFromAssembly(IfIWorkAssembly a, string resourceName)
    {
      return GetMacAddressesFromResourceText(GetResourceTextFromAssembly(a, resourceName));
    }

    static List<string> GetMacAddressesFromResourceText(string resourceText)
    {
      Log.TraceEnter();
      List<string> addresses = new List<string>();

      if (!string.IsNullOrEmpty(resourceText))
      {
        try
        {
          JavaScriptSerializer serializer = new JavaScriptSerializer();

          // Expects JSON shaped like {"data": {"macaddresses": [ ... ]}}. Any other shape makes a
          // cast or key lookup throw; the exception is logged and an empty list is returned.
          object[] macAddressesObj = (object[])((Dictionary<string, object>)((Dictionary<string, object>)serializer.DeserializeObject(resourceText))["data"])["macaddresses"];

          // Caps the list at 20 entries. For example, a resource with 25 addresses keeps only the
          // first 20, so a machine that matches only the 21st is refused.
          if (macAddressesObj.Length > 20)
          {
            Array.Resize(ref macAddressesObj, 20);
          }

          foreach (object addressObj in macAddressesObj)
          {
            Log.Debug("GetMacAddressFromResourceText: " + addressObj.ToString());
            // Entries are normalized to bare hex so they compare with PhysicalAddress.ToString,
            // which has no separators. For example, 00-1a-2b-3c-4d-5e becomes 001a2b3c4d5e.
            addresses.Add(RemoveDelimiters(addressObj.ToString()));
          }
        }
        catch (Exception ex)
        {
          Log.PublishException(ExceptionType.LEVEL_4, ex, ex.Message);
        }
      }

      Log.TraceExit();
      return addresses;
    }

    static string RemoveDelimiters(string address)
    {
      // Splits on colon, dot, space and hyphen and joins the pieces, so "aa:bb.cc" becomes
      // "aabbcc".
      return string.Concat(address.Split(':', '.', ' ', '-'));
    }

    /// <summary>
    /// Uses exact string equality, which works because both lists are lowercase hex without
    /// delimiters. An empty allow list returns false without enumerating interfaces.
    /// </summary>
    static bool IsMacAddressInList(List<string> allowedMacAddresses)
    {
      Log.TraceEnter();
      bool isInList = false;

      if (allowedMacAddresses.Any())
      {
        foreach (string address in GetMacAddresses())
        {
          Log.Debug("Checking Local Mac Address " + address);

          if (allowedMacAddresses.Contains(address))
          {
            isInList = true;
          }
        }
      }

      Log.Debug("IsMacAddressInList: " + isInList.ToString());
      Log.TraceExit();
      return isInList;
    }

    static string GetResourceTextFromAssembly(IfIWorkAssembly assembly, string resourceName)
    {
      Log.TraceEnter();
      // Stays empty when the assembly is null, no resource name matches, or reading throws.
      string resourceText = string.Empty;

      if (assembly != null)
      {
        try
        {
          string[] names = assembly.GetManifestResourceNames();

          foreach (string name in names)
          {
            // Resource names are matched ignoring case; the first match is read and the loop
            // stops.
            if (String.Compare(name, resourceName, true) == 0)
            {
              using (IfIWorkStream s = IWorkStream.CreateInstance.Invoke(assembly.GetManifestResourceStream(name)))
              using (IfIWorkStreamReader reader = IWorkStreamReader.CreateInstanceFromStream(s.Object))
              {
                // Lowercased so the listed addresses compare equal to the lowercased local
                // addresses from GetMacAddresses.
                resourceText = reader.ReadToEnd().ToLowerInvariant();
              }

              break;
            }
          }
        }
        catch (Exception ex)
        {
          Log.PublishException(ExceptionType.LEVEL_4, ex, ex.Message);
        }
      }

      Log.Debug("GetResourceTextFromPlugin: " + resourceText);
      Log.TraceExit();
      return resourceText;
    }

    static string[] GetMacAddresses()
    {
      List<string> macAddresses = new List<string>();

      foreach (
          System.Net.NetworkInformation.NetworkInterface nic in
              System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
      {
        // Keeps only interfaces that are up and that report a non-empty hardware address.
        if (System.Net.NetworkInformation.OperationalStatus.Up == nic.OperationalStatus && !string.IsNullOrEmpty(nic.GetPhysicalAddress().ToString()))
        {
          macAddresses.Add(nic.GetPhysicalAddress().ToString().ToLowerInvariant());
        }
      }

      return macAddresses.ToArray();
    }

    #region Native Methods
    [SuppressMessage("Microsoft.Interoperability", "CA1401:PInvokesShouldNotBeVisible")]
    [ExcludeFromCodeCoverage]
    private static class NativeMethods
    {
      /// <summary>
      /// Marshalled as one-byte booleans to match the native BOOLEAN parameters and return value of
      /// this mscoree.dll export.
      /// </summary>
      [DllImport("mscoree.dll", EntryPoint = "StrongNameSignatureVerificationEx", SetLastError = true)]
      [return: MarshalAs(UnmanagedType.U1)]
      public static extern bool StrongNameSignatureVerificationEx(
          [MarshalAs(UnmanagedType.LPWStr)] string wszFilePath,
          [MarshalAs(UnmanagedType.U1)] bool fForceVerification,
          [MarshalAs(UnmanagedType.U1)] ref bool pfWasVerified);
    }
    #endregion

    #region Static Methods

#pragma warning disable CC0022
    [SuppressMessage("Microsoft.Interoperability", "CA1401:PInvokesShouldNotBeVisible")]
    [ExcludeFromCodeCoverage]
    public static class StaticMethods
    {
      public delegate TResult Func_T1_T2_T3ref_TResult<in T1, in T2, T3, out TResult>(T1 arg1, T2 arg2, ref T3 arg3);

      /// <summary>
      /// Wraps the private P/Invoke in a replaceable public field, so IsAssemblySigned calls
      /// whatever delegate is stored here at the time.
      /// </summary>
      public static Func_T1_T2_T3ref_TResult<string, bool, bool, bool> StrongNameSignatureVerificationEx = (string wszFilePath, bool fForceVerification, ref bool pfWasVerified) => NativeMethods.StrongNameSignatureVerificationEx(wszFilePath, fForceVerification, ref pfWasVerified);
    }
#pragma warning restore CC0022
    #endregion
  }
}
