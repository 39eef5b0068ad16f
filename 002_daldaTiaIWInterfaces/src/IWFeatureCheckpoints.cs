/*
 * Contracts for emitting checkpoints for a feature from EnumCheckpointEnabledFeature on begin,
 * completion, failure, cancellation and exception. IWFeatureCheckpoint2 adds the same for forms
 * and task panes, each with an inspector object. Both are IDisposable, so an owner should dispose
 * the emitter when done.
 */
using System;

namespace daldaTia.IWInterfaces
{
    public interface IWFeatureCheckpoint : IDisposable
    {
        void EmitOnBegin(EnumCheckpointEnabledFeature eFeature);
        /// <summary>
        /// result defaults to null, so implementations must accept a call with no result. The
        /// default is compiled into each caller, so changing it requires rebuilding the callers.
        /// </summary>
        void EmitOnComplete(EnumCheckpointEnabledFeature eFeature, IWFeatureCheckpointResult result = null);
        void EmitOnFailure(EnumCheckpointEnabledFeature eFeature);
        void EmitOnCancelled(EnumCheckpointEnabledFeature eFeature);
        void EmitOnException(EnumCheckpointEnabledFeature eFeature, Exception e);
    }

    public interface IWFeatureCheckpoint2: IWFeatureCheckpoint
    {
        void EmitOnFormLoad(EnumCheckpointenabledForm eForm, IWFormInspector inspector);
        void EmitOnFormClosing(EnumCheckpointenabledForm eForm, IWFormInspector inspector);
        void EmitOnFormClosed(EnumCheckpointenabledForm eForm, IWFormInspector inspector);
        void EmitOnFormComplete(EnumCheckpointenabledForm eForm, IWFormInspector inspector, EnumCheckpointEnabledFeature eFeature);

        void EmitOnTaskPaneLoad(EnumCheckpointenabledTaskPane eTaskPane, IWTaskPaneInspector inspector);
        void EmitOnTaskPaneDestroyed(EnumCheckpointenabledTaskPane eTaskPane, IWTaskPaneInspector inspector);
        void EmitOnTaskPaneComplete(EnumCheckpointenabledTaskPane eTaskPane, IWTaskPaneInspector inspector, EnumCheckpointEnabledFeature eFeature);
    }
}
