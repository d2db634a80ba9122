/*
 * Runs world actions as a state machine owned by the WorldState and announces each switch through
 * the global dispatcher. HandleChangeAction picks push or change, and both paths send a "will
 * change" event before the base switch and an "action changed" event after it.
 */
using Core;

namespace Kitty.GameStates.World.Actions
{
    public class ActionStateMachine : StateMachine<WorldState>
    {
        public ActionStateMachine(WorldState owner) : base(owner)
        {

        }

        public virtual void HandleChangeAction(BaseAction action, PropertyContainer properties)
        {
            // From idle the new action is pushed, so idle stays on the stack beneath it. From any
            // other action, ChangeState is called with clearStack set to false.
            if (this.CurrentState is IdleAction)
            {
                this.PushState(action, properties);
            }
            else
            {
                this.ChangeState(action, properties, false);
            }
        }

        public override void PushState(State<WorldState> newState, PropertyContainer stateData)
        {
            // Both events carry the incoming state. Listeners on the first event see the old state
            // still current, and listeners on the second see the new one.
            GlobalEventDispatcher.DispatchEvent("WILL_CHANGE_ACTION_EVENT", newState);
            base.PushState(newState, stateData);
            GlobalEventDispatcher.DispatchEvent("ACTION_CHANGED_EVENT", newState);
        }

        public override void ChangeState(State<WorldState> newState, PropertyContainer stateData, bool clearStack = true)
        {
            GlobalEventDispatcher.DispatchEvent("WILL_CHANGE_ACTION_EVENT", newState);
            base.ChangeState(newState, stateData, clearStack);
            GlobalEventDispatcher.DispatchEvent("ACTION_CHANGED_EVENT", newState);
        }
    }
}
