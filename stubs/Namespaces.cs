// Stand-in: placeholder namespaces (Unity and plug-ins are not rebuilt).
namespace UnityEngine { class _NsUnityEngine {} }
namespace UnityEngine.UI { class _Ns {} }
namespace UnityEngine.Events { class _Ns {} }
namespace UnityEngine.EventSystems { class _Ns {} }
namespace UnityEngine.SceneManagement { class _Ns {} }
namespace UnityEngine.Networking { class _Ns {} }
namespace UnityEngine.Serialization { class _Ns {} }
namespace UnityEngine.Assertions { class _Ns {} }
namespace TMPro { class _Ns {} }
namespace GameToolkit.Localization { class _Ns {} }
namespace Sirenix.OdinInspector { class _Ns {} }
namespace Sirenix.Serialization { class _Ns {} }
namespace NaughtyAttributes { class _Ns {} }
