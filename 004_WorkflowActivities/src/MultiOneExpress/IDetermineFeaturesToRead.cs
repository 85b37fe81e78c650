/*
 * Declares the steps and content for choosing what to read from ReadDevice. One flag covers the
 * AOC value and one the 1-10 V minimum dim level, and a GUI step/message pair reports progress.
 */
using ActivitiesInterface;
using DeviceLayerInterface;
using System;

namespace WorkflowActivities.MultiOneExpress
{
    public enum DetermineFeaturesToReadStep
    {
        DetermineFeaturesToRead,
        DetermineFeaturesToReadError
    }
    public interface IDetermineFeaturesToRead : IActivityContent
    {
        IDevice ReadDevice { get; set; }

        bool ShouldReadAocValue { get; set; }

        bool ShouldReadMinDimLevel1To10V { get ; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
