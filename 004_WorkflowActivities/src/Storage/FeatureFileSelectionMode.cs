/*
 * Two ways to choose a feature file: manually or by barcode.
 */
using FeaturesHandler;

namespace WorkflowActivities.Storage
{
    public enum FeatureFileSelectionMode
    {
        Manual,
        Barcode
    }
}
