/*
 * Forwards feature, form and task-pane checkpoint events to an automation object loaded through
 * WUIPluginLoader, and logs each event first. Every Emit method wraps its work in try/catch and
 * publishes any exception to the log, so a failing plugin never reaches the caller. Feature-level
 * events go to any loaded object. Form and task-pane events are forwarded only when that object
 * also implements IWFeatureCheckpoint2; otherwise they are only logged. Instance creates a shared
 * object lazily, and a static count of constructed objects, decremented on Dispose, clears that
 * shared reference once it reaches zero.
 */
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using System;

namespace daldaTia.iwObjects
{
    public class WFeatureCheckpoint : IWFeatureCheckpoint2, IDisposable
    {
        /// <summary>
        /// Lazily created shared object returned by Instance; ReleaseInstance clears it when the
        /// live count drops to zero.
        /// </summary>
        private static WFeatureCheckpoint _instance;
        /// <summary>
        /// Counts constructed objects not yet disposed; each constructor call increments it,
        /// including direct construction that bypasses Instance.
        /// </summary>
        private static int _instanceCount;
        bool disposedValue;

        /// <summary>
        /// Loaded plugin; when it is null, the null-conditional calls below make every
        /// feature-level Emit method log-only.
        /// </summary>
        private IWFeatureCheckpoint Automation { get; set; }

        private static void AddInstance()
        {
            ++_instanceCount;
        }
        private static void ReleaseInstance()
        {
            // Example: two objects constructed give a count of 2; disposing one leaves 1 and keeps
            // _instance, disposing the second reaches 0, and the next Instance access builds a
            // fresh object.
            if (--_instanceCount == 0)
                _instance = null;
        }

        public WFeatureCheckpoint()
        {
            Automation = WUIPluginLoader.Load2<IWFeatureCheckpoint>(typeof(IWFeatureCheckpoint2));
            AddInstance();
        }

        /// <summary>
        /// Returns the cached object or constructs one; the constructor's AddInstance call makes
        /// the shared object count towards _instanceCount as well.
        /// </summary>
        public static IWFeatureCheckpoint2 Instance => _instance ?? (_instance = new WFeatureCheckpoint());

        #region IWFeatureCheckpoint

        public void EmitOnBegin(EnumCheckpointEnabledFeature eFeature)
        {
            try
            {
                Log.Info($"EmitOnBegin - {eFeature}");
                Automation?.EmitOnBegin(eFeature);

            }
            catch (Exception exp)
            {
                Log.PublishException(ExceptionType.Exception, exp);
            }
        }

        public void EmitOnFailure(EnumCheckpointEnabledFeature eFeature)
        {
            try
            {
                Log.Info($"EmitOnFailure - {eFeature}");
                Automation?.EmitOnFailure(eFeature);

            }
            catch (Exception exp)
            {
                Log.PublishException(ExceptionType.Exception, exp);
            }
        }

        public void EmitOnCancelled(EnumCheckpointEnabledFeature eFeature)
        {
            try
            {
                Log.Info($"EmitOnCancelled - {eFeature}");
                Automation?.EmitOnCancelled(eFeature);

            }
            catch (Exception exp)
            {
                Log.PublishException(ExceptionType.Exception, exp);
            }
        }

        public void EmitOnException(EnumCheckpointEnabledFeature eFeature, Exception e)
        {
            try
            {
                Log.Info($"EmitOnException - {eFeature}, {e.Message}");
                Automation?.EmitOnException(eFeature, e);

            }
            catch (Exception exp)
            {
                Log.PublishException(ExceptionType.Exception, exp);
            }
        }

        public void EmitOnComplete(EnumCheckpointEnabledFeature eFeature, IWFeatureCheckpointResult result = null)
        {
            try
            {
                // The interpolation calls result.ToString(), so each result class's ToString
                // override decides what is logged; a null result logs as an empty value.
                Log.Info($"EmitOnComplete - {eFeature}, {result}");
                Automation?.EmitOnComplete(eFeature, result);

            }
            catch (Exception exp)
            {
                Log.PublishException(ExceptionType.Exception, exp);
            }
        }
        #endregion

        #region IWFeatureCheckpoint2

