using System.Collections.Generic;

namespace SyvoNo.Triglav
{
	/// <summary>
	/// A floor's number and its name in Japanese and English.
	/// </summary>
	public class FloorNameDataSet
	{
		public int floor;
		public string jp;
		public string en;

		public FloorNameDataSet(int floor, string jp, string en)
		{
			this.floor = floor;
			this.jp = jp;
			this.en = en;
		}

		/// <summary>
		/// The floor number as shown, e.g. "12F".
		/// </summary>
		public string getFloorNumberString()
		{
			return floor.ToString() + "F";
		}
	}

	/// <summary>
	/// The floors by scene name: floor N is the scene "FloorNN" (Floor01 to Floor50, the top).
	/// The names are plain stand-ins for the floors' own names.
	/// </summary>
	public static class FloorNameDefine
	{
		public const int topFloor = 50;
		public const string sceneNameHead = "Floor";

		public static readonly Dictionary<string, FloorNameDataSet> names = createNames();

		static Dictionary<string, FloorNameDataSet> createNames()
		{
			Dictionary<string, FloorNameDataSet> floorNames = new Dictionary<string, FloorNameDataSet>();
			for(int floor = 1; floor <= topFloor; floor++) {
				floorNames.Add(sceneNameHead + floor.ToString("00"), new FloorNameDataSet(floor, "第" + floor + "層", "Floor " + floor));
			}
			return floorNames;
		}
	}
}
