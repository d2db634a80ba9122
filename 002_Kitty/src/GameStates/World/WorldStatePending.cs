// Temporary until WorldState.cs is in the build (issue 3); delete then.
namespace Kitty.GameStates.World { public class WorldState : Core.BaseGameState {} }
