// Stand-in for the framework's map setup (Com.Evletro.Common.Maps): icon helper and draw classes; the map and its renderer are not rebuilt.
using System.Collections.Generic;

namespace Com.Evletro.Common.Maps
{
    public class MentzMapIconHelper
    {
        public static MentzMapIconHelper DefaultImpl { get; set; } = new MentzMapIconHelper();
    }

    public class DrawClassSet : HashSet<int>
    {
        public DrawClassSet()
        {
        }

        public DrawClassSet(IEnumerable<int> drawClasses) : base(drawClasses)
        {
        }

        public void SetDrawClass(int drawClass)
        {
            Add(drawClass);
        }

        public void UnsetDrawClass(int drawClass)
        {
            Remove(drawClass);
        }
    }

    public class DrawClasses
    {
        /// <summary>
        /// Point draw classes; the framework draws taxi stops (81) by default.
        /// </summary>
        public DrawClassSet Points { get; set; } = new DrawClassSet { 81 };
        public DrawClassSet Areas { get; set; } = new DrawClassSet();
    }

    /// <summary>
    /// Loads the points around the map's centre; a loader starts with its own copy of the default draw classes.
    /// </summary>
    public class MentzMapSurroundingPointsLoaderBase
    {
        public static DrawClasses DefaultDrawClasses { get; } = new DrawClasses();

        public DrawClasses DrawClasses { get; } = new DrawClasses
        {
            Points = new DrawClassSet(DefaultDrawClasses.Points),
            Areas = new DrawClassSet(DefaultDrawClasses.Areas)
        };
    }

    public class MapConfig
    {
        public MentzMapSurroundingPointsLoaderBase SurroundingPointsLoader { get; } = new MentzMapSurroundingPointsLoaderBase();
    }

    public static class CommonMapHandler
    {
        /// <summary>
        /// The map configs the framework creates: the main map and the parking map.
        /// </summary>
        public static List<MapConfig> DefaultMapConfigs { get; } = new List<MapConfig> { new MapConfig(), new MapConfig() };
    }
}
