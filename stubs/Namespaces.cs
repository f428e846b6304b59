// Stands in for the namespaces UnityEngine.Rendering and DecalSystem (engine part and a decal plug-in): a plain stand-in written from src/'s `using` lines.
// An empty namespace leaves no trace in the assembly, so `using` in src/ would not compile; one internal placeholder each keeps the name.
namespace UnityEngine.Rendering { internal static class Placeholder { } }
namespace DecalSystem { internal static class Placeholder { } }
