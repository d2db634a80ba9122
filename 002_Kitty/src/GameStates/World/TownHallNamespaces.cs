// Namespaces the town hall files import that hold no type of their own.
namespace Kitty.Utils.Logging { }
