// Stands in for the maker's framework's namespaces that the game imports but uses nothing from: one empty
// placeholder type each, so that the game's `using` lines compile.
namespace SUI { internal class Placeholder { } }
namespace UserStatics { internal class Placeholder { } }
namespace UserStaticsBuilder { internal class Placeholder { } }
namespace PriveLio.Etc { internal class Placeholder { } }
namespace PriveLio.Native { internal class Placeholder { } }
namespace PriveLio.Profile { internal class Placeholder { } }
namespace PriveLio.Visual { internal class Placeholder { } }
namespace PriveLio.Extension { internal class Placeholder { } }
namespace PriveLio.LitJson { internal class Placeholder { } }
