/// <summary>
/// Holds one storage slot's material, quantity and blocked flag, with a copy constructor and a log
/// string that shows BLOCKED in place of the contents. Equality and hashing use all three fields.
/// The hash combines them with the multiplier 397 in unchecked arithmetic, so overflow wraps
/// instead of throwing.
/// </summary>
[System.Serializable]
public class StorageSlot
{
    public BuildingMaterial buildingMaterial;
    public int quantity;
    public bool isBlocked;

    public StorageSlot()
    {
        buildingMaterial = BuildingMaterial.PrefabWanden;
        quantity = 0;
        isBlocked = false;
    }

    public StorageSlot(StorageSlot other)
    {
        this.buildingMaterial = other.buildingMaterial;
        this.quantity = other.quantity;
        this.isBlocked = other.isBlocked;
    }

    public override string ToString()
    {
        if (isBlocked)
            return "BLOCKED";

        return $"{quantity} {StorageState.ToShortLogRepresentation(buildingMaterial)}";
    }

    protected bool Equals(StorageSlot other)
    {
        return buildingMaterial == other.buildingMaterial && quantity == other.quantity && isBlocked == other.isBlocked;
    }

    public override int GetHashCode()
    {
        unchecked
        {
            int hashCode = (int)this.buildingMaterial;
            hashCode = (hashCode * 397) ^ this.quantity;
            hashCode = (hashCode * 397) ^ this.isBlocked.GetHashCode();
            return hashCode;
        }
    }
}
