// Stand-in for the analyzer platform's shared-type assemblies: sub-namespaces that src imports (placeholders only).
namespace Agilent.SA.Types.Attributes { internal static class TypesNamespacePlaceholder { } }
namespace Agilent.SA.Types.InstIQ { internal static class TypesNamespacePlaceholder { } }
namespace Agilent.SA.Types.Internal.Unified { internal static class TypesNamespacePlaceholder { } }
namespace Agilent.SA.Types.LSeq { internal static class TypesNamespacePlaceholder { } }
namespace Agilent.SA.Types.MultiDimensionTrace { internal static class TypesNamespacePlaceholder { } }
namespace Agilent.SA.Types.SpectrumAnalyzer { internal static class TypesNamespacePlaceholder { } }
namespace Agilent.SA.GpsaTypes.ArrayManagement { internal static class TypesNamespacePlaceholder { } }
