namespace Descension
{
    /// <summary>
    /// A map position held by Doorway. No member is used anywhere, so it has none.
    /// </summary>
    public class MapPoint
    {
    }

    public class Doorway
    {
        public MapPoint location;
        public MapPoint heading;
        public bool has_door;

        public Doorway(MapPoint l, MapPoint h, bool door)
        {
            location = l;
            heading = h;
            has_door = door;
        }
    }

    public class RoomInfo
    {
        public int min_size_x;
        public int max_size_x;
        public int min_size_y;
        public int max_size_y;

        /// <summary>
        /// x1/x2 become the x minimum and maximum, and y1/y2 the y ones. The constructor does not
        /// reorder them if min exceeds max.
        /// </summary>
        public RoomInfo(int x1, int x2, int y1, int y2)
        {
            min_size_x = x1;
            max_size_x = x2;
            min_size_y = y1;
            max_size_y = y2;
        }
    }
}
