/*
 * Declares steps and content for serializing view models. The content maps each device to a linked
 * list of master feature handlers, and also holds a target location string and a GUI step/message
 * pair.
 */
using ActivitiesInterface;
using DeviceLayerInterface;
using FeaturesHandler;
using FeaturesHandler.MasterFeatureHandler;
using System;
using System.Collections.Generic;

namespace WorkflowActivities.Workflow
{
    public enum CityTouchClientSerializeViewmodelsActivityStep
    {
        CityTouchClientSerializeViewModelData,
        CityTouchClientSerializationError
    }

    public interface ICityTouchClientSerializeViewmodelsActivityContent : IActivityContent
    {
        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }

        string CityTouchClientSerializedViewmodelsLocation { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
