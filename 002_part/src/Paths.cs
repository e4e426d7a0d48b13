/*
 * Builds an ordered list of Point records, each made from a world position (Vector3) and a
 * rotation (Quaternion), and records how many there are. The constructor reads the loaded scene
 * name and the static Game.gameVersion to choose one of two hard-coded sets. In the Medieval scene
 * it pushes 27 points when the version is "test" and 514 points otherwise. In any other scene it
 * pushes none. Push order sets index order, so points[0] is the first entry pushed, and
 * pFinishLinePathNum is set to the final count once filling ends. Nothing else in this class adds
 * to or reorders the list.
 */
using UnityEngine;
using UnityScript.Lang;


/// <summary>
/// The Serializable attribute lets Unity's serializer include instances of this class when a
/// serialized object holds one in a field. It does not change what the constructor builds.
/// </summary>
[System.Serializable]
public class Paths
{
	//Public Variables
	public Array points;
	/// <summary>
	/// Assigned once, at the end of the constructor, from points.length: 27 for the Medieval test
	/// set, 514 for the other Medieval set, and 0 in any other scene. Indexes start at 0, so the
	/// value is one past the last valid index; 514 means indexes 0 to 513. Nothing in this class
	/// updates it if points is changed later.
	/// </summary>
	public int pFinishLinePathNum;

	//------------------------------------------------

	//Private variables
	private Game g;//Reference to the game script

		
	//-------------------------------------------------
	
