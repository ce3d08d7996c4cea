namespace ETModel
{
	/// <summary>
	/// A piece of equipment packed in one number: quality in the low 8 bits, then strength level
	/// (8 bits), star, awakening and refine level (4 bits each).
	/// </summary>
	public struct EquipInfo
	{
		public int Quality;
		public int Level;
		public int Star;
		public int Awake;
		public int SLevel;
	}

	public static class EquipInfoHelper
	{
		public static EquipInfo GetEquipInfo(this int value)
		{
			return new EquipInfo
			{
				Quality = value & 0xFF,
				Level = (value >> 8) & 0xFF,
				Star = (value >> 16) & 0xF,
				Awake = (value >> 20) & 0xF,
				SLevel = (value >> 24) & 0xF,
			};
		}
	}
}
