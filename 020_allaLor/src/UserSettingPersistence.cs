/*
 * Stores the auto-download flag and the selected channel under
 * HKLM\Software\daldaTia\AgentServices\AutoUpdate in the 32-bit registry view. It can also check
 * whether a new channel differs from the stored one. Write failures are logged and not thrown, so
 * a caller cannot tell that a write failed. UpdateManagerSettingsChanged calls ChannelIsChanging
 * before WriteUserSettings so that the comparison still sees the old value.
 */
using daldaTiaStayExecCommon;
using Microsoft.Win32;
using System;

namespace allaLor
{
  internal static class UserSettingPersistence
  {
    const string DALDATIA_KEY_NAME = @"Software\daldaTia";
    const string AGENTSERVICES_KEY_NAME = DALDATIA_KEY_NAME + @"\AgentServices";
    const string AUTOUPDATE_KEY_NAME = AGENTSERVICES_KEY_NAME + @"\AutoUpdate";
    const string REGISTRY_VALUE_NAME_AUTO_DOWNLOAD_UPDATE = "Auto Download Update";
    const string REGISTRY_VALUE_NAME_SELECTED_UPDATE_CHANNEL = "Selected Update Channel";

    /// <summary>
    /// CreateSubKey creates each missing level of the path, so the write succeeds on a machine with
    /// no existing keys. All three opened keys are closed in the finally block, even after a
    /// failure.
    /// </summary>
    private static void SetRegistryValue(string valueName, object value)
    {
      RegistryKey rkdaldaTia = null;
      RegistryKey rkDownloadService = null;
      RegistryKey rkAutoUpdate = null;

      try
      {
        rkdaldaTia = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).CreateSubKey(DALDATIA_KEY_NAME);
        rkDownloadService = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).CreateSubKey(AGENTSERVICES_KEY_NAME);
        rkAutoUpdate = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).CreateSubKey(AUTOUPDATE_KEY_NAME);

        rkAutoUpdate.SetValue(valueName, value);
      }
      catch (Exception exc)
      {
        Log.Error(string.Format(LogMessages.ERROR_WRITING_REGISTRY_SETTING, exc.GetType(), exc.Message, valueName, AUTOUPDATE_KEY_NAME, value));
      }
      finally
      {
        rkdaldaTia?.Close();
        rkDownloadService?.Close();
        rkAutoUpdate?.Close();
      }
    }

    /// <summary>
    /// OpenSubKey returns null for a missing key. The null-conditional call then returns null, and
    /// so does a value that is not a string, because of the as cast.
    /// </summary>
    private static string ReadRegistryString (string key, string valueName)
    {
      string valueRead = null;
      using (RegistryKey rkAutoUpdate = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(key))
      {
        valueRead = (rkAutoUpdate?.GetValue(valueName, null)) as string;
      }
      return valueRead;
    }

    public static void WriteUserSettings(bool autoDownloadUpdate, string updateChannelID)
    {
      // The flag is stored as the integer 1 or 0, not as a Boolean.
      SetRegistryValue(REGISTRY_VALUE_NAME_AUTO_DOWNLOAD_UPDATE, autoDownloadUpdate ? 1 : 0);
      SetRegistryValue(REGISTRY_VALUE_NAME_SELECTED_UPDATE_CHANNEL, updateChannelID);
    }

    // returns true if the new channel is different from the old channel
    public static bool ChannelIsChanging (string newChannelId)
    {
      // The string comparison is ordinal. A missing stored value reads as null, so any non-null
      // new id counts as changing: for example, nothing stored and "A" arriving gives true.
      bool bChannelChanging = true;

      var oldChannelId = ReadRegistryString(AUTOUPDATE_KEY_NAME, REGISTRY_VALUE_NAME_SELECTED_UPDATE_CHANNEL);
      if (newChannelId != oldChannelId)
      {
        bChannelChanging = true;
      }
      else
      {
        bChannelChanging = false;
      }
      return bChannelChanging;
    }
  }
}