        public void EmitOnFormLoad(EnumCheckpointenabledForm eForm, IWFormInspector inspector)
        {
            try
            {
                Log.Info($"EmitOnFormLoad - {eForm}");
                // The pattern match forwards only when the plugin implements the extended
                // interface; a plugin implementing just IWFeatureCheckpoint receives no form
                // events.
                if (Automation is IWFeatureCheckpoint2 automation2)
                {
                    automation2.EmitOnFormLoad(eForm, inspector);
                }
            }
            catch (Exception exp)
            {
                Log.PublishException(ExceptionType.Exception, exp);
            }
        }

        public void EmitOnFormClosing(EnumCheckpointenabledForm eForm, IWFormInspector inspector)
        {
            try
            {
                Log.Info($"EmitOnFormClosing - {eForm}");
                if (Automation is IWFeatureCheckpoint2 automation2)
                {
                    automation2.EmitOnFormClosing(eForm, inspector);
                }
            }
            catch (Exception exp)
            {
                Log.PublishException(ExceptionType.Exception, exp);
            }
        }

        public void EmitOnFormClosed(EnumCheckpointenabledForm eForm, IWFormInspector inspector)
        {
            try
            {
                Log.Info($"EmitOnFormClosed - {eForm}");
                if (Automation is IWFeatureCheckpoint2 automation2)
                {
                    automation2.EmitOnFormClosed(eForm, inspector);
                }
            }
            catch (Exception exp)
            {
                Log.PublishException(ExceptionType.Exception, exp);
            }
        }

        public void EmitOnFormComplete(EnumCheckpointenabledForm eForm, IWFormInspector inspector, EnumCheckpointEnabledFeature eFeature)
        {
            try
            {
                Log.Info($"EmitOnFormComplete - {eForm}");
                if (Automation is IWFeatureCheckpoint2 automation2)
                {
                    automation2.EmitOnFormComplete(eForm, inspector, eFeature);
                }
            }
            catch (Exception exp)
            {
                Log.PublishException(ExceptionType.Exception, exp);
            }
        }

        public void EmitOnTaskPaneLoad(EnumCheckpointenabledTaskPane eTaskPane, IWTaskPaneInspector inspector)
        {
            try
            {
                Log.Info($"EmitOnTaskPaneLoad - {eTaskPane}");
                if (Automation is IWFeatureCheckpoint2 automation2)
                {
                    automation2.EmitOnTaskPaneLoad(eTaskPane, inspector);
                }
            }
            catch (Exception exp)
            {
                Log.PublishException(ExceptionType.Exception, exp);
            }
        }

        public void EmitOnTaskPaneDestroyed(EnumCheckpointenabledTaskPane eTaskPane, IWTaskPaneInspector inspector)
        {
            try
            {
                Log.Info($"EmitOnTaskPaneDestroyed - {eTaskPane}");
                if (Automation is IWFeatureCheckpoint2 automation2)
                {
                    automation2.EmitOnTaskPaneDestroyed(eTaskPane, inspector);
                }
            }
            catch (Exception exp)
            {
                Log.PublishException(ExceptionType.Exception, exp);
            }
        }

        public void EmitOnTaskPaneComplete(EnumCheckpointenabledTaskPane eTaskPane, IWTaskPaneInspector inspector, EnumCheckpointEnabledFeature eFeature)
        {
            try
            {
                Log.Info($"EmitOnTaskPaneComplete - {eTaskPane}");
                if (Automation is IWFeatureCheckpoint2 automation2)
                {
                    automation2.EmitOnTaskPaneComplete(eTaskPane, inspector, eFeature);
                }
            }
            catch (Exception exp)
            {
                Log.PublishException(ExceptionType.Exception, exp);
            }
        }
        #endregion

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue guards against repeated calls, so ReleaseInstance runs at most once
            // per object and the count is not decremented twice.
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (Automation != null)
                    {
                        Automation.Dispose();
                        // Nulled after disposal so later Emit calls skip forwarding instead of
                        // calling into the disposed plugin.
                        Automation = null;
                    }
                    // Runs only when disposing is true, which the public Dispose passes; without
                    // an explicit Dispose the count never falls and _instance is never cleared.
                    ReleaseInstance();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
