// Stands in for UnityEngine.SceneManagement and UnityEngine.Assertions, which the code imports but does not call.
namespace UnityEngine.SceneManagement { public static class SceneManager { } }
namespace UnityEngine.Assertions { public static class Assert { } }