	/**
	 * Constructor
	 */
	public Paths(int trackNum)
	{
		//Create and array to store the points
		points = new Array();
		
		//Initialise the variables
		g = (Game)GameObject.FindObjectOfType(typeof(Game));
		// Application.loadedLevelName gives the name of the most recently loaded level, so the
		// branch taken depends on which scene is active when the object is built. The check below
		// is an exact, case-sensitive string match, and any other name leaves points empty. The
		// Game lookup just above returns the first active loaded Game, or null if there is none,
		// and the cast accepts null.
		string sceneName = Application.loadedLevelName;
		
		//Checks for which Scene the player is in
		if(sceneName == "Medieval")
		{
			// Game.gameVersion is a static string that is read only once, here. Only the exact
			// value "test" selects the short set. Every other value, null included, goes to the
			// full set in the else branch. Changing gameVersion afterwards does not rebuild the
			// list.
			if(Game.gameVersion == "test")
			{
				// First of the 27 test points. Every one has height 253.3 and rotation (0,1,0,0),
				// a half turn about the y axis that turns Unity's forward +z into -z. The
				// positions agree: z falls on each step, from 1457.6 here to 1129.8 at the last
				// entry, while x drifts from -434.3 to -448.4.
				points.Push(new Point(new Vector3(-434.3f,253.3f,1457.6f),new Quaternion(0,1,0,0)));
	// Consecutive test points are about 12.0 to 13.4 units apart. From the entry above to this
	// one, x changes by -0.5 and z by -12.0, a distance of 12.0. The next step, z 1445.6 to 1432.8
	// with the same x shift, is 12.8.
	points.Push(new Point(new Vector3(-434.8f,253.3f,1445.6f),new Quaternion(0,1,0,0)));
	points.Push(new Point(new Vector3(-435.3f,253.3f,1432.8f),new Quaternion(0,1,0,0)));
	points.Push(new Point(new Vector3(-435.8f,253.3f,1420.7f),new Quaternion(0,1,0,0)));
	points.Push(new Point(new Vector3(-436.4f,253.3f,1407.7f),new Quaternion(0,1,0,0)));
	points.Push(new Point(new Vector3(-436.9f,253.3f,1394.5f),new Quaternion(0,1,0,0)));
	points.Push(new Point(new Vector3(-437.5f,253.3f,1381.7f),new Quaternion(0,1,0,0)));
	// The pattern continues through the middle of the set: z drops by about 12 to 13.4 per entry
	// and x by about 0.5 to 0.6, so the points lie almost on a straight line. Inserting or
	// removing an entry shifts the index of every later point and changes pFinishLinePathNum.
	points.Push(new Point(new Vector3(-438f,253.3f,1369.6f),new Quaternion(0,1,0,0)));
	points.Push(new Point(new Vector3(-438.5f,253.3f,1357f),new Quaternion(0,1,0,0)));
	points.Push(new Point(new Vector3(-439.1f,253.3f,1344.1f),new Quaternion(0,1,0,0)));
	points.Push(new Point(new Vector3(-439.7f,253.3f,1330.9f),new Quaternion(0,1,0,0)));
	points.Push(new Point(new Vector3(-440.2f,253.3f,1317.5f),new Quaternion(0,1,0,0)));
	points.Push(new Point(new Vector3(-440.8f,253.3f,1305.4f),new Quaternion(0,1,0,0)));
	points.Push(new Point(new Vector3(-441.3f,253.3f,1293.1f),new Quaternion(0,1,0,0)));
	// Since y never changes in this set, every point lies in the horizontal plane at height 253.3.
	// Since the rotation never changes either, all 27 entries carry the same orientation.
	points.Push(new Point(new Vector3(-441.8f,253.3f,1280.7f),new Quaternion(0,1,0,0)));
	points.Push(new Point(new Vector3(-442.4f,253.3f,1268.2f),new Quaternion(0,1,0,0)));
	points.Push(new Point(new Vector3(-442.9f,253.3f,1255.6f),new Quaternion(0,1,0,0)));
	points.Push(new Point(new Vector3(-443.5f,253.3f,1243f),new Quaternion(0,1,0,0)));
	points.Push(new Point(new Vector3(-444f,253.3f,1230.2f),new Quaternion(0,1,0,0)));
	points.Push(new Point(new Vector3(-444.6f,253.3f,1217.5f),new Quaternion(0,1,0,0)));
	// From the previous entry, x moves from -444.6 to -445.1 and z from 1217.5 to 1204.6, about
	// 12.9 units. The spacing is not exact: the shortest steps are 12.0 and the longest is 13.4,
	// from z 1330.9 to 1317.5.
	points.Push(new Point(new Vector3(-445.1f,253.3f,1204.6f),new Quaternion(0,1,0,0)));
	points.Push(new Point(new Vector3(-445.7f,253.3f,1192.3f),new Quaternion(0,1,0,0)));
	points.Push(new Point(new Vector3(-446.2f,253.3f,1179.2f),new Quaternion(0,1,0,0)));
	points.Push(new Point(new Vector3(-446.8f,253.3f,1166.7f),new Quaternion(0,1,0,0)));
	points.Push(new Point(new Vector3(-447.3f,253.3f,1154.1f),new Quaternion(0,1,0,0)));
	points.Push(new Point(new Vector3(-447.9f,253.3f,1141.8f),new Quaternion(0,1,0,0)));
	// Last test point, index 26, so pFinishLinePathNum becomes 27 in this branch. No entry links
	// it back to the first point at (-434.3, 253.3, 1457.6); the two are about 328 units apart,
	// mostly along z.
	points.Push(new Point(new Vector3(-448.4f,253.3f,1129.8f),new Quaternion(0,1,0,0)));
			}
			else
			{
	// First of the 514 points in the non-test Medieval set, index 0, at (654, 152.3, -279.1). Push
	// appends to the end of the UnityScript Array, which holds its elements as object, so a reader
	// must cast points[i] back to Point. Rotation components are one-decimal literals, so
	// consecutive rotations change in steps of 0.1, not smoothly.
	points.Push(new Point(new Vector3(654f,152.3f,-279.1f),new Quaternion(0.2f,-0.3f,0.1f,0.9f)));
	// Spacing in this set is near 12.5 units. From the entry above, x changes by -7.1, y by -3.8
	// and z by +9.5, giving sqrt(50.41 + 14.44 + 90.25), about 12.5. The next step comes to about
	// 12.6.
	points.Push(new Point(new Vector3(646.9f,148.5f,-269.6f),new Quaternion(0,-0.3f,0,1)));
	points.Push(new Point(new Vector3(639.7f,148.2f,-259.3f),new Quaternion(0,-0.3f,0,1)));
	points.Push(new Point(new Vector3(632.3f,148f,-248.4f),new Quaternion(0,-0.3f,0,1)));
	// Up to index 19, x falls by roughly 6 to 7 per step and z rises by roughly 11, while height
	// drops from about 148 to 103.8. The first rotation component is nonzero through most of this
	// stretch, where y is descending.
	points.Push(new Point(new Vector3(625.4f,145.5f,-238.2f),new Quaternion(0.2f,-0.2f,0,1)));
	points.Push(new Point(new Vector3(619.1f,142.6f,-227.4f),new Quaternion(0.1f,-0.2f,0,1)));
	points.Push(new Point(new Vector3(613.5f,140.7f,-216.6f),new Quaternion(0.1f,-0.2f,0,1)));
	points.Push(new Point(new Vector3(607.7f,137.7f,-205f),new Quaternion(0.1f,-0.2f,0,1)));
	points.Push(new Point(new Vector3(602.2f,135f,-193.8f),new Quaternion(0.1f,-0.2f,0,1)));
	points.Push(new Point(new Vector3(596.5f,132f,-182.1f),new Quaternion(0.1f,-0.2f,0,1)));
	points.Push(new Point(new Vector3(591.1f,129.5f,-171.3f),new Quaternion(0.1f,-0.2f,0,1)));
	points.Push(new Point(new Vector3(584.9f,126.6f,-158.7f),new Quaternion(0.1f,-0.2f,0,1)));
	points.Push(new Point(new Vector3(579.3f,124.1f,-147.3f),new Quaternion(0.1f,-0.2f,0,1)));
	points.Push(new Point(new Vector3(573.5f,121.4f,-135.8f),new Quaternion(0.1f,-0.2f,0,1)));
	points.Push(new Point(new Vector3(567.5f,118.3f,-124.1f),new Quaternion(0.1f,-0.2f,0,1)));
	points.Push(new Point(new Vector3(561.6f,114.8f,-112.3f),new Quaternion(0.1f,-0.2f,0,1)));
	points.Push(new Point(new Vector3(556.4f,111.4f,-101.9f),new Quaternion(0.1f,-0.2f,0,1)));
	points.Push(new Point(new Vector3(551.5f,108.4f,-90.9f),new Quaternion(0.1f,-0.1f,0,1)));
	points.Push(new Point(new Vector3(547.6f,105.8f,-79.7f),new Quaternion(0.1f,-0.1f,0,1)));
	points.Push(new Point(new Vector3(544.4f,103.8f,-68.1f),new Quaternion(0.1f,-0.1f,0,1)));
	// From index 20 the descent levels out at y 99.7 to 109.2 through index 39. Steps lean further
	// toward +z: x now falls only about 2.5 per entry while z rises about 12 to 14. Rotations
	// settle at (0, -0.1, 0, 1), sometimes with a small third or first component.
	points.Push(new Point(new Vector3(541.2f,102.1f,-54.7f),new Quaternion(0,-0.1f,0,1)));
	points.Push(new Point(new Vector3(538.7f,101.1f,-42.8f),new Quaternion(0,-0.1f,0,1)));
	points.Push(new Point(new Vector3(536.4f,100.5f,-30.9f),new Quaternion(0,-0.1f,-0.1f,1)));
	points.Push(new Point(new Vector3(534f,100.5f,-19f),new Quaternion(0,-0.1f,-0.1f,1)));
	points.Push(new Point(new Vector3(531.7f,100.3f,-7.3f),new Quaternion(0,-0.1f,-0.1f,1)));
	points.Push(new Point(new Vector3(529.1f,99.7f,6.1f),new Quaternion(0,-0.1f,-0.1f,1)));
	points.Push(new Point(new Vector3(526.6f,100f,19.4f),new Quaternion(0,-0.1f,-0.1f,1)));
	points.Push(new Point(new Vector3(524.2f,101f,32.6f),new Quaternion(0,-0.1f,-0.1f,1)));
	points.Push(new Point(new Vector3(521.7f,102.6f,47.2f),new Quaternion(-0.1f,-0.1f,0,1)));
	points.Push(new Point(new Vector3(519.3f,103.8f,60.1f),new Quaternion(0,-0.1f,0,1)));
	points.Push(new Point(new Vector3(516.9f,104.4f,73f),new Quaternion(0,-0.1f,0,1)));
	points.Push(new Point(new Vector3(514.5f,104.3f,85.8f),new Quaternion(0,-0.1f,0,1)));
	// Around here z passes from negative to positive (-7.3 to 6.1 a few entries earlier). That
	// needs no special handling, because each point is a plain coordinate taken in push order.
	// Height bottoms out at 99.7 just before this and rises slowly afterward.
	points.Push(new Point(new Vector3(512f,104.1f,98.7f),new Quaternion(0,-0.1f,0,1)));
	points.Push(new Point(new Vector3(509.3f,104.7f,113f),new Quaternion(-0.1f,-0.1f,0,1)));
	points.Push(new Point(new Vector3(506.8f,106f,125.6f),new Quaternion(0,-0.1f,0,1)));
	points.Push(new Point(new Vector3(504.3f,106.7f,138.3f),new Quaternion(0,-0.1f,0,1)));
	points.Push(new Point(new Vector3(501.7f,107f,151f),new Quaternion(0,-0.1f,0,1)));
	points.Push(new Point(new Vector3(498.8f,107.5f,165.2f),new Quaternion(0,-0.1f,0,1)));
	points.Push(new Point(new Vector3(496.2f,108.3f,177.7f),new Quaternion(0,-0.1f,0,1)));
	points.Push(new Point(new Vector3(493.3f,109.2f,192f),new Quaternion(0,-0.1f,0,1)));
	// Indexes 40 to 69 run almost straight along +z, from z 204.6 to 582.5, with x held between
	// 484.3 and 491.2. The rotations approach (0, 0, 0, 1), the identity, which leaves Unity's
	// forward axis at +z. That matches the direction in which the positions advance.
	points.Push(new Point(new Vector3(491.2f,109.9f,204.6f),new Quaternion(0,0,-0.1f,1)));
	points.Push(new Point(new Vector3(489.6f,110.5f,217.2f),new Quaternion(0,0,-0.1f,1)));
	points.Push(new Point(new Vector3(488.2f,111f,229.9f),new Quaternion(0,0,-0.1f,1)));
	points.Push(new Point(new Vector3(487f,111.5f,242.7f),new Quaternion(0,0,0,1)));
	points.Push(new Point(new Vector3(486.3f,111.9f,257.1f),new Quaternion(0,0,-0.1f,1)));
	points.Push(new Point(new Vector3(486.3f,112.3f,269.9f),new Quaternion(0,0,-0.1f,1)));
	points.Push(new Point(new Vector3(486.6f,112.3f,282.7f),new Quaternion(0,0,-0.1f,1)));
	points.Push(new Point(new Vector3(487f,111.7f,295.5f),new Quaternion(0,0,0,1)));
	points.Push(new Point(new Vector3(487.4f,111.2f,308.4f),new Quaternion(0,0,0,1)));
	points.Push(new Point(new Vector3(487.9f,110.9f,321.4f),new Quaternion(0,0,0,1)));
	points.Push(new Point(new Vector3(488.3f,110.8f,334.4f),new Quaternion(0,0,0,1)));
	points.Push(new Point(new Vector3(488.7f,110.9f,349f),new Quaternion(0,0,0,1)));
	// Every rotation from index 47 to index 69 is exactly the identity (0,0,0,1), so these entries
	// differ only in position. Heights in that run stay between 108.9 and 111.7, and each step
	// adds about 12 to 14.6 to z.
	points.Push(new Point(new Vector3(488.6f,110.9f,362.1f),new Quaternion(0,0,0,1)));
	points.Push(new Point(new Vector3(488.3f,110.9f,375.1f),new Quaternion(0,0,0,1)));
	points.Push(new Point(new Vector3(487.8f,110.9f,388.1f),new Quaternion(0,0,0,1)));
	points.Push(new Point(new Vector3(487.2f,110.9f,401.1f),new Quaternion(0,0,0,1)));
	points.Push(new Point(new Vector3(486.6f,110.8f,414.1f),new Quaternion(0,0,0,1)));
	points.Push(new Point(new Vector3(485.9f,110.9f,427.2f),new Quaternion(0,0,0,1)));
	points.Push(new Point(new Vector3(485.2f,110.8f,440.2f),new Quaternion(0,0,0,1)));
	points.Push(new Point(new Vector3(484.6f,110.7f,453.3f),new Quaternion(0,0,0,1)));
	points.Push(new Point(new Vector3(484.3f,110.6f,466.4f),new Quaternion(0,0,0,1)));
	points.Push(new Point(new Vector3(484.3f,110.5f,479.5f),new Quaternion(0,0,0,1)));
	points.Push(new Point(new Vector3(484.5f,110.4f,492.6f),new Quaternion(0,0,0,1)));
	points.Push(new Point(new Vector3(484.7f,110.4f,505.6f),new Quaternion(0,0,0,1)));
	points.Push(new Point(new Vector3(485f,110.4f,518.7f),new Quaternion(0,0,0,1)));
	points.Push(new Point(new Vector3(485.3f,109.9f,531.8f),new Quaternion(0,0,0,1)));
	points.Push(new Point(new Vector3(485.6f,109.9f,544.9f),new Quaternion(0,0,0,1)));
	points.Push(new Point(new Vector3(486f,109.6f,558.4f),new Quaternion(0,0,0,1)));
	points.Push(new Point(new Vector3(486.4f,109.2f,570.4f),new Quaternion(0,0,0,1)));
	points.Push(new Point(new Vector3(486.6f,108.9f,582.5f),new Quaternion(0,0,0,1)));
	// Indexes 70 to 86 hold two rises and falls. Height climbs from 110.3 to 112.5, drops to
	// 108.4, climbs to 116.3 at index 82, then falls to 102.8 at index 86. The first rotation
	// component ranges from -0.2 to 0.3. It is positive at the entries just before y falls and
	// negative just before it rises.
	points.Push(new Point(new Vector3(487f,110.3f,595.2f),new Quaternion(-0.1f,0,-0.1f,1)));
	points.Push(new Point(new Vector3(487.3f,112f,607.8f),new Quaternion(0,0,-0.1f,1)));
	points.Push(new Point(new Vector3(487.5f,112.5f,620.4f),new Quaternion(0.1f,0,-0.1f,1)));
	points.Push(new Point(new Vector3(487.7f,111.9f,633f),new Quaternion(0.2f,0,-0.1f,1)));
	points.Push(new Point(new Vector3(487.9f,110.2f,645.5f),new Quaternion(0.3f,0,-0.1f,1)));
	points.Push(new Point(new Vector3(488f,108.8f,657.6f),new Quaternion(0.1f,0,0,1)));
	points.Push(new Point(new Vector3(488.3f,108.4f,669.8f),new Quaternion(0,0,0,1)));
	points.Push(new Point(new Vector3(488.6f,108.9f,682.2f),new Quaternion(0,0,0,1)));
	points.Push(new Point(new Vector3(488.9f,108.7f,694.7f),new Quaternion(0,0,0,1)));
	points.Push(new Point(new Vector3(489.2f,110.8f,707.2f),new Quaternion(-0.2f,-0.1f,-0.1f,1)));
	points.Push(new Point(new Vector3(488.7f,114.2f,719f),new Quaternion(-0.1f,-0.1f,-0.1f,1)));
	points.Push(new Point(new Vector3(488.1f,116.2f,731.9f),new Quaternion(0,-0.1f,-0.1f,1)));
	points.Push(new Point(new Vector3(487.5f,116.3f,745.1f),new Quaternion(0.1f,-0.1f,-0.1f,1)));
	points.Push(new Point(new Vector3(486.9f,114.8f,757.2f),new Quaternion(0.1f,-0.1f,-0.1f,1)));
	points.Push(new Point(new Vector3(486.2f,111.7f,769.3f),new Quaternion(0.2f,-0.1f,-0.1f,1)));
	points.Push(new Point(new Vector3(485.7f,107.3f,781f),new Quaternion(0.2f,-0.1f,-0.1f,1)));
	// From index 86 the heading swings away from +z. By index 104 the second rotation component
	// goes from -0.2 to -0.5. The x step grows from about -4 to -12 and the z step shrinks from
	// about +12 to +6, so x falls from 484.7 to 268.3 by index 110.
	points.Push(new Point(new Vector3(484.7f,102.8f,792.4f),new Quaternion(0,-0.2f,0,1)));
	points.Push(new Point(new Vector3(480.8f,103.4f,804.7f),new Quaternion(0,-0.3f,0,1)));
	points.Push(new Point(new Vector3(475.6f,103.8f,816f),new Quaternion(0,-0.4f,0,0.9f)));
	points.Push(new Point(new Vector3(467.8f,104.7f,826.3f),new Quaternion(0,-0.4f,0,0.9f)));
	points.Push(new Point(new Vector3(458.5f,105.7f,835.6f),new Quaternion(-0.1f,-0.4f,0,0.9f)));
	points.Push(new Point(new Vector3(449.4f,106.7f,844.2f),new Quaternion(0,-0.3f,0,0.9f)));
	points.Push(new Point(new Vector3(440.9f,107.7f,853.3f),new Quaternion(0,-0.3f,0,1)));
	points.Push(new Point(new Vector3(432.8f,108.2f,863.1f),new Quaternion(0,-0.3f,0,1)));
	points.Push(new Point(new Vector3(424.7f,108.3f,873.4f),new Quaternion(0,-0.3f,0,0.9f)));
	points.Push(new Point(new Vector3(417f,108.5f,882.7f),new Quaternion(0,-0.4f,-0.1f,0.9f)));
	points.Push(new Point(new Vector3(407.7f,108.6f,892.3f),new Quaternion(0,-0.4f,-0.1f,0.9f)));
	// Indexes 97 to 101 drop y from 107.9 to 94.3, by 1.9, 3.1, 4.2 and then 4.4. The first
	// rotation component is 0.1 or 0.2 during the drop and returns to 0 at the low point. Height
	// recovers to 95.8 at index 102.
	points.Push(new Point(new Vector3(399f,107.9f,900.9f),new Quaternion(0.1f,-0.4f,-0.1f,0.9f)));
	points.Push(new Point(new Vector3(390.2f,106f,909.5f),new Quaternion(0.1f,-0.4f,-0.1f,0.9f)));
	points.Push(new Point(new Vector3(381.4f,102.9f,918.2f),new Quaternion(0.2f,-0.4f,-0.1f,0.9f)));
	points.Push(new Point(new Vector3(372.6f,98.7f,926.8f),new Quaternion(0.2f,-0.4f,-0.1f,0.9f)));
	points.Push(new Point(new Vector3(363.9f,94.3f,935.2f),new Quaternion(0,-0.4f,0,0.9f)));
	points.Push(new Point(new Vector3(355.2f,95.8f,944f),new Quaternion(0,-0.4f,0,0.9f)));
	points.Push(new Point(new Vector3(345.7f,96.8f,953f),new Quaternion(0,-0.4f,0,0.9f)));
	points.Push(new Point(new Vector3(336f,96.8f,961.9f),new Quaternion(0,-0.5f,0,0.9f)));
	points.Push(new Point(new Vector3(325.7f,96.6f,970.1f),new Quaternion(0,-0.5f,0,0.9f)));
	points.Push(new Point(new Vector3(314.9f,96.4f,977.3f),new Quaternion(0,-0.5f,0,0.9f)));
	points.Push(new Point(new Vector3(303.7f,96.4f,983.9f),new Quaternion(0,-0.5f,0,0.8f)));
	points.Push(new Point(new Vector3(292.2f,95.7f,990.1f),new Quaternion(0,-0.5f,0,0.8f)));
	points.Push(new Point(new Vector3(280.3f,94.6f,996.2f),new Quaternion(0,-0.5f,0,0.8f)));
	points.Push(new Point(new Vector3(268.3f,94.5f,1002.1f),new Quaternion(0,-0.5f,0,0.8f)));
	// Indexes 111 to 131 continue toward -x with the second rotation component at -0.6 to -0.7.
	// The z gain per step shrinks from about 5.6 to about 1.2. By index 131 the points run nearly
	// along -x at z near 1054.
	points.Push(new Point(new Vector3(256.1f,95.9f,1007.7f),new Quaternion(-0.1f,-0.6f,0,0.8f)));
	points.Push(new Point(new Vector3(243.7f,96.8f,1012.8f),new Quaternion(0,-0.6f,0,0.8f)));
	points.Push(new Point(new Vector3(231.2f,97.4f,1017.4f),new Quaternion(0,-0.6f,-0.1f,0.8f)));
	points.Push(new Point(new Vector3(218.6f,98.5f,1021f),new Quaternion(0,-0.6f,0,0.8f)));
	points.Push(new Point(new Vector3(206f,98.9f,1024.5f),new Quaternion(0,-0.6f,-0.1f,0.8f)));
	points.Push(new Point(new Vector3(193.3f,99.2f,1027.7f),new Quaternion(0,-0.7f,0,0.8f)));
	points.Push(new Point(new Vector3(180.5f,98.9f,1030.4f),new Quaternion(0,-0.7f,0,0.8f)));
	points.Push(new Point(new Vector3(167.7f,97.9f,1033f),new Quaternion(0,-0.7f,0,0.8f)));
	points.Push(new Point(new Vector3(154.8f,96.7f,1035.3f),new Quaternion(0,-0.7f,0,0.7f)));
	points.Push(new Point(new Vector3(141.8f,95.6f,1037f),new Quaternion(0.1f,-0.7f,0,0.7f)));
	points.Push(new Point(new Vector3(128.7f,94.5f,1038.5f),new Quaternion(0.1f,-0.7f,0,0.7f)));
	points.Push(new Point(new Vector3(115.6f,93.7f,1040f),new Quaternion(0,-0.7f,-0.1f,0.7f)));
	// Indexes 123 and 124 have a third rotation component of -0.2 while y climbs from 95.6 to
	// 98.5. Indexes 132 to 135 reach -0.3 to -0.5 in that component, with the first at 0.1 or 0.2.
	// These entries are mixed in with level ones and keep the usual spacing of about 12 to 13
	// units.
	points.Push(new Point(new Vector3(102.9f,95.6f,1041.5f),new Quaternion(0,-0.7f,-0.2f,0.7f)));
	points.Push(new Point(new Vector3(90.4f,98.5f,1043.1f),new Quaternion(0,-0.7f,-0.2f,0.7f)));
	points.Push(new Point(new Vector3(77.9f,100.4f,1044.8f),new Quaternion(0,-0.6f,-0.1f,0.7f)));
	points.Push(new Point(new Vector3(65.4f,101.1f,1046.4f),new Quaternion(0,-0.6f,-0.1f,0.8f)));
	points.Push(new Point(new Vector3(52.9f,100.7f,1048.1f),new Quaternion(0,-0.6f,-0.1f,0.8f)));
	points.Push(new Point(new Vector3(40.3f,99.1f,1049.8f),new Quaternion(0,-0.6f,-0.1f,0.8f)));
	points.Push(new Point(new Vector3(27.8f,96.4f,1051.4f),new Quaternion(0,-0.6f,-0.1f,0.8f)));
	points.Push(new Point(new Vector3(15.9f,96.2f,1053.4f),new Quaternion(0,-0.7f,-0.1f,0.7f)));
	points.Push(new Point(new Vector3(3.6f,98.1f,1054.6f),new Quaternion(0.1f,-0.8f,-0.2f,0.6f)));
	points.Push(new Point(new Vector3(-8.6f,99.7f,1054.8f),new Quaternion(0.1f,-0.8f,-0.3f,0.5f)));
	points.Push(new Point(new Vector3(-21.7f,99.9f,1055.2f),new Quaternion(0.1f,-0.7f,-0.4f,0.5f)));
	points.Push(new Point(new Vector3(-34.6f,98.6f,1055.6f),new Quaternion(0.2f,-0.7f,-0.5f,0.6f)));
	points.Push(new Point(new Vector3(-47.9f,96.3f,1055.8f),new Quaternion(0.1f,-0.6f,-0.4f,0.6f)));
	points.Push(new Point(new Vector3(-59.9f,95.4f,1055.7f),new Quaternion(0,-0.7f,-0.2f,0.7f)));
	// Around indexes 138 to 141 the second rotation component reaches -0.9 to -1 and the fourth
	// falls to 0.3. The steps turn from mostly -x to -x and -z together. From here z decreases,
	// from 1052.6 at index 138 to 1031.2 at index 141.
	points.Push(new Point(new Vector3(-72.6f,95.3f,1054.9f),new Quaternion(0,-0.8f,0,0.6f)));
	points.Push(new Point(new Vector3(-84.9f,95.3f,1052.6f),new Quaternion(0,-0.9f,0,0.5f)));
	points.Push(new Point(new Vector3(-96.7f,95.5f,1047.4f),new Quaternion(0,-1f,0,0.3f)));
	points.Push(new Point(new Vector3(-107.3f,95.6f,1039.6f),new Quaternion(0,-0.9f,0,0.3f)));
	points.Push(new Point(new Vector3(-116f,95.6f,1031.2f),new Quaternion(0,-0.9f,0,0.3f)));
	points.Push(new Point(new Vector3(-124.6f,95.7f,1022.1f),new Quaternion(0,-0.9f,0,0.4f)));
	points.Push(new Point(new Vector3(-133.8f,95.7f,1013f),new Quaternion(0,-0.9f,0,0.4f)));
	points.Push(new Point(new Vector3(-144.8f,95.9f,1003.5f),new Quaternion(0,-0.9f,0,0.5f)));
	points.Push(new Point(new Vector3(-155.1f,95.6f,995f),new Quaternion(0,-0.9f,0,0.4f)));
	// Indexes 146 to 201 run toward -x and -z together. Over that run x falls from -165.8 to
	// -561.8 and z from 986.2 to 395.7. The second rotation component stays at -0.9 or -1 and the
	// fourth at 0.2 to 0.4. Height stays between about 93.2 and 103.6.
	points.Push(new Point(new Vector3(-165.8f,95.9f,986.2f),new Quaternion(0,-0.9f,-0.1f,0.3f)));
	points.Push(new Point(new Vector3(-174.9f,98f,976f),new Quaternion(0.1f,-1f,-0.1f,0.3f)));
	points.Push(new Point(new Vector3(-183.7f,100.3f,964.3f),new Quaternion(0,-0.9f,-0.1f,0.3f)));
	points.Push(new Point(new Vector3(-191.8f,101.3f,953.3f),new Quaternion(0,-0.9f,0,0.4f)));
	points.Push(new Point(new Vector3(-200.6f,100.9f,941.9f),new Quaternion(0.1f,-0.9f,0,0.4f)));
	points.Push(new Point(new Vector3(-210.1f,101.8f,932.9f),new Quaternion(0.1f,-0.9f,-0.1f,0.4f)));
	points.Push(new Point(new Vector3(-220.3f,102.9f,924.6f),new Quaternion(0,-0.9f,0,0.4f)));
	points.Push(new Point(new Vector3(-230.6f,102.9f,916.2f),new Quaternion(-0.1f,-0.9f,0,0.4f)));
	points.Push(new Point(new Vector3(-240.9f,101.9f,907.7f),new Quaternion(-0.1f,-1f,0,0.3f)));
	points.Push(new Point(new Vector3(-250f,101.3f,898.3f),new Quaternion(0,-1f,0,0.3f)));
	points.Push(new Point(new Vector3(-257.6f,101.8f,888f),new Quaternion(0,-1f,0,0.2f)));
	points.Push(new Point(new Vector3(-264.1f,102.9f,877.2f),new Quaternion(-0.1f,-1f,0,0.2f)));
	points.Push(new Point(new Vector3(-270.1f,103.6f,865.9f),new Quaternion(-0.1f,-1f,0,0.2f)));
	// Around index 159 the third rotation component becomes positive (0.1) for several entries.
	// Every component is a literal passed straight to the Point constructor. Nothing in this class
	// blends, smooths or rescales the rotations of neighbouring entries.
	points.Push(new Point(new Vector3(-277f,103f,853f),new Quaternion(-0.1f,-1f,0.1f,0.2f)));
	points.Push(new Point(new Vector3(-282.8f,101.6f,842.5f),new Quaternion(0,-1f,0.1f,0.3f)));
	points.Push(new Point(new Vector3(-288.9f,100.4f,831.5f),new Quaternion(0,-1f,0,0.3f)));
	points.Push(new Point(new Vector3(-295.2f,99.7f,820.5f),new Quaternion(0,-1f,0.1f,0.3f)));
	points.Push(new Point(new Vector3(-301.4f,98.3f,809.8f),new Quaternion(0,-1f,0.1f,0.3f)));
	points.Push(new Point(new Vector3(-307.7f,96.9f,799.1f),new Quaternion(0,-1f,0,0.3f)));
	points.Push(new Point(new Vector3(-313.9f,95.8f,788.5f),new Quaternion(0,-1f,0,0.3f)));
	points.Push(new Point(new Vector3(-321f,95.2f,776.4f),new Quaternion(0,-1f,0,0.3f)));
	points.Push(new Point(new Vector3(-327.1f,95.9f,766f),new Quaternion(-0.1f,-1f,-0.1f,0.3f)));
	points.Push(new Point(new Vector3(-333.2f,97.5f,755.6f),new Quaternion(0,-1f,0,0.3f)));
	points.Push(new Point(new Vector3(-340.2f,98.2f,743.8f),new Quaternion(0.1f,-1f,0,0.3f)));
	points.Push(new Point(new Vector3(-346.4f,97.9f,733.5f),new Quaternion(0.1f,-0.9f,0.1f,0.3f)));
	points.Push(new Point(new Vector3(-353.4f,96.5f,721.7f),new Quaternion(0.2f,-0.9f,0.2f,0.3f)));
	points.Push(new Point(new Vector3(-359.3f,94.9f,711.3f),new Quaternion(0,-1f,0.1f,0.3f)));
	points.Push(new Point(new Vector3(-365.5f,93.7f,700.9f),new Quaternion(0,-1f,0,0.3f)));
	points.Push(new Point(new Vector3(-371.6f,93.2f,690.5f),new Quaternion(0,-1f,0,0.3f)));
	points.Push(new Point(new Vector3(-379.5f,93.8f,677.3f),new Quaternion(0,-1f,0,0.3f)));
	points.Push(new Point(new Vector3(-386.7f,94.2f,665.7f),new Quaternion(0,-0.9f,0,0.3f)));
	points.Push(new Point(new Vector3(-394.1f,94.4f,654.5f),new Quaternion(0,-0.9f,0,0.3f)));
	points.Push(new Point(new Vector3(-401.8f,94.5f,643.5f),new Quaternion(0,-0.9f,0,0.3f)));
	points.Push(new Point(new Vector3(-409.5f,94.4f,632.7f),new Quaternion(0,-0.9f,0,0.3f)));
	points.Push(new Point(new Vector3(-417.3f,94.4f,621.9f),new Quaternion(0,-0.9f,0,0.3f)));
	points.Push(new Point(new Vector3(-425.1f,94.5f,611.1f),new Quaternion(0,-0.9f,0,0.3f)));
	points.Push(new Point(new Vector3(-432.8f,94.6f,600.4f),new Quaternion(0,-1f,0,0.3f)));
	points.Push(new Point(new Vector3(-440.5f,95.1f,589.6f),new Quaternion(0,-1f,0,0.3f)));
	points.Push(new Point(new Vector3(-447.8f,95.5f,578.7f),new Quaternion(0,-1f,0,0.3f)));
	points.Push(new Point(new Vector3(-455.1f,95.6f,567.8f),new Quaternion(0,-1f,0,0.3f)));
	points.Push(new Point(new Vector3(-462.3f,95.9f,556.9f),new Quaternion(0,-1f,-0.1f,0.3f)));
	// Indexes 186 to 200 show repeated height changes of one to two units per step. For example, y
	// goes 95.9, 97.6, 99.7, 100.6 over indexes 186 to 189, falls to 96.3 at index 195 and climbs
	// to 98.7 at index 198. The first rotation component reaches 0.4 at indexes 199 and 200.
	points.Push(new Point(new Vector3(-469.3f,97.6f,546.1f),new Quaternion(0.1f,-1f,-0.1f,0.2f)));
	points.Push(new Point(new Vector3(-475.9f,99.7f,535.1f),new Quaternion(0.1f,-1f,-0.1f,0.2f)));
	points.Push(new Point(new Vector3(-482.5f,100.6f,524.1f),new Quaternion(0.2f,-1f,0,0.3f)));
	points.Push(new Point(new Vector3(-489.2f,100.6f,512.7f),new Quaternion(0.1f,-1f,0,0.3f)));
	points.Push(new Point(new Vector3(-496.7f,100.6f,501.2f),new Quaternion(0.2f,-0.9f,-0.1f,0.3f)));
	points.Push(new Point(new Vector3(-503.5f,100.6f,491f),new Quaternion(0.2f,-0.9f,0,0.3f)));
	points.Push(new Point(new Vector3(-510.4f,99.6f,480.8f),new Quaternion(0.3f,-0.9f,0.1f,0.3f)));
	points.Push(new Point(new Vector3(-517.2f,97.8f,470.5f),new Quaternion(0.3f,-0.9f,0.1f,0.2f)));
	points.Push(new Point(new Vector3(-524.1f,96.3f,459.7f),new Quaternion(0.1f,-1f,0,0.2f)));
	points.Push(new Point(new Vector3(-530.5f,96.7f,449.3f),new Quaternion(0.1f,-1f,-0.1f,0.2f)));
	points.Push(new Point(new Vector3(-537.4f,98.2f,437.6f),new Quaternion(0.2f,-0.9f,-0.1f,0.2f)));
	points.Push(new Point(new Vector3(-543.5f,98.7f,427.2f),new Quaternion(0.3f,-0.9f,-0.1f,0.3f)));
	points.Push(new Point(new Vector3(-549.6f,98.3f,416.7f),new Quaternion(0.4f,-0.9f,-0.1f,0.3f)));
	points.Push(new Point(new Vector3(-555.7f,97f,406.3f),new Quaternion(0.4f,-0.9f,-0.1f,0.3f)));
	points.Push(new Point(new Vector3(-561.8f,95.2f,395.7f),new Quaternion(0.3f,-0.9f,-0.1f,0.3f)));
	// Indexes 202 to 235 are nearly level, at y 94.0 to 95.5. The fourth rotation component drops
	// from 0.3 to 0.1 from index 218 onward. That matches the steps turning from about -7 x and
	// -10.6 z to about -3.9 x and -12.5 z, so the run bends toward -z.
	points.Push(new Point(new Vector3(-568.4f,94f,384.5f),new Quaternion(0,-1f,0,0.3f)));
	points.Push(new Point(new Vector3(-575.6f,94.7f,373.9f),new Quaternion(0,-1f,0,0.3f)));
	points.Push(new Point(new Vector3(-582.8f,95.4f,363.6f),new Quaternion(0,-1f,0,0.3f)));
	points.Push(new Point(new Vector3(-589.9f,95.5f,353.3f),new Quaternion(0,-1f,0,0.3f)));
	points.Push(new Point(new Vector3(-596.7f,95.5f,343f),new Quaternion(0,-1f,0,0.2f)));
	points.Push(new Point(new Vector3(-603.1f,95.3f,332.6f),new Quaternion(0,-1f,0,0.2f)));
	points.Push(new Point(new Vector3(-609.2f,94.9f,322.2f),new Quaternion(0,-1f,0,0.2f)));
	points.Push(new Point(new Vector3(-615.8f,94.9f,310.2f),new Quaternion(0,-1f,0,0.2f)));
	points.Push(new Point(new Vector3(-622.2f,94.7f,298.2f),new Quaternion(0,-1f,0,0.2f)));
	points.Push(new Point(new Vector3(-628.1f,94.6f,286f),new Quaternion(0,-1f,0,0.2f)));
	points.Push(new Point(new Vector3(-633.3f,94.7f,273.7f),new Quaternion(0,-1f,0,0.2f)));
	points.Push(new Point(new Vector3(-638.4f,94.6f,261.3f),new Quaternion(0,-1f,0,0.2f)));
	points.Push(new Point(new Vector3(-643.2f,94.7f,249f),new Quaternion(0,-1f,0,0.2f)));
	points.Push(new Point(new Vector3(-648.1f,94.6f,236.6f),new Quaternion(0,-1f,0,0.2f)));
	points.Push(new Point(new Vector3(-652.9f,94.6f,224.3f),new Quaternion(0,-1f,0,0.2f)));
	points.Push(new Point(new Vector3(-657.7f,94.6f,212f),new Quaternion(0,-1f,0,0.2f)));
	points.Push(new Point(new Vector3(-662.4f,94.5f,199.6f),new Quaternion(0,-1f,0,0.1f)));
	points.Push(new Point(new Vector3(-666.7f,94.6f,187.2f),new Quaternion(0,-1f,0,0.1f)));
	points.Push(new Point(new Vector3(-670.8f,94.8f,174.7f),new Quaternion(0,-1f,0,0.1f)));
	points.Push(new Point(new Vector3(-674.8f,94.7f,162.2f),new Quaternion(0,-1f,0,0.1f)));
	points.Push(new Point(new Vector3(-678.8f,94.7f,149.6f),new Quaternion(0,-1f,0,0.1f)));
	points.Push(new Point(new Vector3(-682.7f,94.8f,137.1f),new Quaternion(0,-1f,0,0.1f)));
	points.Push(new Point(new Vector3(-686.5f,94.9f,124.6f),new Quaternion(0,-1f,0,0.1f)));
	points.Push(new Point(new Vector3(-690.3f,94.8f,112f),new Quaternion(0,-1f,0,0.1f)));
	points.Push(new Point(new Vector3(-694.1f,94.6f,99.5f),new Quaternion(0,-1f,0,0.1f)));
	points.Push(new Point(new Vector3(-697.9f,94.6f,86.9f),new Quaternion(0,-1f,0,0.1f)));
	points.Push(new Point(new Vector3(-701.6f,94.6f,74.3f),new Quaternion(0,-1f,0,0.2f)));
	points.Push(new Point(new Vector3(-705.6f,94.4f,61.8f),new Quaternion(0,-1f,0,0.2f)));
	points.Push(new Point(new Vector3(-710.1f,94.7f,49.5f),new Quaternion(0,-1f,0,0.2f)));
	points.Push(new Point(new Vector3(-714.8f,94.7f,37.3f),new Quaternion(0,-1f,0,0.2f)));
	points.Push(new Point(new Vector3(-719.5f,94.6f,25.1f),new Quaternion(0,-1f,0,0.2f)));
	points.Push(new Point(new Vector3(-724.4f,94.6f,13f),new Quaternion(0,-1f,0,0.2f)));
	points.Push(new Point(new Vector3(-729.2f,94.6f,0.8f),new Quaternion(0,-1f,0,0.2f)));
	points.Push(new Point(new Vector3(-734.1f,94.6f,-11.3f),new Quaternion(0,-1f,0,0.2f)));
	// From index 236 the x steps lengthen again, to about -6 to -8.6 per entry, with z steps of
	// about -10 to -12. The fourth component returns to 0.3 or 0.4. Heights stay between 94.6 and
	// 98.2 through index 253.
	points.Push(new Point(new Vector3(-739.4f,94.6f,-23.5f),new Quaternion(0,-1f,0,0.3f)));
	points.Push(new Point(new Vector3(-745.5f,94.6f,-35.2f),new Quaternion(0,-0.9f,0,0.3f)));
	points.Push(new Point(new Vector3(-752.4f,94.6f,-46f),new Quaternion(0,-0.9f,0,0.3f)));
	points.Push(new Point(new Vector3(-759.9f,94.6f,-56.3f),new Quaternion(0,-0.9f,0,0.3f)));
	points.Push(new Point(new Vector3(-767.8f,94.6f,-66.4f),new Quaternion(0,-0.9f,0,0.3f)));
	points.Push(new Point(new Vector3(-775.9f,94.7f,-76.3f),new Quaternion(0,-0.9f,0,0.4f)));
	points.Push(new Point(new Vector3(-784.1f,94.9f,-86.2f),new Quaternion(-0.1f,-0.9f,0,0.3f)));
	points.Push(new Point(new Vector3(-792.3f,96f,-96.1f),new Quaternion(-0.1f,-0.9f,0,0.3f)));
	points.Push(new Point(new Vector3(-800.5f,97.2f,-106f),new Quaternion(-0.1f,-0.9f,0,0.3f)));
	points.Push(new Point(new Vector3(-809.1f,97.6f,-116.1f),new Quaternion(0,-0.9f,0,0.3f)));
	points.Push(new Point(new Vector3(-817.6f,97.7f,-126.3f),new Quaternion(0,-0.9f,0,0.3f)));
	points.Push(new Point(new Vector3(-826.2f,97.8f,-136.4f),new Quaternion(0,-0.9f,0,0.3f)));
	points.Push(new Point(new Vector3(-834.8f,98.2f,-146.4f),new Quaternion(0,-0.9f,0,0.4f)));
	points.Push(new Point(new Vector3(-843.3f,98f,-156.4f),new Quaternion(0,-0.9f,0,0.4f)));
	points.Push(new Point(new Vector3(-851.9f,97.6f,-166.4f),new Quaternion(0,-0.9f,0,0.4f)));
	points.Push(new Point(new Vector3(-860.5f,97.5f,-176.4f),new Quaternion(0,-0.9f,0,0.3f)));
	points.Push(new Point(new Vector3(-869f,97.4f,-186.7f),new Quaternion(0,-1f,0,0.3f)));
	points.Push(new Point(new Vector3(-876.9f,96.7f,-197.2f),new Quaternion(0,-1f,0,0.3f)));
	// Indexes 254 to 260 are the steepest descent in the non-test set. Height goes 94.9, 92.3,
	// 88.9, 84.5, 79.3, 73.2, 66.3, so each drop is larger than the one before, from 2.6 up to
	// 6.9. The first rotation component rises from 0.1 to 0.3 over the same entries.
	points.Push(new Point(new Vector3(-884.8f,94.9f,-208.1f),new Quaternion(0.1f,-1f,0,0.3f)));
	points.Push(new Point(new Vector3(-891.8f,92.3f,-217.6f),new Quaternion(0.1f,-1f,0.1f,0.3f)));
	points.Push(new Point(new Vector3(-898.7f,88.9f,-227.1f),new Quaternion(0.2f,-1f,0.1f,0.2f)));
	points.Push(new Point(new Vector3(-905.7f,84.5f,-236.8f),new Quaternion(0.2f,-1f,0.1f,0.2f)));
	points.Push(new Point(new Vector3(-912.7f,79.3f,-246.5f),new Quaternion(0.2f,-1f,0.1f,0.2f)));
	points.Push(new Point(new Vector3(-919.7f,73.2f,-256.1f),new Quaternion(0.2f,-1f,0.1f,0.1f)));
	points.Push(new Point(new Vector3(-926.6f,66.3f,-265.7f),new Quaternion(0.3f,-1f,0.1f,0.1f)));
	// At index 261 the fourth component turns negative. A quaternion q and its negation -q give
	// the same rotation, so the next entry's (0, -1, 0, -0.2) equals (0, 1, 0, 0.2). The sign
	// change therefore does not reverse direction. The positions show the heading still turning,
	// as x steps go -4.2, -0.5, +0.9, +3.4 across indexes 260 to 264.
	points.Push(new Point(new Vector3(-930.8f,64.6f,-277.6f),new Quaternion(-0.1f,-1f,0,-0.1f)));
	points.Push(new Point(new Vector3(-931.3f,65.2f,-290.1f),new Quaternion(0,-1f,0,-0.2f)));
	points.Push(new Point(new Vector3(-930.4f,64.7f,-302.8f),new Quaternion(0,-1f,0,-0.2f)));
	points.Push(new Point(new Vector3(-927f,65f,-315.5f),new Quaternion(0,-1f,0,-0.1f)));
	points.Push(new Point(new Vector3(-923.9f,65.4f,-327.9f),new Quaternion(0,-1f,0,0)));
	points.Push(new Point(new Vector3(-922.5f,65.6f,-340.3f),new Quaternion(0,-1f,0,0.1f)));
	points.Push(new Point(new Vector3(-922.6f,65.7f,-352.8f),new Quaternion(0,-1f,0,0)));
	points.Push(new Point(new Vector3(-923f,65.7f,-366f),new Quaternion(0,-1f,0,-0.1f)));
	points.Push(new Point(new Vector3(-922.4f,65.6f,-379f),new Quaternion(0,-1f,0,-0.1f)));
	points.Push(new Point(new Vector3(-920.9f,65.5f,-392.1f),new Quaternion(0,-1f,0,-0.1f)));
	points.Push(new Point(new Vector3(-918.8f,65.3f,-405.4f),new Quaternion(0,-1f,0,-0.1f)));
	// Indexes 261 to 283 stay at y 62.1 to 65.7 while x rises from -930.8 to -864.6 and z falls
	// from -277.6 to -547.7. The fourth component moves from -0.1 to -0.3 as the x steps lengthen
	// from under 1 to about 6.4.
	points.Push(new Point(new Vector3(-916.5f,65.2f,-417.4f),new Quaternion(0,-1f,0,-0.2f)));
	points.Push(new Point(new Vector3(-913.5f,65.2f,-429.2f),new Quaternion(0,-1f,0,-0.2f)));
	points.Push(new Point(new Vector3(-910.1f,65f,-441.1f),new Quaternion(0,-1f,0,-0.2f)));
	points.Push(new Point(new Vector3(-906.5f,63.7f,-453f),new Quaternion(0,-1f,0.1f,-0.2f)));
	points.Push(new Point(new Vector3(-902.8f,62.1f,-464.8f),new Quaternion(0,-1f,0,-0.2f)));
	points.Push(new Point(new Vector3(-898.1f,62.7f,-476.3f),new Quaternion(0,-1f,0,-0.2f)));
	points.Push(new Point(new Vector3(-893.2f,62.9f,-488f),new Quaternion(0,-1f,0,-0.2f)));
	points.Push(new Point(new Vector3(-887.9f,62.6f,-500.2f),new Quaternion(0,-1f,0,-0.2f)));
	points.Push(new Point(new Vector3(-882.6f,62.7f,-512.4f),new Quaternion(0,-1f,0,-0.2f)));
	points.Push(new Point(new Vector3(-877.1f,62.7f,-524.5f),new Quaternion(0,-1f,0,-0.3f)));
	points.Push(new Point(new Vector3(-871f,62.6f,-536.2f),new Quaternion(0,-1f,0,-0.3f)));
	points.Push(new Point(new Vector3(-864.6f,62.7f,-547.7f),new Quaternion(0,-1f,0,-0.3f)));
	points.Push(new Point(new Vector3(-857.5f,62.7f,-558.8f),new Quaternion(0,-0.9f,0,-0.3f)));
	points.Push(new Point(new Vector3(-849.8f,62.7f,-569.4f),new Quaternion(0,-0.9f,0,-0.4f)));
	points.Push(new Point(new Vector3(-841f,62.7f,-579.4f),new Quaternion(0,-0.9f,0,-0.5f)));
	// Indexes 284 to 297 bend from -z toward +x. The second component goes from -0.9 to -0.5 while
	// the fourth goes from -0.3 to -0.9. Z stops falling at -610.5 at index 296, and x climbs by
	// about 12 to 14.4 per step.
	points.Push(new Point(new Vector3(-831.3f,62.7f,-587.7f),new Quaternion(0,-0.8f,0,-0.6f)));
	points.Push(new Point(new Vector3(-820.2f,62.7f,-594.3f),new Quaternion(0,-0.7f,0,-0.7f)));
	points.Push(new Point(new Vector3(-807.7f,62.7f,-598.7f),new Quaternion(0,-0.7f,0,-0.8f)));
	points.Push(new Point(new Vector3(-793.7f,62.7f,-600.6f),new Quaternion(0,-0.7f,0,-0.7f)));
	points.Push(new Point(new Vector3(-780.7f,62.8f,-601.8f),new Quaternion(0,-0.8f,0,-0.6f)));
	points.Push(new Point(new Vector3(-766.3f,62.9f,-603.8f),new Quaternion(0,-0.8f,0,-0.6f)));
	points.Push(new Point(new Vector3(-753.1f,62.9f,-606f),new Quaternion(0,-0.8f,0,-0.6f)));
	points.Push(new Point(new Vector3(-739.6f,62.8f,-608.4f),new Quaternion(0,-0.8f,0,-0.7f)));
	points.Push(new Point(new Vector3(-727.1f,62.7f,-610.2f),new Quaternion(0,-0.7f,0,-0.7f)));
	points.Push(new Point(new Vector3(-714.4f,62.7f,-610.5f),new Quaternion(0,-0.6f,0,-0.8f)));
	points.Push(new Point(new Vector3(-702.2f,62.7f,-608.6f),new Quaternion(0,-0.5f,0,-0.9f)));
	// Index 298 has rotation (0.1, -0.2, 0, -1), one step after (0, -0.5, 0, -0.9). A 0.3 jump in
	// the second component is large for this stretch. The positions turn with it: the step into
	// this entry is +13.2 x and +6.2 z, and the next is +8.6 x and +8.8 z.
	points.Push(new Point(new Vector3(-689f,63.4f,-602.4f),new Quaternion(0.1f,-0.2f,0,-1f)));
	points.Push(new Point(new Vector3(-680.4f,64.7f,-593.6f),new Quaternion(0,-0.2f,0,-1f)));
	// At indexes 299 and 300 the steps lean toward +z, with z gains of 9.4 and 8.3. By index 302 x
	// dominates again, at +11.6 x and +4.9 z. Over the same entries the second component swings
	// back from -0.2 to -0.6.
	points.Push(new Point(new Vector3(-672.1f,64.2f,-584.2f),new Quaternion(0,-0.4f,0.1f,-0.9f)));
	points.Push(new Point(new Vector3(-662.9f,63.2f,-575.9f),new Quaternion(0,-0.6f,0.1f,-0.8f)));
	points.Push(new Point(new Vector3(-651.3f,63.2f,-571f),new Quaternion(0,-0.6f,0,-0.8f)));
	points.Push(new Point(new Vector3(-637.6f,64.6f,-566.6f),new Quaternion(0,-0.6f,-0.1f,-0.8f)));
	points.Push(new Point(new Vector3(-626.2f,66.2f,-562.2f),new Quaternion(-0.1f,-0.5f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(-614.8f,66.6f,-556.9f),new Quaternion(-0.1f,-0.4f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(-603.4f,66.5f,-549.2f),new Quaternion(-0.1f,-0.4f,-0.2f,-0.9f)));
	points.Push(new Point(new Vector3(-593.2f,66.7f,-539.6f),new Quaternion(0,-0.4f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(-584.2f,66.9f,-530.1f),new Quaternion(0,-0.4f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(-574.7f,66f,-520.5f),new Quaternion(0,-0.5f,0,-0.9f)));
	points.Push(new Point(new Vector3(-564.5f,65.2f,-511.8f),new Quaternion(0,-0.5f,0,-0.9f)));
	points.Push(new Point(new Vector3(-553.5f,65.4f,-504.2f),new Quaternion(0,-0.5f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(-543.3f,66.4f,-497.8f),new Quaternion(0,-0.5f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(-532.8f,67.4f,-491.7f),new Quaternion(0.1f,-0.5f,0,-0.9f)));
	points.Push(new Point(new Vector3(-522.3f,68.5f,-485.6f),new Quaternion(0.1f,-0.5f,0,-0.9f)));
	points.Push(new Point(new Vector3(-512f,70.5f,-479.7f),new Quaternion(0.1f,-0.5f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(-501.6f,73f,-473.7f),new Quaternion(0.1f,-0.5f,-0.1f,-0.9f)));
	// Indexes 306 to 332 climb steadily, from y 66.5 to 102.8, with the first rotation component
	// at 0.1 for most entries. Each step raises x by about 9 to 11 and z by about 6 to 10.
	points.Push(new Point(new Vector3(-491.2f,74.6f,-467.7f),new Quaternion(0.1f,-0.5f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(-480.8f,75.9f,-461.6f),new Quaternion(0,-0.5f,0,-0.9f)));
	points.Push(new Point(new Vector3(-469.4f,77.6f,-454.3f),new Quaternion(0.1f,-0.4f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(-459.8f,79.6f,-447.3f),new Quaternion(0.1f,-0.4f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(-450.3f,81.6f,-440.1f),new Quaternion(0,-0.4f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(-440.2f,82.9f,-432.4f),new Quaternion(0.1f,-0.4f,0,-0.9f)));
	points.Push(new Point(new Vector3(-430.2f,84.8f,-424.6f),new Quaternion(0.1f,-0.4f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(-420.4f,87.2f,-416.8f),new Quaternion(0.1f,-0.4f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(-409.5f,89.9f,-408.2f),new Quaternion(0.1f,-0.4f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(-399.3f,93.5f,-399.5f),new Quaternion(0.1f,-0.4f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(-390.5f,96.9f,-391.7f),new Quaternion(0.1f,-0.4f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(-381.7f,99.6f,-383.9f),new Quaternion(0.1f,-0.4f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(-370.7f,101.5f,-374f),new Quaternion(0,-0.4f,0,-0.9f)));
	points.Push(new Point(new Vector3(-360.8f,101.8f,-365.1f),new Quaternion(0,-0.4f,0,-0.9f)));
	points.Push(new Point(new Vector3(-351.2f,102.7f,-356.4f),new Quaternion(0,-0.4f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(-341.9f,102.8f,-348.1f),new Quaternion(-0.1f,-0.4f,0,-0.9f)));
	points.Push(new Point(new Vector3(-330.3f,102f,-338.3f),new Quaternion(0,-0.5f,0,-0.9f)));
	points.Push(new Point(new Vector3(-320.8f,100.9f,-330.5f),new Quaternion(0,-0.5f,0,-0.9f)));
	// Indexes 335 to 348 climb faster, from y 102.9 to 157.1. The largest single rise is 6.6, from
	// index 335 to 336. The first rotation component is 0.2 in the steepest part and drops to 0 as
	// the climb eases. X rises about 9 to 11 per step and z about 6 to 8.4.
	points.Push(new Point(new Vector3(-310.7f,102.9f,-323.1f),new Quaternion(0.2f,-0.5f,-0.1f,-0.8f)));
	points.Push(new Point(new Vector3(-301.4f,109.5f,-317.2f),new Quaternion(0.2f,-0.5f,-0.2f,-0.8f)));
	points.Push(new Point(new Vector3(-290.8f,115.8f,-310.6f),new Quaternion(0.2f,-0.5f,-0.2f,-0.8f)));
	points.Push(new Point(new Vector3(-281f,120.4f,-304.6f),new Quaternion(0.2f,-0.5f,-0.1f,-0.8f)));
	points.Push(new Point(new Vector3(-271.8f,126.2f,-298.5f),new Quaternion(0.2f,-0.5f,-0.2f,-0.8f)));
	points.Push(new Point(new Vector3(-262.6f,132f,-292.4f),new Quaternion(0.2f,-0.5f,-0.2f,-0.8f)));
	points.Push(new Point(new Vector3(-253.4f,137.5f,-286f),new Quaternion(0.2f,-0.5f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(-243.1f,142f,-279f),new Quaternion(0.2f,-0.5f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(-233.1f,146f,-272f),new Quaternion(0.1f,-0.5f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(-223.2f,149.8f,-265f),new Quaternion(0.1f,-0.5f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(-213f,152.7f,-257.7f),new Quaternion(0,-0.5f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(-201.2f,154.4f,-249.3f),new Quaternion(0,-0.5f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(-189.8f,156.1f,-242.1f),new Quaternion(0,-0.6f,-0.1f,-0.8f)));
	points.Push(new Point(new Vector3(-177.2f,157.1f,-235.7f),new Quaternion(0,-0.7f,0,-0.7f)));
	// At index 349 z peaks at -232.2 and then turns from rising to falling, reaching -234 at the
	// next entry. Over the same entries the second component moves to -0.8 or -0.9 and the fourth
	// to between -0.3 and -0.6.
	points.Push(new Point(new Vector3(-163.9f,158.2f,-232.2f),new Quaternion(0.1f,-0.8f,0.1f,-0.6f)));
	points.Push(new Point(new Vector3(-150.8f,159.8f,-234f),new Quaternion(0.1f,-0.9f,0.1f,-0.5f)));
	points.Push(new Point(new Vector3(-138f,159.9f,-238.1f),new Quaternion(0.1f,-0.9f,0.1f,-0.4f)));
	points.Push(new Point(new Vector3(-127.2f,158.9f,-243.3f),new Quaternion(0.1f,-0.9f,0.1f,-0.3f)));
	points.Push(new Point(new Vector3(-117.5f,157.8f,-251.3f),new Quaternion(0.1f,-0.9f,0.1f,-0.3f)));
	points.Push(new Point(new Vector3(-108.5f,157.3f,-260.8f),new Quaternion(0.1f,-0.9f,0,-0.4f)));
	points.Push(new Point(new Vector3(-99.1f,157.1f,-269.3f),new Quaternion(0,-0.8f,0,-0.5f)));
	points.Push(new Point(new Vector3(-89.6f,155.8f,-277.4f),new Quaternion(0,-0.8f,0.1f,-0.6f)));
	points.Push(new Point(new Vector3(-80.5f,153.4f,-285.3f),new Quaternion(0,-0.8f,0.1f,-0.6f)));
	// Height falls from 159.9 at index 351 to 151.5 at index 358, then climbs to 167.1 at index
	// 369. Throughout, x rises about 9 to 12 per step while z falls slowly, from -292.1 toward
	// -331.3.
	points.Push(new Point(new Vector3(-70.2f,151.5f,-292.1f),new Quaternion(-0.1f,-0.8f,-0.1f,-0.6f)));
	points.Push(new Point(new Vector3(-58.9f,152.2f,-296.7f),new Quaternion(-0.1f,-0.8f,0,-0.6f)));
	points.Push(new Point(new Vector3(-46.8f,152.2f,-301.1f),new Quaternion(-0.1f,-0.7f,-0.1f,-0.7f)));
	points.Push(new Point(new Vector3(-34.6f,152.1f,-304.2f),new Quaternion(0,-0.7f,0,-0.7f)));
	points.Push(new Point(new Vector3(-22.5f,153.6f,-305.9f),new Quaternion(0,-0.8f,-0.1f,-0.6f)));
	points.Push(new Point(new Vector3(-10.2f,157.4f,-308.3f),new Quaternion(0.1f,-0.8f,-0.2f,-0.5f)));
	points.Push(new Point(new Vector3(1.4f,160.6f,-311.3f),new Quaternion(0,-0.9f,-0.2f,-0.5f)));
	points.Push(new Point(new Vector3(12.9f,162.7f,-314.6f),new Quaternion(-0.1f,-0.8f,-0.2f,-0.5f)));
	points.Push(new Point(new Vector3(24.5f,163.7f,-317.9f),new Quaternion(-0.1f,-0.8f,-0.2f,-0.5f)));
	points.Push(new Point(new Vector3(36f,165.1f,-321.9f),new Quaternion(0,-0.8f,-0.1f,-0.5f)));
	points.Push(new Point(new Vector3(47.3f,166.7f,-326.6f),new Quaternion(0,-0.8f,0,-0.5f)));
	points.Push(new Point(new Vector3(58.7f,167.1f,-331.3f),new Quaternion(0,-0.9f,0.1f,-0.5f)));
	points.Push(new Point(new Vector3(70.2f,166.2f,-336.2f),new Quaternion(-0.1f,-0.9f,0.2f,-0.5f)));
	points.Push(new Point(new Vector3(81.3f,164.3f,-342f),new Quaternion(0,-0.9f,0.2f,-0.3f)));
	// Indexes 372 to 376 drop y from 161.4 to 140.7 in steps of 3.9, 4.7, 5.7 and 6.4. The first
	// component is 0.1 or 0.2 and the second is near -1. X and z change by about +9 and -7 per
	// step.
	points.Push(new Point(new Vector3(91.4f,161.4f,-349.1f),new Quaternion(0.1f,-1f,0.2f,-0.2f)));
	points.Push(new Point(new Vector3(100.4f,157.5f,-356f),new Quaternion(0.1f,-1f,0.2f,-0.1f)));
	points.Push(new Point(new Vector3(109.5f,152.8f,-362.9f),new Quaternion(0.2f,-1f,0.2f,-0.1f)));
	points.Push(new Point(new Vector3(118.5f,147.1f,-369.9f),new Quaternion(0.2f,-0.9f,0.2f,-0.1f)));
	points.Push(new Point(new Vector3(127.8f,140.7f,-377.3f),new Quaternion(0.2f,-1f,0.2f,-0.2f)));
	points.Push(new Point(new Vector3(136.6f,135.2f,-386.5f),new Quaternion(0,-0.9f,0.1f,-0.3f)));
	points.Push(new Point(new Vector3(145.5f,130.3f,-395.9f),new Quaternion(-0.1f,-0.9f,0.1f,-0.5f)));
	points.Push(new Point(new Vector3(155.6f,126.1f,-403.6f),new Quaternion(-0.1f,-0.8f,0.1f,-0.6f)));
	points.Push(new Point(new Vector3(167f,122.8f,-408.2f),new Quaternion(-0.1f,-0.7f,0.1f,-0.7f)));
	points.Push(new Point(new Vector3(178.4f,119.1f,-411.5f),new Quaternion(0,-0.7f,0.2f,-0.7f)));
	points.Push(new Point(new Vector3(189.7f,114.5f,-414.7f),new Quaternion(0,-0.7f,0.2f,-0.7f)));
	// Indexes 383 to 388 are a tight turn. Z stops falling at -416.8 at index 383 and rises to
	// -379.1 by index 388. The second component swings from -0.6 to 0 and then -0.1, and the x
	// gain shrinks from about 11.8 to 2.9.
	points.Push(new Point(new Vector3(201.6f,109.5f,-416.8f),new Quaternion(-0.1f,-0.6f,0.1f,-0.8f)));
	points.Push(new Point(new Vector3(213.4f,105.7f,-415.3f),new Quaternion(-0.2f,-0.5f,0.1f,-0.8f)));
	points.Push(new Point(new Vector3(224.4f,101.8f,-412f),new Quaternion(-0.2f,-0.3f,0.1f,-0.9f)));
	points.Push(new Point(new Vector3(234.1f,98.2f,-403.7f),new Quaternion(-0.1f,-0.1f,-0.1f,-1f)));
	points.Push(new Point(new Vector3(239.8f,95.8f,-390.8f),new Quaternion(-0.1f,0,0.1f,-1f)));
	points.Push(new Point(new Vector3(242.7f,94.4f,-379.1f),new Quaternion(0,-0.1f,0.1f,-1f)));
	points.Push(new Point(new Vector3(247.2f,94.8f,-365.1f),new Quaternion(0.1f,-0.3f,0.2f,-0.9f)));
	points.Push(new Point(new Vector3(253.9f,95.3f,-354.2f),new Quaternion(0.1f,-0.4f,0.2f,-0.9f)));
	points.Push(new Point(new Vector3(262.2f,95.2f,-344.6f),new Quaternion(0.1f,-0.3f,0.2f,-0.9f)));
	points.Push(new Point(new Vector3(271f,95.3f,-334.4f),new Quaternion(0.1f,-0.2f,0.2f,-1f)));
	// From index 394 the second component is positive, 0.1 here and 0.5 by index 398. The heading
	// has passed +z and is swinging toward -x. X peaks at 283.5 at index 395 and then falls.
	points.Push(new Point(new Vector3(277.5f,96.5f,-324.3f),new Quaternion(0.2f,0,0.1f,-1f)));
	points.Push(new Point(new Vector3(281.8f,98.9f,-313f),new Quaternion(0.2f,0.1f,0.1f,-1f)));
	points.Push(new Point(new Vector3(283.5f,102.1f,-300.6f),new Quaternion(0.1f,0.1f,0.1f,-1f)));
	points.Push(new Point(new Vector3(283.3f,104.7f,-286.5f),new Quaternion(0.1f,0.1f,0,-1f)));
	points.Push(new Point(new Vector3(281.4f,107.4f,-274f),new Quaternion(0.2f,0.3f,0,-0.9f)));
	points.Push(new Point(new Vector3(275.5f,112.8f,-264.3f),new Quaternion(0.2f,0.5f,0,-0.8f)));
	points.Push(new Point(new Vector3(266.4f,118.8f,-256.4f),new Quaternion(0.2f,0.5f,0.1f,-0.8f)));
	points.Push(new Point(new Vector3(256.2f,122.8f,-248.5f),new Quaternion(0.1f,0.4f,0.2f,-0.9f)));
	points.Push(new Point(new Vector3(246.7f,124.3f,-241.2f),new Quaternion(0.1f,0.4f,0.2f,-0.9f)));
	points.Push(new Point(new Vector3(235.9f,123.5f,-232.8f),new Quaternion(0,0.4f,0.3f,-0.9f)));
	points.Push(new Point(new Vector3(225.4f,122.8f,-225.4f),new Quaternion(0.2f,0.5f,0,-0.8f)));
	// Index 404 has rotation (0.3, 0.7, -0.2, -0.6). The step into it is -12 x, +5.1 y and +3.2 z.
	// Its neighbouring steps change y by 2.6 or less, so this entry rises sharply compared with
	// the ones around it.
	points.Push(new Point(new Vector3(213.4f,127.9f,-222.2f),new Quaternion(0.3f,0.7f,-0.2f,-0.6f)));
	points.Push(new Point(new Vector3(201.3f,130.5f,-221.2f),new Quaternion(0.2f,0.8f,-0.2f,-0.6f)));
	points.Push(new Point(new Vector3(189.1f,130.5f,-220.3f),new Quaternion(0.2f,0.8f,-0.1f,-0.6f)));
	points.Push(new Point(new Vector3(176.9f,132.4f,-219.8f),new Quaternion(0.1f,0.6f,0.1f,-0.8f)));
	points.Push(new Point(new Vector3(166.2f,137.6f,-216.6f),new Quaternion(0.1f,0.4f,0.2f,-0.9f)));
	points.Push(new Point(new Vector3(156.5f,142.5f,-209.7f),new Quaternion(0.1f,0.3f,0.2f,-0.9f)));
	points.Push(new Point(new Vector3(149f,146.8f,-201f),new Quaternion(0.1f,0.3f,0.2f,-0.9f)));
	points.Push(new Point(new Vector3(141.8f,150.8f,-191.5f),new Quaternion(0.1f,0.2f,0.2f,-0.9f)));
	points.Push(new Point(new Vector3(135f,152.9f,-181.1f),new Quaternion(0,0.1f,0.2f,-1f)));
	// Indexes 413 and 414 share x 128.8 while z goes from -169.9 to -157, so this step runs purely
	// along +z. Across these two entries the second component crosses from 0 in (0, 0, 0.1, -1) to
	// -0.2 in (0.1, -0.2, 0.1, -1).
	points.Push(new Point(new Vector3(128.8f,153.4f,-169.9f),new Quaternion(0,0,0.1f,-1f)));
	points.Push(new Point(new Vector3(128.8f,154.9f,-157f),new Quaternion(0.1f,-0.2f,0.1f,-1f)));
	points.Push(new Point(new Vector3(135f,157.9f,-145.6f),new Quaternion(0.2f,-0.4f,0.1f,-0.9f)));
	points.Push(new Point(new Vector3(142.7f,163.5f,-138.4f),new Quaternion(0.3f,-0.3f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(149.3f,170.2f,-130.5f),new Quaternion(0.2f,-0.1f,-0.2f,-0.9f)));
	// Indexes 416 to 421 climb from y 163.5 to 185.6. Their third rotation components run from
	// -0.1 to -0.4, with the most negative value, -0.4, at indexes 418 and 419.
	points.Push(new Point(new Vector3(152.6f,176.6f,-120.4f),new Quaternion(0.1f,-0.2f,-0.4f,-0.9f)));
	points.Push(new Point(new Vector3(155.7f,181.3f,-108.9f),new Quaternion(0,-0.4f,-0.4f,-0.8f)));
	points.Push(new Point(new Vector3(159.3f,183.3f,-96.7f),new Quaternion(-0.1f,-0.5f,-0.3f,-0.8f)));
	points.Push(new Point(new Vector3(164.7f,185.6f,-86f),new Quaternion(0.2f,-0.6f,-0.1f,-0.8f)));
	points.Push(new Point(new Vector3(174.7f,191.1f,-79.5f),new Quaternion(0,-0.4f,-0.3f,-0.9f)));
	points.Push(new Point(new Vector3(185.9f,192.2f,-72.3f),new Quaternion(-0.1f,-0.3f,-0.3f,-0.9f)));
	points.Push(new Point(new Vector3(192.7f,192f,-61.9f),new Quaternion(0.1f,-0.2f,-0.2f,-1f)));
	points.Push(new Point(new Vector3(195.1f,193f,-48.4f),new Quaternion(0,-0.2f,-0.1f,-1f)));
	points.Push(new Point(new Vector3(199.1f,194f,-35f),new Quaternion(0.1f,-0.2f,0,-1f)));
	// Indexes 424 to 447 climb more gently, from y 192 to 225.3, with steps running mostly along
	// +z. The fourth component stays at -0.9 or -1. The second component moves from -0.3 through 0
	// to 0.2 by index 449.
	points.Push(new Point(new Vector3(204f,195.3f,-22.3f),new Quaternion(0,-0.3f,0,-1f)));
	points.Push(new Point(new Vector3(210.2f,196.8f,-10.8f),new Quaternion(0.1f,-0.3f,0,-0.9f)));
	points.Push(new Point(new Vector3(217.1f,199f,-0.7f),new Quaternion(0.1f,-0.3f,0,-0.9f)));
	points.Push(new Point(new Vector3(224.5f,201.2f,9.5f),new Quaternion(0.1f,-0.3f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(232.2f,203.5f,20f),new Quaternion(0.1f,-0.3f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(239.3f,205.8f,29.6f),new Quaternion(0.1f,-0.3f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(246.6f,207.5f,39.6f),new Quaternion(0.1f,-0.3f,0,-1f)));
	points.Push(new Point(new Vector3(253.6f,208.9f,49.9f),new Quaternion(0.1f,-0.3f,0,-1f)));
	points.Push(new Point(new Vector3(261.3f,210.3f,61.8f),new Quaternion(0,-0.3f,0,-1f)));
	points.Push(new Point(new Vector3(268f,211.2f,73.1f),new Quaternion(0,-0.2f,0,-1f)));
	points.Push(new Point(new Vector3(273.9f,212.1f,84.8f),new Quaternion(0,-0.1f,0,-1f)));
	// The step from index 437 to 438 is +5.4 x, +0.7 y and +13.7 z, giving sqrt(29.16 + 0.49 +
	// 187.69), about 14.7 units. That is long for this set, where most steps are near 12 to 13.
	points.Push(new Point(new Vector3(279.3f,212.8f,98.5f),new Quaternion(0,-0.1f,0,-1f)));
	points.Push(new Point(new Vector3(283.5f,213.1f,111.2f),new Quaternion(0,-0.1f,0,-1f)));
	points.Push(new Point(new Vector3(286.9f,213.9f,124.2f),new Quaternion(0.1f,-0.1f,0,-1f)));
	points.Push(new Point(new Vector3(289.2f,215.4f,135.9f),new Quaternion(0.1f,-0.1f,0,-1f)));
	points.Push(new Point(new Vector3(291.3f,216.5f,147.8f),new Quaternion(0.1f,0,0,-1f)));
	points.Push(new Point(new Vector3(293f,217.4f,159.7f),new Quaternion(0.1f,0,0,-1f)));
	points.Push(new Point(new Vector3(293.9f,219.2f,171.7f),new Quaternion(0.1f,0.1f,0,-1f)));
	points.Push(new Point(new Vector3(293.4f,222.3f,184.7f),new Quaternion(0.1f,0.1f,0,-1f)));
	points.Push(new Point(new Vector3(292.5f,224.5f,197.9f),new Quaternion(0.1f,0.1f,0,-1f)));
	points.Push(new Point(new Vector3(291.5f,225.3f,210.3f),new Quaternion(0,0.1f,0,-1f)));
	points.Push(new Point(new Vector3(290.4f,224.9f,224.2f),new Quaternion(0,0.1f,0,-1f)));
	points.Push(new Point(new Vector3(289.3f,223.7f,236.4f),new Quaternion(0,0.2f,0,-1f)));
	points.Push(new Point(new Vector3(286.5f,224.2f,248f),new Quaternion(0,0.2f,0,-1f)));
	points.Push(new Point(new Vector3(283f,224.8f,259.6f),new Quaternion(0,0.2f,0,-1f)));
	// Indexes 450 to 456 turn the steps toward -x, with the second component at 0.2. Each step
	// lowers x by about 3.5 to 6.1 and raises z by about 10.9 to 12.2, while height climbs from
	// 224.2 to 231.1.
	points.Push(new Point(new Vector3(279.3f,225.4f,271.3f),new Quaternion(0.1f,0.2f,0,-1f)));
	points.Push(new Point(new Vector3(275.3f,226.6f,282.8f),new Quaternion(0.1f,0.2f,0,-1f)));
	points.Push(new Point(new Vector3(270.9f,228f,294.2f),new Quaternion(0.1f,0.2f,0,-1f)));
	points.Push(new Point(new Vector3(265.6f,230f,305.1f),new Quaternion(0.1f,0.2f,0,-1f)));
	points.Push(new Point(new Vector3(259.5f,231.1f,317.3f),new Quaternion(0,0.2f,0,-1f)));
	points.Push(new Point(new Vector3(254f,230.9f,328.2f),new Quaternion(0,0.2f,0,-1f)));
	points.Push(new Point(new Vector3(248.7f,230.3f,339.9f),new Quaternion(0,0,0,-1f)));
	points.Push(new Point(new Vector3(246.2f,230.9f,351.8f),new Quaternion(0,0,0.1f,-1f)));
	// Indexes 458 to 461 run almost along +z again, with the second component at 0 or 0.1 and x
	// shifting only 1 to 2.5 per step. From index 462 the heading turns back toward -x, with the
	// second component reaching 0.4 by index 467.
	points.Push(new Point(new Vector3(244.8f,231.3f,365.1f),new Quaternion(0,0,0,-1f)));
	points.Push(new Point(new Vector3(243.8f,231.2f,377.8f),new Quaternion(0.1f,0.1f,-0.1f,-1f)));
	points.Push(new Point(new Vector3(241.6f,232.7f,392.6f),new Quaternion(0,0.2f,0,-1f)));
	points.Push(new Point(new Vector3(239.3f,233.1f,405.2f),new Quaternion(-0.1f,0.2f,-0.1f,-1f)));
	points.Push(new Point(new Vector3(236.2f,232.9f,417.4f),new Quaternion(0,0.2f,-0.1f,-1f)));
	points.Push(new Point(new Vector3(231.9f,233.3f,429.2f),new Quaternion(0,0.2f,-0.1f,-1f)));
	points.Push(new Point(new Vector3(226.6f,233.7f,440.9f),new Quaternion(0,0.3f,-0.1f,-0.9f)));
	points.Push(new Point(new Vector3(220.2f,234.1f,451.6f),new Quaternion(0.1f,0.4f,0,-0.9f)));
	points.Push(new Point(new Vector3(212.7f,235.6f,461.1f),new Quaternion(0.1f,0.4f,0,-0.9f)));
	points.Push(new Point(new Vector3(204.7f,236.5f,470.4f),new Quaternion(0,0.4f,0.1f,-0.9f)));
	points.Push(new Point(new Vector3(196.6f,236.2f,479.6f),new Quaternion(-0.1f,0.4f,0.1f,-0.9f)));
	points.Push(new Point(new Vector3(188.6f,234.7f,488.9f),new Quaternion(-0.2f,0.3f,0.1f,-0.9f)));
	// Indexes 470 to 473 descend from y 236.2 to 230.7, with the first component at -0.1 or -0.2
	// on the way down. From index 474, x falls by about 11 per step.
	points.Push(new Point(new Vector3(180.4f,232.2f,498.2f),new Quaternion(-0.2f,0.4f,0.1f,-0.9f)));
	points.Push(new Point(new Vector3(171.8f,230.7f,506.4f),new Quaternion(0,0.5f,0,-0.9f)));
	points.Push(new Point(new Vector3(160.8f,231.2f,513.4f),new Quaternion(0,0.6f,-0.1f,-0.8f)));
	points.Push(new Point(new Vector3(149.8f,230.7f,519.9f),new Quaternion(0,0.5f,-0.1f,-0.8f)));
	points.Push(new Point(new Vector3(138.7f,229.3f,526.3f),new Quaternion(0,0.5f,-0.1f,-0.8f)));
	points.Push(new Point(new Vector3(127.2f,229.4f,532.1f),new Quaternion(0.1f,0.5f,-0.1f,-0.8f)));
	points.Push(new Point(new Vector3(114.9f,230.2f,537.3f),new Quaternion(0.1f,0.6f,-0.1f,-0.8f)));
	// Indexes 479 to 487 swing the heading from -x toward -z. The second component goes 0.8, then
	// 0.9, then 1 by index 487. The step from index 486 to 487 is -7.8 x and -9.4 z, and height
	// climbs from 232.1 to 263.5 over the run.
	points.Push(new Point(new Vector3(100.8f,232.1f,539.6f),new Quaternion(0.2f,0.8f,0,-0.6f)));
	points.Push(new Point(new Vector3(86f,234.5f,538.7f),new Quaternion(0.1f,0.8f,0,-0.6f)));
	points.Push(new Point(new Vector3(72.1f,237.2f,535.4f),new Quaternion(0.1f,0.8f,0.1f,-0.5f)));
	points.Push(new Point(new Vector3(60.9f,240.8f,530.7f),new Quaternion(0.1f,0.8f,0.1f,-0.5f)));
	points.Push(new Point(new Vector3(49.8f,243.9f,525.7f),new Quaternion(0.1f,0.8f,0.1f,-0.5f)));
	points.Push(new Point(new Vector3(37.8f,248.5f,520.3f),new Quaternion(0.2f,0.8f,0.1f,-0.5f)));
	points.Push(new Point(new Vector3(27.5f,253.9f,515f),new Quaternion(0.2f,0.9f,0.1f,-0.4f)));
	points.Push(new Point(new Vector3(18.6f,259.1f,508.3f),new Quaternion(0.3f,0.9f,0.1f,-0.3f)));
	points.Push(new Point(new Vector3(10.8f,263.5f,498.9f),new Quaternion(0.3f,1f,0,-0.1f)));
	// Indexes 488 to 495 run along -z with x between 2.0 and 8.3. Height climbs to 282.6 at index
	// 495 and then dips.
	points.Push(new Point(new Vector3(8.2f,264.7f,487.2f),new Quaternion(0.3f,1f,0,-0.1f)));
	points.Push(new Point(new Vector3(8.3f,265f,475.1f),new Quaternion(0.3f,1f,0.1f,-0.1f)));
	points.Push(new Point(new Vector3(7.9f,267.2f,462.1f),new Quaternion(0.2f,1f,0.1f,-0.2f)));
	points.Push(new Point(new Vector3(6.8f,270.1f,450.2f),new Quaternion(0.2f,1f,0.1f,-0.1f)));
	points.Push(new Point(new Vector3(5.4f,273.5f,438.6f),new Quaternion(0.2f,1f,0.1f,-0.1f)));
	points.Push(new Point(new Vector3(4.3f,276.7f,426.4f),new Quaternion(0.1f,1f,0.1f,-0.1f)));
	points.Push(new Point(new Vector3(3.1f,281.7f,415.4f),new Quaternion(0,1f,0.2f,0)));
	points.Push(new Point(new Vector3(2f,282.6f,403.2f),new Quaternion(-0.1f,1f,-0.1f,0.2f)));
	// From index 495 the fourth component is positive again. By the q and -q rule, this entry's
	// (0, 1, -0.1, 0.2) equals (0, -1, 0.1, -0.2), so it is not a reversal. Height drops 3.3 here
	// to 279.3. Later steps move about +4.5 x and -11.5 z.
	points.Push(new Point(new Vector3(2.9f,279.3f,391.3f),new Quaternion(0,1f,-0.1f,0.2f)));
	points.Push(new Point(new Vector3(7.4f,280.2f,380.1f),new Quaternion(0,1f,0.1f,0.2f)));
	points.Push(new Point(new Vector3(11.9f,282.5f,368.5f),new Quaternion(0,1f,0.1f,0.2f)));
	points.Push(new Point(new Vector3(16f,284.6f,357.2f),new Quaternion(0,1f,0.1f,0.2f)));
	points.Push(new Point(new Vector3(19.9f,286.1f,345.7f),new Quaternion(0,1f,0,0.2f)));
	points.Push(new Point(new Vector3(23.9f,286.3f,334.3f),new Quaternion(0,1f,0.1f,0.2f)));
	// Height peaks here at 286.5, index 502, the greatest y in the non-test set. It then falls to
	// 278.1 by index 506. The third component changes from 0.1 to -0.1 at this entry.
	points.Push(new Point(new Vector3(28.2f,286.5f,322.9f),new Quaternion(-0.1f,1f,-0.1f,0.2f)));
	points.Push(new Point(new Vector3(32.7f,285f,311.4f),new Quaternion(0,1f,-0.1f,0.2f)));
	points.Push(new Point(new Vector3(37.1f,282.3f,299.8f),new Quaternion(0,1f,-0.1f,0.2f)));
	points.Push(new Point(new Vector3(42.1f,279.7f,286.1f),new Quaternion(0,1f,-0.1f,0.2f)));
	points.Push(new Point(new Vector3(46.5f,278.1f,273.7f),new Quaternion(0,1f,0,0.2f)));
	// Indexes 507 to 513 turn the steps toward +x. The fourth component rises to 0.4 at indexes
	// 508 to 510. X steps lengthen to about 6.9 to 7.7 while z steps shorten to about -9.4 to
	// -10.6.
	points.Push(new Point(new Vector3(52.2f,278.4f,259.5f),new Quaternion(0,1f,0,0.3f)));
	points.Push(new Point(new Vector3(58.3f,278.3f,246.3f),new Quaternion(0,0.9f,0,0.4f)));
	points.Push(new Point(new Vector3(65.2f,279.4f,235.7f),new Quaternion(0,0.9f,0.1f,0.4f)));
	points.Push(new Point(new Vector3(72.8f,279.9f,226.3f),new Quaternion(0.1f,0.9f,0,0.4f)));
	points.Push(new Point(new Vector3(80.5f,279.2f,216.7f),new Quaternion(0,0.9f,0,0.3f)));
	points.Push(new Point(new Vector3(88.1f,279.3f,207.2f),new Quaternion(0,1f,0,0.3f)));
	// Last point, index 513, so pFinishLinePathNum becomes 514 in this branch. It sits at (95.4,
	// 279.4, 197.6). Index 0 at (654, 152.3, -279.1) is about 745 units away, from sqrt(558.6² +
	// 127.1² + 476.7²), and no entry between them closes that gap.
	points.Push(new Point(new Vector3(95.4f,279.4f,197.6f),new Quaternion(0,1f,0,0.3f)));
			}
		}
		
		//Sets the finish Line
		pFinishLinePathNum = points.length;
		
	}
	
    /// <summary>
    /// Main has an empty body, so calling it does nothing here. It is virtual, so a subclass may
    /// override it. Nothing in this class calls it.
    /// </summary>
    public virtual void Main () {}
}
