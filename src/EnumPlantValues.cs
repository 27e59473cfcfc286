using System;

public static class EnumPlantValues {

	/// <summary>
	/// Every PlantType, in declaration order.
	/// </summary>
	public static readonly PlantType[] allPlantTypes = (PlantType[])Enum.GetValues(typeof(PlantType));
}
