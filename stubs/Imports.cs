// Stand-in for UnityEngine.Rendering, UnityEngine.TextCore and UnityEngine.Windows, which the code imports but does not call.
namespace UnityEngine.Rendering { public enum ShadowCastingMode { Off, On } }
namespace UnityEngine.TextCore { public struct FaceInfo { } }
namespace UnityEngine.Windows { public static class Crypto { } }
