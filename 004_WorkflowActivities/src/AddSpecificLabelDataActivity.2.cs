/*
 * Declares one activity step and a content contract holding two label strings, whose current step
 * is set from a string.
 */
using ActivitiesInterface;

namespace WorkflowActivities {
    public enum AddSpecificLabelDataActivityStep {
        AddSpecificLabelData,
    }

    public interface IAddSpecificLabelDataActivityContent : IActivityContent
    {
        string SpecificLabelDataValue1
        {
            get;
            set;
        }
        string SpecificLabelDataValue2
        {
            get;
            set;
        }
        void SetCurrentStep(string step);
    }
}
