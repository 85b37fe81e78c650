/*
 * Setup contract for the basic variant: device layer, communication manager, feature handler
 * initializers, communication type with interface and port, and configuration mode with a file
 * location. A step/message pair reports progress to the GUI.
 */
using ActivitiesInterface;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeaturesHandler;
using System;
using WorkflowActivities.Storage;

namespace WorkflowActivities.MultiOneBasic
{
    /// <summary>
    /// Error steps cover database and policy failures and the two interface detection outcomes:
    /// several supported interfaces connected, or none.
    /// </summary>
    public enum PrepareBasicSystemActivityStep
    {
        PrepareSystem,
        DatabaseError,
        PolicyError,
        MultipleSupportedInterfacesConnected,
        NoSupportedInterfaceConnected
    }

    public interface IPrepareBasicSystemActivityContent : IActivityContent
    {
        IDeviceLayer DevLayer { get; set; }
        ICommunicationManager CommunicationManager { get; set; }
        IFeaturesHandlerInitializers FeaturesHandlerInitializers { get; set; }
        CommType CommunicationType { get; set; }

        string SelectedInterface { get; set; }
        string SelectedPort { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        DeviceConfigurationMode ConfigurationMode { get; set; }
        string FileLocation { get; set; }

        /// <summary>
        /// Flag with the same name as the MultipleSupportedInterfacesConnected step.
        /// </summary>
        bool MultipleSupportedInterfacesConnected { get; set; }

        void SetCurrentStep(string step);
    }
}
