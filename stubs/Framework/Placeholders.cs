// Stand-in for the host application's framework: namespaces the product imports but takes nothing from. Each holds
// one internal placeholder so that the namespace exists in this assembly. Plain in-memory replacement, not the real host.
namespace Syrofen.Framework { internal static class NamespacePlaceholder { } }
namespace Syrofen.Framework.Application.Diagnostics { internal static class NamespacePlaceholder { } }
namespace Syrofen.Framework.Common.Reporting { internal static class NamespacePlaceholder { } }
namespace Syrofen.Framework.ComponentModel.Adapting { internal static class NamespacePlaceholder { } }
namespace Syrofen.Framework.Database { internal static class NamespacePlaceholder { } }
namespace Syrofen.Framework.EditorModel { internal static class NamespacePlaceholder { } }
namespace Syrofen.Framework.Logging { internal static class NamespacePlaceholder { } }
namespace Syrofen.Framework.Support.Extensions { internal static class NamespacePlaceholder { } }
namespace Syrofen.Framework.Windows.Forms { internal static class NamespacePlaceholder { } }
namespace Syrofen.Framework.Windows.Forms.Gis { internal static class NamespacePlaceholder { } }
namespace Syrofen.Framework.Windows.Forms.Grid { internal static class NamespacePlaceholder { } }
namespace Syrofen.Framework.Windows.Forms.Modeling.Scenarios { internal static class NamespacePlaceholder { } }
namespace Syrofen.Framework.Windows.Forms.Support.ExtensionMethods { internal static class NamespacePlaceholder { } }
namespace Syrofen.Framework.Windows.Forms.Validation { internal static class NamespacePlaceholder { } }
namespace Syrofen.Drawing.Control { internal static class NamespacePlaceholder { } }
namespace Syrofen.Drawing.Domain { internal static class NamespacePlaceholder { } }
namespace Syrofen.Mapping.Support { internal static class NamespacePlaceholder { } }
namespace Syrofen.Mapping.Forms.Components { internal static class NamespacePlaceholder { } }
