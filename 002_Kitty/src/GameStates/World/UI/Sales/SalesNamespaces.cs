// Namespaces the money files import that hold no type of their own.
namespace Kitty.Controller { }
namespace Kitty.Business { }
namespace Kitty.Businesses { }
