/*
 * Hosts plug-ins loaded with "wcs" and has no actions: MapToActionDelegate always returns null.
 * Notifications that convert are mapped only when the value is OnBeforeEMailUpload, which returns
 * that event's subscribers. An OnBeforeEMailUpload value with no subscribers, or any other value
 * such as OnDummy, yields null and an error log. Values that fail conversion go to the base
 * implementation.
 */
using System;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace daldaTia.Work.Tools
{
  public class WCSPlugInHost : WPlugInHost, IWCSPlugInHost, IWCSPlugInHostNotifications
  {
    public enum SupportedNotifications
    {
      OnBeforeEMailUpload = 0,
      OnDummy
    };

    public event WEMailUploadNotificationHandler OnBeforeEMailUpload;

    public override bool LoadPlugIns()
    {
      return LoadPlugIns("wcs");
    }

    protected override MulticastDelegate MapToActionDelegate(object actionEnum)
    {
      return null;
    }

    protected override MulticastDelegate MapToNotificationDelegate(object notificationEnum)
    {
      MulticastDelegate d = null;
      SupportedNotifications e;

      try
      {
        e = (SupportedNotifications)Convert.ChangeType(notificationEnum, typeof(SupportedNotifications));
      }
      catch
      {
        return base.MapToNotificationDelegate(notificationEnum);
      }

      if(SupportedNotifications.OnBeforeEMailUpload == e)
      {
        d = OnBeforeEMailUpload;
      }

      // Also reached when OnBeforeEMailUpload has no subscribers, so that case is logged as
      // unsupported too.
      if(null == d)
      {
        Log.Error(string.Format("not supported notification: {0}", e));
      }

      return d;
    }
  }
}
