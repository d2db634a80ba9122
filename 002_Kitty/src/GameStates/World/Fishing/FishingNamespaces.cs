// Namespaces the fishing files import that hold no type of their own.
namespace Kitty.Sound { }
namespace Kitty.Utils.Localization { }
