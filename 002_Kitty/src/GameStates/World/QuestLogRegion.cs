/*
 * A HUD region that always reports itself locked, so Show never displays it; disposal and
 * activation do nothing.
 */
namespace Kitty.GameStates.World
{
    public class QuestLogRegion : HudRegion
    {
        public override void Dispose()
        {
            
        }

        protected override bool Unlocked()
        {
            return false;
        }

        protected override void SetRegionActive(bool active)
        {
            
        }
    }
}
