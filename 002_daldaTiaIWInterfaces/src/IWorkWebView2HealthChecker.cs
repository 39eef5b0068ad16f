/*
 * Disposable health monitor for an embedded browser with a settable check level. The host calls
 * the On hooks at navigation and dialog stages, and the checker raises Unhealthy with a string, or
 * FalseAlarm.
 */
using System;

namespace daldaTia.IWInterfaces
{
    public interface IWorkWebView2HealthChecker : IDisposable
    {
        EBrowserHealthCheckingLevel Level { get; set; }
        Boolean Activated { get; }
        void OnNavigate();
        void OnNavigating();
        void OnNavigated();
        void OnReloadInputParameters();
        void OnDialogLoadingComplete();
        void OnDialogResetComplete();

        void Stop();
        event System.EventHandler<string> Unhealthy;
        event System.EventHandler FalseAlarm;
    }
}
