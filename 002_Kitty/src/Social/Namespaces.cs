// Namespaces the social, clan and competition files import without using anything from them.
namespace Kitty.Economy { }
namespace Kitty.DataModel.Differ { }
namespace Kitty.DataModel.Parser { }
namespace Kitty.Social.Properties { }
namespace Kitty.UI.Panel { }
namespace Kitty.Audio { }
namespace Kitty.Social.Achievements { }
namespace Kitty.UI.MenuAnimations { }
