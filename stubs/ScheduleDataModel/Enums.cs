// Stands in for the COM type library of the desktop scheduling application (the host):
// its object model as plain .NET interfaces and enums, with the members the bridge and the
// plug-ins use. The host's stand-in (stubs/ScheduleHost) implements them.

namespace ScheduleDataModel
{
    /// <summary>
    /// Kind of source that covers a prerequirement.
    /// </summary>
    public enum TCandidateType
    {
        ctDocument,
        ctInventoryOnHand,
        ctJob
    }

    /// <summary>
    /// Shape of a fuzzy membership function.
    /// </summary>
    public enum TFuzzyFunctionType
    {
        fftGreaterThan,
        fftLessThan
    }

    /// <summary>
    /// What a fuzzy membership value is computed for.
    /// </summary>
    public enum TFuzzyValueFor
    {
        fvfGreaterThanTardiness,
        fvfLessThanForRemainingHours,
        fvfLessThanPriority,
        fvfLessThanSetupTime
    }

    /// <summary>
    /// Criteria the host can sort its job list by.
    /// </summary>
    public enum TJobSortCriteria
    {
        jscDeliveryDate,
        jscRuntime,
        jscWeightedRunTime
    }

    /// <summary>
    /// Kind of machine.
    /// </summary>
    public enum TMachineType
    {
        mtAssemblyLine,
        mtBoiler,
        mtContinuousOven,
        mtManuelAssembly,
        mtMultipleProcessor,
        mtOven,
        mtSingleProcessor,
        mtSubcontractor
    }

    /// <summary>
    /// Whether a prerequirement is tied to a job or an operation.
    /// </summary>
    public enum TPreReqType
    {
        prtJob,
        prtOperation
    }

    /// <summary>
    /// Kind of production resource.
    /// </summary>
    public enum TProdResourceType
    {
        prtEmployee
    }

    /// <summary>
    /// Which of the three quantity units of a product is meant.
    /// </summary>
    public enum TQuantityUnit
    {
        quQuantityUnit1,
        quQuantityUnit2,
        quQuantityUnit3
    }

    /// <summary>
    /// Kind of a scheduled slot.
    /// </summary>
    public enum TScheduleInfoType
    {
        sitCommonPlanned,
        sitSchedule,
        sitSetupTime
    }

    /// <summary>
    /// Whether a setup time is attached to the operation or detached from it.
    /// </summary>
    public enum TSetupTimeType
    {
        sttAttached,
        sttDetached
    }

    /// <summary>
    /// Unit of a time value.
    /// </summary>
    public enum TTimeUnit
    {
        tuHour,
        tuMinute,
        tuSecond
    }

    /// <summary>
    /// How the host shows a schedule option.
    /// </summary>
    public enum TValueType
    {
        vtCheckBox,
        vtComboBox,
        vtInteger,
        vtRadioButton
    }
}
