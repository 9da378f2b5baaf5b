/*
 * Pairs a creep map entry with its lock state and copies the entry's Icon as the slot image; a
 * null entry leaves IconImage null.
 */
using UnityEngine;
using AlienDemons.Data;

public class CreepSlotData {

	public CreepMapDataBlock _CreepMapDataBlockData;
	public Texture IconImage;
	public bool IsUnlock;
	public CreepSlotData(CreepMapDataBlock CreepMapDataBlockData, bool _IsUnlock)
	{
		_CreepMapDataBlockData = CreepMapDataBlockData;
		if (_CreepMapDataBlockData != null) {
			IconImage = _CreepMapDataBlockData.Icon;
		}
		IsUnlock = _IsUnlock;
	}
}
