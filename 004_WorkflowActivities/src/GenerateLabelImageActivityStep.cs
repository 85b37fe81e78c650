/*
 * Declares two activity steps: one for generating a label image and one for a creation error.
 */
namespace WorkflowActivities {
    public enum GenerateLabelImageActivityStep {
        GenerateLabelImage,
        LabelCreationError,
    }
}
