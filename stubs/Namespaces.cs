// Stand-in: namespaces that the game's files import but whose types it never calls (Unity and plug-ins are not rebuilt).
namespace UnityEngine.Assertions { class NamespacePlaceholder {} }
namespace Sirenix.Serialization { class NamespacePlaceholder {} }
