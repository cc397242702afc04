using System;
using System.Collections.Generic;
using System.Linq;

public class StorageState {
	private StorageSlot[] slots;
	private Dictionary<BuildingMaterial, int> materialsDestroyed;
	private bool triggerEvents;

	public int NumberOfSlots => slots.Length;
	public int NumberOfUsedSlots => slots.Count(slot => slot.quantity > 0);
	public int NumberOfFreeSlots => NumberOfUnblockedSlots - NumberOfUsedSlots;
	public int NumberOfBlockedSlots => slots.Count(slot => slot.isBlocked);
	public int NumberOfUnblockedSlots => slots.Count(slot => !slot.isBlocked);

	/// <summary>
	/// Storage state for a fresh game.
	/// All the slots are empty and not blocked.
	/// </summary>
	public StorageState(int capacity, bool triggerEvents) {
		slots = new StorageSlot[capacity];
		for (int i = 0; i < slots.Length; i++) {
			slots[i] = new StorageSlot();
		}

		this.triggerEvents = triggerEvents;
		materialsDestroyed = new Dictionary<BuildingMaterial, int> {
			{BuildingMaterial.PrefabWanden, 0},
			{BuildingMaterial.Isolatie, 0},
			{BuildingMaterial.Gevelstenen, 0}
		};
	}

	/// <summary>
	/// Copy constructor
	/// </summary>
	private StorageState(StorageSlot[] slots, bool triggerEvents) {
		this.slots = new StorageSlot[slots.Length];
		for (int i = 0; i < slots.Length; i++) {
			this.slots[i] = new StorageSlot(slots[i]);
		}

		this.triggerEvents = triggerEvents;
		materialsDestroyed = new Dictionary<BuildingMaterial, int> {
			{BuildingMaterial.PrefabWanden, 0},
			{BuildingMaterial.Isolatie, 0},
			{BuildingMaterial.Gevelstenen, 0}
		};
	}

	public StorageState Copy() {
		return new StorageState(slots, false);
	}

	/// <summary>
	/// Add some material to the storage
	/// </summary>
	/// <returns>The amount of material that could not be fit</returns>
	public int Add(BuildingMaterial buildingMaterial, int quantity) {
		if (quantity == 0) {
			return 0;
		}
		int toAdd = quantity;
		int materialUnitsPerSlot = GTSingletonBehaviour<GameSimulation>.I.GetMaterialUnitsPerSlot(buildingMaterial);

		// First fill empty slots with full loads of material
		for (int i = 0; i < slots.Length; i++) {
			if (toAdd < materialUnitsPerSlot) { break; }

			if (slots[i].quantity == 0 && slots[i].isBlocked == false) {
				slots[i].buildingMaterial = buildingMaterial;
				slots[i].quantity = materialUnitsPerSlot;
				toAdd -= materialUnitsPerSlot;

				if (triggerEvents) GTSingletonBehaviour<GameEvents>.I.onStorageSlotChanged?.Invoke(i, slots[i]);
			}
		}

		// Second, see if there's partially filled slots we can add to
		if (toAdd > 0) {
			for (int i = 0; i < slots.Length; i++) {
				if (toAdd == 0) { break; }

				if (slots[i].buildingMaterial == buildingMaterial && slots[i].quantity > 0 && slots[i].quantity < materialUnitsPerSlot && slots[i].isBlocked == false) {
					int space = materialUnitsPerSlot - slots[i].quantity;
					if (toAdd <= space)
					{
						slots[i].quantity += toAdd;
						toAdd = 0;
					}
					else
					{
						slots[i].quantity = materialUnitsPerSlot;
						toAdd -= space;
					}

					if (triggerEvents) GTSingletonBehaviour<GameEvents>.I.onStorageSlotChanged?.Invoke(i, slots[i]);
				}
			}
		}

		// Third, see if there's any empty slots we can put the material in
		if (toAdd > 0) {
			for (int i = 0; i < slots.Length; i++) {
				if (toAdd == 0) { break; }
				if (slots[i].quantity == 0 && slots[i].isBlocked == false) {
					slots[i].buildingMaterial = buildingMaterial;
					slots[i].quantity += Math.Min(materialUnitsPerSlot, toAdd);
					toAdd = Math.Max(0, toAdd - materialUnitsPerSlot);

					if (triggerEvents) GTSingletonBehaviour<GameEvents>.I.onStorageSlotChanged?.Invoke(i, slots[i]);
				}
			}
		}

		return toAdd;
	}

