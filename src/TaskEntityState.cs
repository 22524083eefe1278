// TaskEntity.TaskState: 0 in progress, 1 complete (reward ready), 2 all tasks received.
public enum TaskEntityState
{
    InMission = 0,
    CompleteMission = 1,
    HaveReceivedMission = 2,
}
