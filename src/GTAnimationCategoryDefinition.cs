using UnityEngine;

/// <summary>
/// An animation category asset. Animations and requests name a category by referencing the same
/// asset; GTAnimateFiltered compares them by reference.
/// </summary>
[CreateAssetMenu(fileName = "Animation Category", menuName = "Animation/New Animation Category", order = 1)]
public class GTAnimationCategoryDefinition : ScriptableObject {
}
