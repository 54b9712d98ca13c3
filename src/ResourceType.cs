/// <summary>
/// Where LoadResourcePrefabHelper puts a loaded prefab: under the dynamic layer, under the root
/// layer, or under the parent the caller passes (NotSure).
/// </summary>
public enum ResourceType
{
    Dynamic,
    Root,
    NotSure,
}
