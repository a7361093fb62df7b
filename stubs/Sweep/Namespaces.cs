// Stand-in for the analyzer platform's swept-analysis assemblies (Agilent.SA.GPSA.*): namespaces that src imports (placeholders only).
namespace Agilent.SA.GPSA.AmpcorPhysics { internal static class GpsaNamespacePlaceholder { } }
namespace Agilent.SA.GPSA.Constants { internal static class GpsaNamespacePlaceholder { } }
namespace Agilent.SA.GPSA.Data { internal static class GpsaNamespacePlaceholder { } }
namespace Agilent.SA.GPSA.Engine { internal static class GpsaNamespacePlaceholder { } }
namespace Agilent.SA.GPSA.IO { internal static class GpsaNamespacePlaceholder { } }
namespace Agilent.SA.GPSA.Physics { internal static class GpsaNamespacePlaceholder { } }
namespace Agilent.SA.GPSA.RBW { internal static class GpsaNamespacePlaceholder { } }
namespace Agilent.SA.GPSA.Rules { internal static class GpsaNamespacePlaceholder { } }
namespace Agilent.SA.GPSA.SGTrackingGenerator { internal static class GpsaNamespacePlaceholder { } }
namespace Agilent.SA.GPSA.Sem { internal static class GpsaNamespacePlaceholder { } }