	/// <summary>
	/// attempts to extract a single building material from storage
	/// returns true if successful, false if it fails because it couldn't find any material
	/// </summary>
	public bool Remove(BuildingMaterial buildingMaterial) {
		int materialUnitsPerSlot = GTSingletonBehaviour<GameSimulation>.I.GetMaterialUnitsPerSlot(buildingMaterial);

		// First search for the building materials in partially filled slots to keep as much full slots as possible
		for (int i = slots.Length - 1;i >= 0;i--)
		{
			if (slots[i].quantity > 0 && slots[i].quantity < materialUnitsPerSlot && slots[i].buildingMaterial == buildingMaterial && slots[i].isBlocked == false)
			{
				slots[i].quantity--;
				if (triggerEvents) GTSingletonBehaviour<GameEvents>.I.onStorageSlotChanged?.Invoke(i, slots[i]);
				return true;
			}
		}

		// Then search for the building materials in fully filled slots
		for (int i = slots.Length - 1;i >= 0;i--)
		{
			if (slots[i].quantity == materialUnitsPerSlot && slots[i].buildingMaterial == buildingMaterial  && slots[i].isBlocked == false)
			{
				slots[i].quantity--;
				if (triggerEvents) GTSingletonBehaviour<GameEvents>.I.onStorageSlotChanged?.Invoke(i, slots[i]);
				return true;
			}
		}

		return false;
	}

	public StorageSlot GetSlot(int index) {
		return slots[index];
	}

	public List<StorageSlot> GetSlots() {
		return new List<StorageSlot>(slots);
	}

	/// <summary>
	/// Blocks a slot from what is being stored in it, and throws the cube away (now stored in materialsDestroyed)
	/// If the slot is already blocked, this method will do nothing.
	/// </summary>
	public void BlockSlot(int index) {
		if (slots[index].isBlocked) return;

		slots[index].isBlocked = true;
		DestroyMaterialsInSlot(index);

		if (triggerEvents) GTSingletonBehaviour<GameEvents>.I.onStorageSlotChanged?.Invoke(index, slots[index]);
	}

	/// <summary>
	/// Unblock a blocked slot, so that new material can be stored.
	/// If the slot is not blocked, this method will do nothing
	/// </summary>
	public void UnblockSlot(int index) {
		if (!slots[index].isBlocked) return;

		slots[index].isBlocked = false;

		if (triggerEvents) GTSingletonBehaviour<GameEvents>.I.onStorageSlotChanged?.Invoke(index, slots[index]);
	}

	/// <summary>
	/// Set all storage slots to be blocked by the provided indices.
	/// Any slots not in the given indices, are unblocked.
	/// </summary>
	public void SetBlockedSlots(List<int> indices) {
		for (int i = 0; i < slots.Length; i++) {
			bool shouldBeBlocked = indices.Contains(i);
			if (slots[i].isBlocked != shouldBeBlocked) {
				slots[i].isBlocked = shouldBeBlocked;
				if (shouldBeBlocked) DestroyMaterialsInSlot(i);
				if (triggerEvents) GTSingletonBehaviour<GameEvents>.I.onStorageSlotChanged?.Invoke(i, slots[i]);
			}
		}
	}

	private void DestroyMaterialsInSlot(int index) {
		if (slots[index].quantity > 0) {
			int destroyedUnits = slots[index].quantity;
			slots[index].quantity = 0;
			materialsDestroyed[slots[index].buildingMaterial] += destroyedUnits;
			if (triggerEvents) GTSingletonBehaviour<GameEvents>.I.onMaterialsDestroyed?.Invoke(slots[index].buildingMaterial, destroyedUnits);
		}
	}

	public int GetDestroyedMaterials(BuildingMaterial buildingMaterial) {
		return materialsDestroyed[buildingMaterial];
	}

	public int GetStored(BuildingMaterial buildingMaterial) {
		return slots.Where(slot => slot.buildingMaterial == buildingMaterial).Sum(slot => slot.quantity);
	}

	public int SpaceForMaterial(BuildingMaterial buildingMaterial) {
		int space = 0;
		int materialUnitsPerSlot = GTSingletonBehaviour<GameSimulation>.I.GetMaterialUnitsPerSlot(buildingMaterial);

		foreach (StorageSlot slot in slots) {
			if (slot.buildingMaterial == buildingMaterial || slot.quantity == 0) {
				if (slot.isBlocked == false)
				{
					space += materialUnitsPerSlot - slot.quantity;
				}
			}
		}

		return space;
	}

	public override string ToString() {
		return string.Join(", ", slots.Select(s => s.ToString())) +
		(materialsDestroyed.Any(e => e.Value > 0) ? "; Destroyed: " + string.Join(", ", materialsDestroyed.Where(e => e.Value > 0).Select(e => $"{e.Value} + {ToShortLogRepresentation(e.Key)}")) : "");
	}

	public static string ToShortLogRepresentation(BuildingMaterial buildingMaterial) {
		switch (buildingMaterial) {
			case BuildingMaterial.PrefabWanden: return "Wand";
			case BuildingMaterial.Isolatie: return "Iso";
			case BuildingMaterial.Gevelstenen: return "GevSt";
			default: return "???";
		}
	}
}
