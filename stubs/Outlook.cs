// Stand-in for Microsoft.Office.Interop.Outlook, the interface of the Outlook program (a host
// program this machine lacks): the members this suite uses.
namespace Microsoft.Office.Interop.Outlook
{
    public enum OlGender
    {
        olUnspecified = 0,
        olFemale = 1,
        olMale = 2
    }

    public enum OlTaskStatus
    {
        olTaskNotStarted = 0,
        olTaskInProgress = 1,
        olTaskComplete = 2,
        olTaskWaiting = 3,
        olTaskDeferred = 4
    }

    public enum OlImportance
    {
        olImportanceLow = 0,
        olImportanceNormal = 1,
        olImportanceHigh = 2
    }

    public enum OlBusyStatus
    {
        olFree = 0,
        olTentative = 1,
        olBusy = 2,
        olOutOfOffice = 3,
        olWorkingElsewhere = 4
    }
}
