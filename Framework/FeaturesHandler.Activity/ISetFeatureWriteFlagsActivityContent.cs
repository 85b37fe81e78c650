using System;
using System.Collections.Generic;
using ActivitiesInterface;
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.FileHandler;
using FeaturesHandler;
using FeaturesHandler.MasterFeatureHandler;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// Marks the features to write, keeping the memory banks whose dirty bits are not verified.
    /// </summary>
    public interface ISetFeatureWriteFlagsActivityContent : IActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        IDevice WriteDevice { get; set; }

        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }

        List<IFeatureInfo> FeatureInfos { get; }

        List<IFeatureSettings> ConvertedFeatureConfigFileData { get; set; }

        List<ushort> InvalidDirtyBitsMemoryBanks { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
