// Namespaces the game imports that hold no type of their own.
namespace Core.GameEvent { }
namespace Core.Timing { }
namespace Core.Logging { }
namespace Core.Settings { }
namespace Core.Networking { }
namespace Core.Assets { }
