/*
 * Holds the state names for the task panel's state controller, one string constant for each panel
 * mode. The modes cover task selection, cooldown, regular and bonus tasks of both turn-in and
 * non-turn-in kinds, all tasks complete, competition ended and opted out.
 */
namespace Kitty.Social {

    public class TaskContentStates
    {
        public const string SELECT_TASK = "SelectTask";
        public const string SELECT_TASK_FINAL = "SelectTaskFinal";
        public const string COOLDOWN = "Cooldown";
        public const string TASKS_COMPLETE = "TasksComplete";
        public const string BONUS_NON_TURN_IN_TASK = "BonusNonTurnInTask";
        public const string BONUS_TURN_IN_TASK = "BonusTurnInTask";
        public const string NON_TURN_IN_TASK = "NonTurnInTask";
        public const string NON_TURN_IN_TASK_FINAL = "NonTurnInTaskFinal";
        public const string TURN_IN_TASK = "TurnInTask";
        public const string TURN_IN_TASK_FINAL = "TurnInTaskFinal";
        public const string COMPETITION_ENDED = "CompetitionEnded";
        public const string OPTED_OUT = "OptedOut";
    }
}
