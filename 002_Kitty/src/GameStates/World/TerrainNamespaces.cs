// Namespaces the terrain files import that hold no type of their own.
namespace Kitty.UI.Screens { }
namespace Kitty.Session { }
